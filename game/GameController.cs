using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.Advertisements;
using System.Collections;
using System.Collections.Generic;
#if !UNITY_4_5 && !UNITY_4_6 && !UNITY_4_7 && !UNITY_5_0 && !UNITY_5_1 && !UNITY_5_2&& !UNITY_5_3 && !UNITY_5_4 && !UNITY_5_5 && !UNITY_5_6 && !UNITY_5_7
using UnityEngine.Analytics;
#endif
using System;

public class GameController : PersistentSingleton<GameController>
{
	public string levelName;
	public string bossMovie = string.Empty;

	public Sprite levelScreenshot;
	public float bronzeTime;
	public float silverTime;
	public float goldTime;
	public int valueBronze;
	public int valueSilver;
	public int valueGold;
	public int toppleAllBut;

	public AudioClip audioLoop;
	public float levelMusicVolume = 1.0f;

	public GameObject particleEffectHit;
	public GameObject particleEffectDeath;
	
	public Color dominoColorActive;
	public Color dominoColorInactive;

	public GameObject noLives;
	public GameObject infoNotice;
	public GameObject storeCanvas;
	public GameObject loadingCanvas;

	[HideInInspector] public float timeLeft; // how much time is currently left
	[HideInInspector] public float dragonTimer = -1.0f;
	[HideInInspector] public Vector3 currentCheckpoint;
	[HideInInspector] public List<Vector3> checkpointsReached = new List<Vector3>();
	[HideInInspector] public GameObject actionDomino;

	[HideInInspector] public CraterData[] allCraterData;
	[HideInInspector] public FlowerSequencer[] allFlowers;
	[HideInInspector] public List<GameObject> standingStones = new List<GameObject>();
	[HideInInspector] public List<GameObject> allStones = new List<GameObject>();

	[HideInInspector] public int bonusPenalties;
	[HideInInspector] public bool badBonusUsed;

	[HideInInspector] public AudioClip clickSound;
	[HideInInspector] public AudioClip failSound;

	[HideInInspector] public PauseGame pauseGame;
	[HideInInspector] public LittleDragon littleDragon;
	[HideInInspector] public int dragons;

	[HideInInspector] public bool tutorialShown;

	private GameObject storeCanvasGO;
	private GameObject loadingCanvasGO;

	private DominoData actionDominoData;
	private DominoData[] allDominoData;

	private string showHintText = string.Empty;
	private List<HintType> displayedHintTypes = new List<HintType>();

	private AudioSource audioSource;
	private List<int> levelsWithoutDragon;

	public override void Awake()
	{
		base.Awake ();

		if(wasDestroyed)
			return;

		clickSound = Resources.Load ("glossy_click_04") as AudioClip;
		failSound = Resources.Load ("glossy_fail_06") as AudioClip;

		// In allen Leveln die Anzeige auf 'Level X' setzen, erst im ersten Level ist das uninteressant
		LevelCounter.displayLevelStart = true;

		timeLeft = bronzeTime;
		LevelCounter.levelTime = timeLeft;
		LevelCounter.silverTime = silverTime;
		LevelCounter.goldTime = goldTime;
		LevelCounter.gameOverTime = 100f;
		LevelCounter.livesLost = 0;

		// Hintergrundmusik starten
		audioSource = gameObject.AddComponent<AudioSource>();
		audioSource.playOnAwake = false;
		audioSource.clip = audioLoop;
		audioSource.loop = true;
		audioSource.volume = 0;

		// Don't show dragon in editor levels. Also don't show either if you don't own the dragon.
		levelsWithoutDragon = new List<int>();
		levelsWithoutDragon.Add(5);
		levelsWithoutDragon.Add(9);
		levelsWithoutDragon.Add(13);
		levelsWithoutDragon.Add(17);
	}

	void Start()
	{
		if(FindObjectOfType(typeof(LevelStart))==false && FindObjectOfType(typeof(MediaPlayerCtrl))==false)
		{
			Debug.LogError("Level enthaelt kein Skript 'LevelStart'!");
			GatherData ();
		}
		LevelCounter.levelStartTime = Time.time;

		if(LevelCounter.dragonOwned && !levelsWithoutDragon.Contains(Application.loadedLevel))
		{
			dragons = 2;
		}
		else
		{
			dragons = 0;
		}
	}

