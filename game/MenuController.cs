/*
 * A persistent singleton that runs the main menu's audio and screen resolution. On every Awake it
 * first opens the MenuManager child whose index is LevelCounter.activeMenu, even in an instance
 * that base.Awake flags with wasDestroyed. Only an instance not so flagged goes on to record the
 * native resolution, take it as the game resolution when none is set, and build two audio sources:
 * a looped music source starting silent and a separate source for sounds. Both fades ramp
 * musicSource.volume from its current value through TimeUtil.ChangeFloatOverTime, so a fade
 * started mid-fade continues from wherever the volume stands.
 */
using UnityEngine;

/// <summary>
/// The main menu's controller, kept through the levels: menu music, sounds and the screen
/// resolution. Each time the main menu loads, it opens the menu of LevelCounter.activeMenu.
/// </summary>
public class MenuController : PersistentSingleton<MenuController>
{
	public AudioClip menuMusic;
	public AudioClip dominoChangeSound;
	public float musicVolume = 1.0f;

	private AudioSource musicSource;
	private AudioSource soundSource;

	public override void Awake()
	{
		base.Awake();

		MenuManager menuManager = FindObjectOfType<MenuManager>();
		if (menuManager != null)
		{
			menuManager.SetActiveMenu(menuManager.transform.GetChild(LevelCounter.activeMenu).gameObject);
		}

		// Beyond this point only an instance with wasDestroyed false runs, so a second copy adds
		// no audio sources.
		if (wasDestroyed)
			return;

		LevelCounter.nativeScreenWidth = Screen.currentResolution.width;
		LevelCounter.nativeScreenHeight = Screen.currentResolution.height;
		// A zero in either value means no game resolution is set yet, and the native one is taken:
		// 0 x 0 with a native 1920 x 1080 becomes 1920 x 1080.
		if (LevelCounter.gameScreenWidth == 0 || LevelCounter.gameScreenHeight == 0)
		{
			LevelCounter.gameScreenWidth = LevelCounter.nativeScreenWidth;
			LevelCounter.gameScreenHeight = LevelCounter.nativeScreenHeight;
		}

		musicSource = gameObject.AddComponent<AudioSource>();
		musicSource.playOnAwake = false;
		musicSource.clip = menuMusic;
		musicSource.loop = true;
		// Starting at 0 lets FadeInMusic rise from silence to musicVolume.
		musicSource.volume = 0;
		soundSource = gameObject.AddComponent<AudioSource>();
		soundSource.playOnAwake = false;

		if (LevelCounter.useMusic)
		{
			FadeInMusic();
		}
	}

	public void PlaySound(AudioClip clip)
	{
		if (LevelCounter.useSound)
		{
			soundSource.clip = clip;
			soundSource.Play();
		}
	}

	public void PlayDominoChangeSound()
	{
		PlaySound(dominoChangeSound);
	}

	public void FadeInMusic(float fadeDuration = 1.0f)
	{
		// Playback starts first, then the volume ramps from its current value to musicVolume over
		// fadeDuration seconds.
		musicSource.Play();
		StartCoroutine(TimeUtil.ChangeFloatOverTime(musicSource.volume, musicVolume, fadeDuration, x => musicSource.volume = x, 0, true));
	}

	public void FadeOutMusic(float fadeDuration = 1.0f)
	{
		StartCoroutine(TimeUtil.ChangeFloatOverTime(musicSource.volume, 0.0f, fadeDuration, x => musicSource.volume = x, 0, true));
	}

	/// <summary>
	/// Makes this the game resolution, saves it and applies it.
	/// </summary>
	public void SetResolution(int width, int height)
	{
		LevelCounter.gameScreenWidth = width;
		LevelCounter.gameScreenHeight = height;
		// The new size is saved before Screen.SetResolution applies it full screen.
		SaveLoad.Save();
		Screen.SetResolution(width, height, true);
	}

	public void SetNativeResolution()
	{
		// Applies the native size without writing it to the gameScreen fields, so those keep the
		// last game resolution.
		Screen.SetResolution(LevelCounter.nativeScreenWidth, LevelCounter.nativeScreenHeight, true);
	}
}
