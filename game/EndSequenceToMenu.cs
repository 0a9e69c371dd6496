/*
 * Plays the end sequence for 40 seconds of game time, then marks it seen, saves, and loads scene 1
 * with activeMenu 0. If it was already seen, enabling the component goes straight to the menu.
 * When LevelCounter.useMusic is set, music fades out while it plays and fades back in on disable.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class EndSequenceToMenu : MonoBehaviour
{
    float levelStartTime;

    void Awake()
    {
        levelStartTime = Time.time;
        // The win screen leaves game time at 0; the 40 seconds below run on it.
        Time.timeScale = 1f;
    }

    void OnEnable()
    {
        if (LevelCounter.endsequenceSeen)
        {
            LoadMainMenu();
        }
        else if (LevelCounter.useMusic)
        {
            PersistentSingleton<MenuController>.inst.FadeOutMusic();
        }
    }

    void OnDisable()
    {
        if (LevelCounter.useMusic)
        {
            PersistentSingleton<MenuController>.inst.FadeInMusic();
        }
    }

    void LoadMainMenu()
    {
        LevelCounter.activeMenu = 0;
        Application.LoadLevel(1);
    }

    void Update()
    {
        if (Time.time - levelStartTime > 40)
        {
            // Saved before loading so that any later enable skips straight to the menu.
            LevelCounter.endsequenceSeen = true;
            SaveLoad.Save();
            
            LoadMainMenu();
        }
    }
}