	public void ShowStore()
	{
		if(storeCanvasGO == null)
		{
			storeCanvasGO = Instantiate(storeCanvas) as GameObject;
		}
		storeCanvasGO.SetActive(true);
		storeCanvasGO.GetComponent<MenuManager>().SetActiveMenu(storeCanvasGO.transform.GetChild(0).gameObject);
	}

	// Aktiviert den OK-Knopf nach kurzer Verzoegerung
	private IEnumerator SetDelayedOK(InfoNotice infoNoticeScript)
	{
		float timerStartedAt = Time.unscaledTime;
		while(Time.unscaledTime - timerStartedAt < 0.75f)
		{
			yield return 0;
		}
		infoNoticeScript.ActivateOK();
	}

	public void SetHint(HintType hintType)
	{
		//The if clauses check if the hint should still be displayed
		// Also make sure that we don't show hints that haven't been observed yet. 
		//This allows for the possibility that a level is done without observing 
		//the hints, e.g. if the backup controls were purchased.
		if(LevelCounter.level <= Application.loadedLevel-1)
		{
			// But several hints should be shown each time though, if the level is started 
			//by retrying, that is...
			if(!displayedHintTypes.Contains(hintType))
			{
				switch(hintType)
				{
				case HintType.Hourglass:
					displayedHintTypes.Add(hintType);
					GameObject newInfoNotice = Instantiate(infoNotice) as GameObject;
					InfoNotice niNotice = newInfoNotice.GetComponent<InfoNotice>();
					niNotice.SetText ("<color=yellow>Almost no time left!</color>\nThe time bonus (hourglass)\ngives you 30 extra seconds!");
					StartCoroutine(SetDelayedOK(niNotice));
					break;
				case HintType.Crater1:
					showHintText = "Tap when the domino is\n<color=yellow>central above the crater!</color>";
					break;
				case HintType.Crater2:
					if(Application.loadedLevel == 2 || Application.loadedLevel == 3)
					{
						showHintText = "Craters are sometimes <color=yellow>inactive</color>.\nTime it right!";
					}
					break;
				case HintType.Gravity1:
					showHintText = "Green beams show the <color=yellow>shoot direction.</color>\nTime your tap right!";
					break;
				case HintType.Gravity2:
					if(Application.loadedLevel == 3)
					{
						displayedHintTypes.Add(hintType);
						newInfoNotice = Instantiate(infoNotice) as GameObject;
						niNotice = newInfoNotice.GetComponent<InfoNotice>();
						niNotice.SetText("Tap the <color=yellow>green dots</color> on the honeycomb!");
						StartCoroutine(SetDelayedOK(niNotice));
					}
					break;
				case HintType.Gravity3:
					showHintText = "Make two floating dominos\n<color=yellow>collide in mid-air!</color>";
					break;
				case HintType.Gravity4:
					showHintText = "The <color=yellow>slow motion bonus (snail)</color>\nslows down the game!";
					break;
				case HintType.Plant1:
					showHintText = "Tap when the plant <color=yellow>stops attacking!</color>";
					break;
				case HintType.Meteor:
					if(Application.loadedLevel == 5)
					{
						showHintText = "Don't let the <color=yellow>big enemy</color>\ncatch your active domino!";
					}
					break;
				case HintType.Tiger:
					showHintText = "The enemy is too strong.\nEvade it using <color=yellow>mid-air collisions!</color>";
					break;
				case HintType.PathSplit:
					showHintText = "You have <color=yellow>2 shooting directions.</color>\nThey alternate automatically,\ncheck the white sparkles!";
					break;
				}
				displayedHintTypes.Add(hintType);
			}
		}
	}

	public void ShowLoading()
	{
		if(loadingCanvasGO == null)
		{
			loadingCanvasGO = Instantiate(loadingCanvas) as GameObject;
		}
		loadingCanvasGO.SetActive(true);
		loadingCanvasGO.GetComponent<MenuManager>().SetActiveMenu(loadingCanvasGO.transform.GetChild(0).gameObject);
	}

