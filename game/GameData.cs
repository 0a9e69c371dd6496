/*
 * Holds a serializable snapshot of the player's progress and settings that mirrors static state on
 * LevelCounter. The constructor fills a new instance from the running game through ReadFromGame,
 * and WriteToGame copies every field back into LevelCounter, some by direct assignment and some
 * through its Set methods. Both methods cover the same fields, so a field added here needs a line
 * in each to round-trip.
 */
using System.Collections.Generic;

[System.Serializable]
// This class is used to serialize and deserialize our savegame from disk
public class GameData
{

	public int level = 1;
	public int lives = 40;
	public int dominos = 0;
	public int worldKeys = 0;
	public int bonusTime = 2;
	public int bonusSlowmo = 2;
	public bool dragonOwned;
	public bool endsequenceSeen;
	public long livesCounter;
	public long dailyRewardCounter;

	public int nbVideosWatched;
	public List<LevelData> levelsData = new List<LevelData>();
	// Integrity keys
	public bool validGameCopy = true;
	public bool world1Unlocked = true;
	public bool world2Unlocked = false;
	public bool world3Unlocked = false;
	public bool world4Unlocked = false;

	public bool useMusic = true;
	public bool useSound = true;
	public bool automaticGraphics = true;
	public int gameScreenWidth;
	public int gameScreenHeight;
	public int nbOfDownresIncrements;

	public GameData()
	{
		// Field initializers run before this body, so values such as level = 1 or lives = 40 are
		// overwritten at once by whatever LevelCounter holds.
		ReadFromGame();
	}

	// Reads the data in this class into the game
	public void WriteToGame()
	{
		// The list is assigned by reference, not copied, so after this call LevelCounter and this
		// object share one levelsData list and later changes to either show in both.
		LevelCounter.levelsData = levelsData;
		LevelCounter.SetLevel (level);
		LevelCounter.SetLives (lives);
		LevelCounter.SetDominos (dominos);
		LevelCounter.SetWorldKeys (worldKeys);
		LevelCounter.SetBonusTime (bonusTime);
		LevelCounter.SetBonusSlowmo (bonusSlowmo);
		LevelCounter.dragonOwned = dragonOwned;
		LevelCounter.endsequenceSeen = endsequenceSeen;
		LevelCounter.SetLivesCounter (livesCounter);
		LevelCounter.SetDailyRewardCounter (dailyRewardCounter);
		LevelCounter.nbVideosWatched = nbVideosWatched;
		LevelCounter.validGameCopy = validGameCopy;
		LevelCounter.world1Unlocked = world1Unlocked;
		LevelCounter.world2Unlocked = world2Unlocked;
		LevelCounter.world3Unlocked = world3Unlocked;
		LevelCounter.world4Unlocked = world4Unlocked;
		LevelCounter.gameScreenWidth = gameScreenWidth;
		LevelCounter.gameScreenHeight = gameScreenHeight;
		LevelCounter.nbOfDownresIncrements = nbOfDownresIncrements;
		LevelCounter.useMusic = useMusic;
		LevelCounter.useSound = useSound;
		LevelCounter.automaticGraphics = automaticGraphics;
	}

	// Reads the data in the game into this class
	public void ReadFromGame()
	{
		// The same sharing applies in this direction: the saved list is the live LevelCounter
		// list, not a separate copy taken at save time.
		levelsData = LevelCounter.levelsData;
		level = LevelCounter.level;
		lives = LevelCounter.lives;
		dominos = LevelCounter.dominos;
		worldKeys = LevelCounter.worldKeys;
		bonusTime = LevelCounter.bonusTime;
		bonusSlowmo = LevelCounter.bonusSlowmo;
		dragonOwned = LevelCounter.dragonOwned;
		endsequenceSeen = LevelCounter.endsequenceSeen;
		livesCounter = LevelCounter.livesCounter;
		dailyRewardCounter = LevelCounter.dailyRewardCounter;
		nbVideosWatched = LevelCounter.nbVideosWatched;
		validGameCopy = LevelCounter.validGameCopy;
		world1Unlocked = LevelCounter.world1Unlocked;
		world2Unlocked = LevelCounter.world2Unlocked;
		world3Unlocked = LevelCounter.world3Unlocked;
		world4Unlocked = LevelCounter.world4Unlocked;
		gameScreenWidth = LevelCounter.gameScreenWidth;
		gameScreenHeight = LevelCounter.gameScreenHeight;
		nbOfDownresIncrements = LevelCounter.nbOfDownresIncrements;
		useMusic = LevelCounter.useMusic;
		useSound = LevelCounter.useSound;
		automaticGraphics = LevelCounter.automaticGraphics;
	}
}
