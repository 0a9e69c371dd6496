/*
 * Panel shown while the player has no lives; each frame it counts down to the next free lives and
 * removes itself once lives are available again.
 */
using UnityEngine;
using UnityEngine.UI; //Needed for UI

public class NoLives : MonoBehaviour
{
    public Text text;
    int secondsLeft;

    void Update()
    {
        if( LevelCounter.lives > 0 )
        {
            // Destroy is deferred to the end of the frame, so the countdown below still runs once
            // more.
            Destroy(gameObject);
        }

        int tempSecondsLeft = LevelCounter.secondsToNewLives - LevelCounter.SecondsPassedSinceLiveCounterLaunch();

        // The text is rebuilt only when the whole-second count changes; because secondsLeft starts
        // at 0, nothing is written while the countdown itself reads 0.
        if (tempSecondsLeft != secondsLeft)
        {
            secondsLeft = tempSecondsLeft;
            text.text = "You don't have any lives left.\n"+
                "You get <color=yellow>20 free lives</color> in <color=yellow>" + 
                TimeUtil.SecondsToMinutesAndSeconds(secondsLeft, false) + "</color>";
        }
    }

    public void QuitToMainMenu()
    {
        // Same teardown as MenuMethods.ExitConfirmed, but without loading the main menu scene
        // afterwards.
        Destroy(PersistentSingleton<GameController>.inst.gameObject);

        LevelCounter.checkpointsCleared.Clear();

        // Clear previous score
        LevelCounter.SetCurrentTime(0);

        if (LevelCounter.useMusic && PersistentSingleton<MenuController>.inst != null)
        {
            PersistentSingleton<MenuController>.inst.FadeInMusic(0.6f);
        }

        if (PersistentSingleton<MenuController>.inst != null)
        {
            PersistentSingleton<MenuController>.inst.SetNativeResolution();
        }
    }
}