	public void HideLoading()
	{
		loadingCanvasGO.SetActive(false);
	}

	public void FadeOutMusic(float fadeDuration)
	{
		StartCoroutine(TimeUtil.ChangeFloatOverTime(levelMusicVolume, 0.0f, fadeDuration, x => audioSource.volume = x,  0, true));
		TimeUtil.CheckTimer(fadeDuration, true);
		StartCoroutine(StopMusic(fadeDuration));
	}

	public void FadeInMusic(float fadeDuration)
	{
		audioSource.Play();
		StartCoroutine (TimeUtil.ChangeFloatOverTime (0.0f, levelMusicVolume, fadeDuration, x => audioSource.volume = x, 0, true));
	}

	public IEnumerator StopMusic(float fadeDuration)
	{
		while(!TimeUtil.CheckTimer(fadeDuration, false))
		{
			yield return 0;
		}
		audioSource.Stop();
	}

	#region Game Management

	public void GatherData()
	{
		// get references to modules
		littleDragon = FindObjectOfType (typeof(LittleDragon)) as LittleDragon;
		if(levelsWithoutDragon.Contains(Application.loadedLevel) || LevelCounter.dragonOwned == false)
		{
			if(littleDragon != null)
			{
				littleDragon.gameObject.SetActive(false);
			}
		}

		// This makes sure that if the game was started in normal resolution and then downscaled in the loading level, 
		//it turns back to normal when the level begins.
		if(Screen.width != LevelCounter.gameScreenWidth || Screen.height != LevelCounter.gameScreenHeight)
		{
			if(MenuController.inst != null)
			{
				MenuController.inst.SetResolution(LevelCounter.gameScreenWidth, LevelCounter.gameScreenHeight);
			}
		}
		FPSCounter.inst.ClearFPSList();

		LevelCounter.gameOverTime = 100f;
		LevelCounter.gameOver = false;
		Time.timeScale = 1f;

		pauseGame = FindObjectOfType<PauseGame>();

		allDominoData = FindObjectsOfType(typeof(DominoData)) as DominoData[];
		allCraterData = FindObjectsOfType(typeof(CraterData)) as CraterData[];
		allFlowers = FindObjectsOfType(typeof(FlowerSequencer)) as FlowerSequencer[];

		allStones.Clear();
		standingStones.Clear();
		
		for(int i=0; i<allDominoData.Length; i++)
		{
			allStones.Add(allDominoData[i].gameObject);
			standingStones.Add (allDominoData[i].gameObject);
		}

		if(LevelCounter.lives <= 0)
		{
			pauseGame.CallPauseDialog();
			Instantiate(noLives);
		}

		// Only show the swipe controls animation if the user has previously 
		//seen the other tutorial messages as well, i.e. checkpoint level is smaller 
		//than the current level, unless the tutorial has not been shown yet.
		if(!tutorialShown)
		{
			if(Application.loadedLevel == 2 || Application.loadedLevel == 3)
			{
				if(LevelCounter.level <= Application.loadedLevel-1)
				{
					if(Camera.main.GetComponent<CameraAnimation>() != null)
					{
						Time.timeScale = 0.0f;
						Camera.main.GetComponent<CameraAnimation>().Play ();
					}
				}
			}
		}
		if(showHintText != string.Empty)
		{
			GameObject newInfoNotice = Instantiate(infoNotice) as GameObject;
			InfoNotice niNotice = newInfoNotice.GetComponent<InfoNotice>();
			niNotice.SetText(showHintText);
			niNotice.ActivateOK();
			showHintText = string.Empty;
		}
	}

