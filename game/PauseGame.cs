/*
 * Runs the in-level pause flow: a button opens a pause notice whose restart, store, exit and
 * continue buttons call handlers here, and restart and exit each open a second confirmation notice
 * before acting. Restart and exit cost one life once LevelCounter.currentTime is above 5. Restart
 * passes that flag to GameController.GameOver. Exit takes the life and saves itself, destroys the
 * GameController object, resets level progress and loads the main menu through the MenuMethods
 * taken from the pause notice. Sounds play only when a MenuController instance exists.
 */
using UnityEngine;
using UnityEngine.UI;

public class PauseGame : MonoBehaviour {
	public AudioClip soundContinue;
	public AudioClip soundRestart;
	public AudioClip soundStore;
	public AudioClip soundExit;

	/// <summary>
	/// Set only in CallPauseDialog, and ExitConfirmed relies on it, so the pause dialog must have
	/// been opened on this instance before an exit is confirmed.
	/// </summary>
	MenuMethods menuMethods;
	Button button;

	void Awake() {
		button = GetComponent<Button>();
	}

	/// <summary>
	/// Checked every frame so the pause button stops responding as soon as the level is over and
	/// works again once the flag clears.
	/// </summary>
	void Update() {
		if (LevelCounter.gameOver) {
			button.enabled = false;
		} else {
			button.enabled = true;
		}
	}

	public void CallPauseDialog() {
		if (PersistentSingleton<MenuController>.inst != null) {
			PersistentSingleton<MenuController>.inst.PlaySound(soundRestart);
		}
		var tmpNotice = Instantiate(PersistentSingleton<GameController>.inst.infoNotice);
		menuMethods = tmpNotice.GetComponent<MenuMethods>();
		// Sorting order 6 draws this notice above canvases with a lower order.
		tmpNotice.GetComponent<Canvas>().sortingOrder = 6;

		var noticeScript = tmpNotice.GetComponent<InfoNotice>();
		noticeScript.SetText("Game is paused.");
		noticeScript.SetDialogType(DialogType.Pause);
		var restartButton = noticeScript.ActivateRestart();
		var storeButton = noticeScript.ActivateStore();
		var exitButton = noticeScript.ActivateExit();
		var continueButton = noticeScript.ActivateContinue();

		// The listeners go on buttons of the notice just instantiated, so each opening of the
		// dialog wires its own fresh copies.
		restartButton.onClick.AddListener(() => RestartConfirm());
		exitButton.onClick.AddListener(() => ExitConfirm());
		storeButton.onClick.AddListener(() => CallStore());
		continueButton.onClick.AddListener(() => ContinueGame());
	}

	void ContinueGame() {
		if (PersistentSingleton<MenuController>.inst != null) {
			PersistentSingleton<MenuController>.inst.PlaySound(soundContinue);
		}
	}

	void RestartConfirm() {
		if (PersistentSingleton<MenuController>.inst != null) {
			PersistentSingleton<MenuController>.inst.PlaySound(soundRestart);
		}
		var tmpNotice = Instantiate(PersistentSingleton<GameController>.inst.infoNotice);
		var noticeScript = tmpNotice.GetComponent<InfoNotice>();
		var noticeStr = string.Empty;
		// Example: at a currentTime of 5 only the question is shown, while at 5.1 the life-loss
		// warning comes before it; RestartConfirmed uses the same test to decide the penalty.
		if (LevelCounter.currentTime > 5) {
			noticeStr += "The level has been running for <color=yellow>more than 5 seconds.</color> Restarting now will cost you one live.\n\n";
		}
		noticeStr += "Do you really want to restart the level?";
		noticeScript.SetText(noticeStr);
		var restartButton = noticeScript.ActivateRestart();
		noticeScript.ActivateCancel();
		
		restartButton.onClick.AddListener(() => RestartConfirmed());
	}

	void RestartConfirmed() {
		if (PersistentSingleton<MenuController>.inst != null) {
			PersistentSingleton<MenuController>.inst.PlaySound(soundRestart);
		}
		// The penalty is not applied here; the flag is handed to GameOver.
		var hasLostLive = LevelCounter.currentTime > 5;
		PersistentSingleton<GameController>.inst.GameOver(false, true, hasLostLive);
	}

	void ConfirmationCanceled() {
		CallPauseDialog();
	}

	public void ExitConfirm() {
		if (PersistentSingleton<MenuController>.inst != null) {
			PersistentSingleton<MenuController>.inst.PlaySound(soundExit);
		}
		var tmpNotice = Instantiate(PersistentSingleton<GameController>.inst.infoNotice);
		var noticeScript = tmpNotice.GetComponent<InfoNotice>();
		var noticeStr = string.Empty;
		if (LevelCounter.currentTime > 5) {
			noticeStr += "The level has been running for <color=yellow>more than 5 seconds.</color> Exiting the level now will cost you one live.\n\n";
		}
		noticeStr += "Do you really want to exit the level?";
		noticeScript.SetText(noticeStr);
		noticeScript.SetDialogType(DialogType.Exit);
		var exitButton = noticeScript.ActivateExit();
		noticeScript.ActivateCancel();

		exitButton.onClick.AddListener(() => ExitConfirmed());
	}

	public void ExitConfirmed() {
		if (PersistentSingleton<MenuController>.inst != null) {
			PersistentSingleton<MenuController>.inst.PlaySound(soundExit);
		}

		// current run time > 5 sec, user loses one live
		if (LevelCounter.currentTime > 5) {
			LevelCounter.AddLives(-1);
			// Saving straight after the penalty stores the lower life count before the level
			// objects are torn down.
			SaveLoad.Save();
		}

		// Progress is reset here so the next level starts with no cleared checkpoints and a zero
		// timer.
		Destroy(PersistentSingleton<GameController>.inst.gameObject);
		LevelCounter.checkpointsCleared.Clear();
		LevelCounter.SetCurrentTime(0);

		if (LevelCounter.useMusic && PersistentSingleton<MenuController>.inst != null) {
			PersistentSingleton<MenuController>.inst.FadeInMusic(0.6f);
		}
		if (PersistentSingleton<MenuController>.inst != null) {
			PersistentSingleton<MenuController>.inst.SetNativeResolution();
		}
		// Depends on menuMethods from the pause notice.
		menuMethods.LoadMainMenu(0);
	}

	void CallStore() {
		if (PersistentSingleton<MenuController>.inst != null) {
			PersistentSingleton<MenuController>.inst.PlaySound(soundStore);
		}
		PersistentSingleton<GameController>.inst.ShowStore();
	}
}
