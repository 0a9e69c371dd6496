using System.Collections;
using UnityEngine;

/// <summary>
/// The level-start canvas. Its start button calls StartLevel, which gathers the level, swaps the
/// menu music for the level music and hides the canvas. A retry skips the canvas.
/// </summary>
public class LevelStart : MonoBehaviour
{
	void Start()
	{
		if (!LevelCounter.displayLevelStart)
		{
			StartLevel();
		}
	}

	// Whenever the canvas shows, at once or when a boss video ends, game time holds until Start
	// is pressed (GatherData lets it run), and the labels refresh from the save.
	void OnEnable()
	{
		if (!LevelCounter.displayLevelStart) return;
		Time.timeScale = 0f;
		StartCoroutine(LoadSave());
	}

	// One frame later, after every label's Start, the labels on this canvas (TextLevelData,
	// TextReward) refresh from the loaded save.
	IEnumerator LoadSave()
	{
		yield return null;
		SaveLoad.Load();
	}

	public void StartLevel()
	{
		PersistentSingleton<GameController>.inst.GatherData();
		if (LevelCounter.useMusic)
		{
			if (PersistentSingleton<MenuController>.inst != null)
			{
				PersistentSingleton<MenuController>.inst.FadeOutMusic(0.6f);
			}
			PersistentSingleton<GameController>.inst.FadeInMusic(0.6f);
		}
		gameObject.SetActive(false);
	}
}