	public void GameOver(bool displayDeathAnimation = true, bool resetTime = false, bool removeLives = true)
	{
		// if dragonTimer wasn't already started, check if we can use little dragone
		if(!resetTime)
		{
			if(dragons > 0 || dragonTimer >= 0)
			{
				// if the dragon timer is already counting down, dragons aren't consumed, and we just use the already active dragon
				if(dragonTimer >= 0)
				{
					// but game isn't really over, of course
					LevelCounter.gameOver = false;
					// start dragon push
					if(!littleDragon.pushMode)
					{
						littleDragon.PushDomino(actionDomino.GetComponent<DominoData>().nextInLine);
						var sendEventOptions = new Dictionary<string, object>();
						sendEventOptions.Add("eventFired", 1);
						Analytics.CustomEvent("dragonUsed", sendEventOptions);
					}
				}
				else if(dragonTimer < 0 && dragons>0)
				{
					// start dragonCountdown
					dragonTimer = 999999;
					dragons--;
					LevelCounter.FireDragonsChange();
				}
				return;
			}
		}
		// if game already over, probably removeLives was already processed, so return now
		if(LevelCounter.gameOver)
		{
			return;
		}

		if(timeLeft < 0f)
		{
			resetTime = true;
		}

		LevelCounter.gameOver = true;
		LevelCounter.displayLevelStart = false;

		if(removeLives)
		{
			// Ein Leben abziehen und dann speichern
			if(MenuController.inst != null)
			{
				MenuController.inst.PlaySound(failSound);
			}
			LevelCounter.AddLives(-1);
			SaveLoad.Save();

			// statistics
			// bosses are level -1 and %4==0
			if((Application.loadedLevel-1) % 4 == 0)
			{
				string xRange = "X_Unknown";
				if(actionDomino != null)
				{
					float xPos = actionDomino.transform.position.x;
					if(xPos > 25)
					{
						if(xPos > 50)
						{
							if(xPos > 75)
							{
								if(xPos > 100)
								{
									if(xPos > 125)
									{
										if(xPos > 150)
										{
											xRange = "X_150_plus";
										}
										else
										{
											xRange = "X_125_to_150";
										}
									}
									else
									{
										xRange = "X_100_to_125";
									}
								}
								else
								{
									xRange = "X_75_to_100";
								}
							}
							else
							{
								xRange = "X_50_to_75";
							}
						}
						else
						{
							xRange = "X_25_to_50";
						}
					}
					else
					{
						xRange = "X_to_25";
					}
				}
				var sendEventOptions = new Dictionary<string, object>();
				string eventId = "liveLostBoss_" + (Application.loadedLevel-1).ToString();
				sendEventOptions.Add("firstAttempt", ((Application.loadedLevel-1) >= LevelCounter.level));
				sendEventOptions.Add("XRange", xRange);
				Analytics.CustomEvent(eventId, sendEventOptions);
			}
			else
			{
				var sendEventOptions = new Dictionary<string, object>();
				string eventId = "liveLost_" + (Application.loadedLevel-1).ToString();
				sendEventOptions.Add("firstAttempt", ((Application.loadedLevel-1) >= LevelCounter.level));
				sendEventOptions.Add("checkpointsReached", ("C_"+checkpointsReached.Count));
				Analytics.CustomEvent(eventId, sendEventOptions);
			}
		}

		LevelCounter.gameOverTime = 100f;

		if(displayDeathAnimation)
		{
			StartCoroutine(DeathAnimation(resetTime));
		}
		else
		{
			RestartLevel(resetTime);
		}
	}

	private IEnumerator DeathAnimation(bool resetTime)
	{
		if(actionDomino != null)
		{
			Instantiate(particleEffectDeath, actionDomino.transform.position+new Vector3(0f,1.5f,0f), Quaternion.identity);
		}
		yield return new WaitForSeconds(1.05f);
		RestartLevel(resetTime);
	}

	private void RestartLevel(bool resetTime)
	{
		FPSCounter.inst.IncrementResolution();
		
		if(actionDomino != null && actionDomino.GetComponent<Hint>() != null)
		{
			// Hint anzeigen vor dem Laden
			Hint hintScript = actionDomino.GetComponent<Hint>();
			SetHint(hintScript.hintType);
		}

		if(resetTime)
		{
			checkpointsReached.RemoveRange (1, checkpointsReached.Count - 1);
			currentCheckpoint = checkpointsReached [0];
			bonusPenalties = 0;
			badBonusUsed = false;
			timeLeft = bronzeTime;
			LevelCounter.SetCurrentTime(0);
			if(LevelCounter.dragonOwned && !levelsWithoutDragon.Contains(Application.loadedLevel))
			{
				dragons = 2;
			}
			else
			{
				dragons = 0;
			}
			// A queued hint waits for the reloaded level, not this one.
			string queuedHintText = showHintText;
			showHintText = string.Empty;
			GatherData();
			showHintText = queuedHintText;
		}

		ShowLoading();
		Application.LoadLevel(Application.loadedLevel);
	}

