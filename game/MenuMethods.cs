/*
 * Button handlers for level and menu navigation that work through the shared GameController and
 * MenuController singletons and the static LevelCounter state; ExitConfirmed tears down the
 * running game, resets its progress and then reuses LoadMainMenu.
 */
using UnityEngine;

public class MenuMethods : MonoBehaviour
{
    public void LoadMainMenu(int menuId)
    {
        // The menu id is stored before loading scene 1, so the main menu scene can read it once it
        // loads.
        LevelCounter.activeMenu = menuId;
        Application.LoadLevel(1);
    }

    public void DestroyGameController()
    {
        Destroy(PersistentSingleton<GameController>.inst.gameObject);
    }

    public void ShowStore()
    {
        PersistentSingleton<GameController>.inst.ShowStore();
    }

    public void LoadNextLevel()
    {
        Application.LoadLevel(Application.loadedLevel + 1);
    }


    public void DeactivateObject(GameObject objectToDeactivate)
    {
        objectToDeactivate.SetActive(false);
    }

    public void ExitConfirmed()
    {
        Destroy(PersistentSingleton<GameController>.inst.gameObject);

        LevelCounter.checkpointsCleared.Clear();

        // Clear previous score
        LevelCounter.SetCurrentTime(0);

        // Both branches check that a MenuController exists before calling it.
        if (LevelCounter.useMusic && PersistentSingleton<MenuController>.inst != null)
        {
            PersistentSingleton<MenuController>.inst.FadeInMusic(0.6f);
        }

        if (PersistentSingleton<MenuController>.inst != null)
        {
            PersistentSingleton<MenuController>.inst.SetNativeResolution();
        }
        LoadMainMenu(1);
    }

}
