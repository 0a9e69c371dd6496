using System;
using System.Collections.Generic;

/// <summary>
/// The game's progress and the running level's state. Starting values are GameData's defaults;
/// each setter raises its own event for the labels that show it.
/// </summary>
public static class LevelCounter
{
	public delegate void CounterChange();

	public static event CounterChange OnLivesChange;
	public static event CounterChange OnDominoChange;
	public static event CounterChange OnWorldKeysChange;
	public static event CounterChange OnBonusTimeChange;
	public static event CounterChange OnBonusSlowmoChange;
	public static event CounterChange OnCurrentTimeChange;
	public static event CounterChange OnDragonsChange;
	public static event CounterChange OnNewCheckpoint;
	public static event CounterChange OnDominoPush;

	/// <summary>
	/// One slot per level, indexed by build index - 1, for the levels up to build index 17.
	/// </summary>
	public const int levelSlots = 17;

	public static int level = 1;
	public static int lives = 40;
	public static int dominos;
	public static int worldKeys;
	public static int bonusTime = 2;
	public static int bonusSlowmo = 2;
	public static bool dragonOwned;
	public static bool endsequenceSeen;
	/// <summary>
	/// When the lives ran out, in Unix seconds; 0 while the player has lives.
	/// </summary>
	public static long livesCounter;
	/// <summary>
	/// When the first video of the running 24 hours was counted, in Unix seconds; 0 before it.
	/// </summary>
	public static long dailyRewardCounter;
	static int videosWatched;
	/// <summary>
	/// Videos finished in the 24 hours from dailyRewardCounter; after those the count is 0 again,
	/// and the next video counted starts a new 24 hours.
	/// </summary>
	public static int nbVideosWatched
	{
		get
		{
			if (dailyRewardCounter != 0 && DateTimeOffset.UtcNow.ToUnixTimeSeconds() - dailyRewardCounter >= 24 * 60 * 60)
			{
				videosWatched = 0;
				dailyRewardCounter = 0;
			}
			return videosWatched;
		}
		set
		{
			if (dailyRewardCounter == 0 && value > 0)
			{
				dailyRewardCounter = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
			}
			videosWatched = value;
		}
	}
	public static bool validGameCopy = true;
	public static bool world1Unlocked = true;
	public static bool world2Unlocked;
	public static bool world3Unlocked;
	public static bool world4Unlocked;
	public static bool useMusic = true;
	public static bool useSound = true;
	public static bool automaticGraphics = true;
	public static int gameScreenWidth;
	public static int gameScreenHeight;
	public static int nativeScreenWidth;
	public static int nativeScreenHeight;
	public static int nbOfDownresIncrements;
	public static List<LevelData> levelsData = NewLevelsData();

	public static float levelTime;
	public static float silverTime;
	public static float goldTime;
	public static float currentTime;
	public static float gameOverTime = 100f;
	public static bool gameOver;
	public static int livesLost;
	public static float levelStartTime;
	public static bool displayLevelStart = true;
	public static int activeMenu;
	public static List<UnityEngine.Vector3> checkpointsCleared = new List<UnityEngine.Vector3>();
	/// <summary>
	/// Wait from running out of lives to the 20 free lives.
	/// </summary>
	public static int secondsToNewLives = 1800;

	public static List<LevelData> NewLevelsData()
	{
		List<LevelData> data = new List<LevelData>();
		for (int i = 0; i < levelSlots; i++)
		{
			data.Add(new LevelData());
		}
		return data;
	}

	public static void SetLevel(int value)
	{
		level = value;
	}

	public static void SetLives(int value)
	{
		lives = value;
		// Running out starts the countdown to the free lives; lives back, by any route, clear it.
		if (lives > 0)
		{
			livesCounter = 0;
		}
		else if (livesCounter == 0)
		{
			livesCounter = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
		}
		if (OnLivesChange != null) OnLivesChange();
	}

	public static void AddLives(int amount)
	{
		if (amount < 0)
		{
			livesLost -= amount;
		}
		SetLives(lives + amount);
	}

	public static void SetDominos(int value)
	{
		dominos = value;
		if (OnDominoChange != null) OnDominoChange();
	}

	public static void AddDominos(int amount)
	{
		SetDominos(dominos + amount);
	}

	public static void SetWorldKeys(int value)
	{
		worldKeys = value;
		if (OnWorldKeysChange != null) OnWorldKeysChange();
	}

	public static void AddWorldKeys(int amount)
	{
		SetWorldKeys(worldKeys + amount);
	}

	public static void SetBonusTime(int value)
	{
		bonusTime = value;
		if (OnBonusTimeChange != null) OnBonusTimeChange();
	}

	public static void AddBonusTime(int amount)
	{
		SetBonusTime(bonusTime + amount);
	}

	public static void SetBonusSlowmo(int value)
	{
		bonusSlowmo = value;
		if (OnBonusSlowmoChange != null) OnBonusSlowmoChange();
	}

	public static void AddBonusSlowmo(int amount)
	{
		SetBonusSlowmo(bonusSlowmo + amount);
	}

	public static void SetLivesCounter(long value)
	{
		livesCounter = value;
	}

	public static void SetDailyRewardCounter(long value)
	{
		dailyRewardCounter = value;
	}

	public static void SetCurrentTime(float value)
	{
		currentTime = value;
		if (OnCurrentTimeChange != null) OnCurrentTimeChange();
	}

	public static void AddCurrentTime(float amount)
	{
		SetCurrentTime(currentTime + amount);
	}

	public static void FireDragonsChange()
	{
		if (OnDragonsChange != null) OnDragonsChange();
	}

	public static void FireNewCheckpoint()
	{
		if (OnNewCheckpoint != null) OnNewCheckpoint();
	}

	public static void FireDominoPush()
	{
		if (OnDominoPush != null) OnDominoPush();
	}

	/// <summary>
	/// The total of the levels' best scores.
	/// </summary>
	public static int ReturnHighScore()
	{
		int total = 0;
		foreach (LevelData data in levelsData)
		{
			total += data.bestScore;
		}
		return total;
	}

	/// <summary>
	/// Seconds since the lives ran out; once secondsToNewLives have passed, the 20 free lives are
	/// granted and saved.
	/// </summary>
	public static int SecondsPassedSinceLiveCounterLaunch()
	{
		if (livesCounter == 0)
		{
			return 0;
		}
		int passed = (int)(DateTimeOffset.UtcNow.ToUnixTimeSeconds() - livesCounter);
		if (passed >= secondsToNewLives)
		{
			SetLives(20);
			SaveLoad.Save();
		}
		return passed;
	}
}