	public void SetActionDomino(GameObject domino)
	{
		actionDomino = domino;
		actionDominoData = domino.GetComponent<DominoData>();
	}

	private void VerifyActionDomino()
	{
		if(actionDomino == null)
		{
			return;
		}
		if(actionDominoData.dominoState == DominoState.Fallen)
		{
			for(int i=0; i<allDominoData.Length; i++)
			{
				if(allDominoData[i].dominoState == DominoState.Floating)
				{
					SetActionDomino(allDominoData[i].gameObject);
					break;
				}
			}
		}
	}

	#endregion

	#region Menu Management

	public void ExitConfirmed()
	{
		// Bestätigung ausgelöst, hier wirds interessant
		// Ein Leben abziehen und dann speichern
		LevelCounter.AddLives(-1);
		SaveLoad.Save();
		// checkpoints for level visually reset and then reload the level
		LevelCounter.checkpointsCleared.Clear();
		LevelCounter.SetCurrentTime (0.0f);

		if(LevelCounter.useMusic && MenuController.inst != null)
		{
			MenuController.inst.FadeInMusic (0.6f);
		}
		if(MenuController.inst != null)
		{
			MenuController.inst.SetNativeResolution();
		}

		// this controller destroys itself to make way for a new one in the new level
		Destroy (gameObject);

		LevelCounter.activeMenu = 0;
		Application.LoadLevel(1);
	}

	#endregion

	private void Update ()
	{
		if(Time.timeScale > 0)
		{
			// decrease dragon timer
			if(dragonTimer >= 0f)
			{
				dragonTimer -= Time.deltaTime;
			}

			// Level timer
			timeLeft -= Time.deltaTime;
			
			// Wenn die Zeit abgelaufen ist, die zugehörige Methode aufrufen
			if(timeLeft < -0.2f && !LevelCounter.gameOver)
			{
				GameObject newInfoNotice = Instantiate(infoNotice) as GameObject;
				InfoNotice niNotice = newInfoNotice.GetComponent<InfoNotice>();
				niNotice.SetText ("You have run out of time.");

				niNotice.SetDialogType(DialogType.NoTime);
				
				Button btnOK = niNotice.ActivateOK();
				Button btnMenu = niNotice.ActivateMainMenu();
				
				btnOK.onClick.AddListener(() => GameOver(false, true, true));
				btnMenu.onClick.AddListener(() => ExitConfirmed());
			}
		}

		// Bildschirm verdunkeln, falls weniger als 10 Sekunden auf der Uhr stehen
		if(Time.timeScale > 0)
		{
			if(LevelCounter.gameOverTime < 10.0f)
			{
				LevelCounter.gameOverTime -= Time.deltaTime;
			}
			
			// Wenn weniger als 20 Sekunden ade sind, die Sanduhr-Animation starten
			if(Application.loadedLevel == 2 || Application.loadedLevel == 3)
			{
				if(LevelCounter.levelTime-LevelCounter.currentTime < 20f)
				{
					// Hint anzeigen vor dem Laden
					SetHint(HintType.Hourglass);
				}
			}
			if(LevelCounter.gameOverTime <= 0f)
			{
				GameOver(true, false, true);
			}
			else
			{
				VerifyActionDomino();
			}
		}
	}

	private IEnumerator ChangeColor(GameObject domino, float startTime)
	{
		float percentage = 0f;
		while(percentage < 1f)
		{
			percentage = Mathf.InverseLerp (startTime, startTime+1f, Time.time);
			Color newColor = Color.Lerp(dominoColorActive, dominoColorInactive, percentage);
			domino.GetComponent<Renderer>().material.color = newColor;
			yield return 0;
		}
	}
}
