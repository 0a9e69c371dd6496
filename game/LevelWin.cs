/*
 * When the win panel is enabled, OnEnable buckets screen width and average FPS into analytics
 * labels, computes the time, topple and bonus scores, picks a trophy and a domino reward, and
 * hides every animated element. It then fades the panel in while driving Time.timeScale to zero,
 * and starts SequenceTrophy. SequenceTrophy reveals the stars (through GrowStars), then the
 * trophy, the ribbon and each score in turn, and ends by calling FinishLevel. FinishLevel writes
 * the reward, best times, score and trophy into the level's LevelData, saves, sends an analytics
 * event and enables the buttons. It reads the fields OnEnable set, so it depends on OnEnable
 * having run first.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Analytics;

public class LevelWin : MonoBehaviour
{
	public Sprite goldSprite;
	public Sprite silverSprite;
	public Sprite bronzeSprite;
	public GameObject buttonContinue;
	public GameObject buttonStore;
	public RectTransform trophyImage;
	public RectTransform ribbon;
	public Text ribbonText;
	public List<RectTransform> starParents = new List<RectTransform>();
	/// <summary>
	/// Filled in OnEnable with the first child of each starParents entry. GrowStars indexes entries
	/// 0 to 5 in both lists, so six star parents are expected.
	/// </summary>
	List<RectTransform> starChilds = new List<RectTransform>();
	public ScaleAndPopText timeScore;
	public ScaleAndPopText toppleScore;
	public ScaleAndPopText bonusPenalty;
	public ScaleAndPopText totalScore;
	public ScaleAndPopText reward;
	CanvasGroup canvasGroup;
	float opacity;

	int finishTime;
	TrophyType trophyType;
	int baseDominos;
	int scoreTime;
	int scoreTopple;
	int scoreBonus;
	int scoreTotal;
	int dominoReward;
	/// <summary>
	/// Placeholder labels that stay in place until OnEnable buckets the screen width and FPS;
	/// FinishLevel sends them with the analytics event.
	/// </summary>
	string resolution = "RES_Unknown";
	string performance = "FPS_Unknown";

	void Awake()
	{
		canvasGroup = GetComponent <CanvasGroup>();
	}

	void OnEnable()
	{
		//ANALYTICS

		//Screen
		float width = LevelCounter.gameScreenWidth;
		// Upper bounds are inclusive. A width of 800 passes the 600 and 750 checks, fails the 900
		// check and gives "RES_750_to_900". A width of exactly 600 gives "RES_to_600".
		if (width > 600)
		{
			if (width > 750)
			{
				if (width > 900)
				{
					resolution = "RES_above_900";
				}
				else
				{
					resolution = "RES_750_to_900";
				}
			}
			else
			{
				resolution = "RES_600_to_750";
			}
		}
		else
		{
			resolution = "RES_to_600";
		}
		//FPS
		float fps = FPSCounter.inst.avgFPS;
		// Only the 20 bound is inclusive; the others use strict greater-than. An average of 32
		// gives "FPS_30_to_35", and exactly 23 gives "FPS_20_to_23".
		if (fps >= 20)
		{
			if (fps > 23)
			{
				if (fps > 26)
				{
					if (fps > 30)
					{
						if (fps > 35)
						{
							if (fps > 40)
							{
								performance = "FPS_above_40";
							}
							else
							{
								performance = "FPS_35_to_40";
							}
						}
						else
						{
							performance = "FPS_30_to_35";
						}
					}
					else
					{
						performance = "FPS_26_to_30";
					}
				}
				else
				{
					performance = "FPS_23_to_26";
				}
			}
			else
			{
				performance = "FPS_20_to_23";
			}
		}
		else
		{
			performance = "FPS_to_20";
		}

		if (MenuController.inst != null)
		{
			MenuController.inst.SetNativeResolution();
		}

		// The first child of each star parent is the piece that is scaled and counter-spun, while
		// the parent itself only rotates.
		foreach (RectTransform rect in starParents)
		{
			starChilds.Add(rect.transform.GetChild(0).GetComponent <RectTransform>());
		}

		if (LevelCounter.useMusic)
		{
			if (MenuController.inst != null)
			{
				MenuController.inst.FadeInMusic(1f);
			}
			GameController.inst.FadeOutMusic(2f);
		}

		//Calculate score
		finishTime = Mathf.CeilToInt(LevelCounter.currentTime);
		// Gives 1000 points per second left, truncated to whole points. A timeLeft of 12.3456
		// becomes 123456 and then 12345.
		scoreTime = ((int)(GameController.inst.timeLeft*10000f))/10;
		// Spreads the gap between bronze and gold time, times 1000, evenly across all stones. With
		// bronzeTime 90, goldTime 60 and 100 stones, each stone is worth 300.
		float valueDif = ((GameController.inst.bronzeTime-GameController.inst.goldTime)*1000f)/GameController.inst.allStones.Count;
		// Pays only for toppled stones (all minus standing). In the example above, 80 toppled
		// stones give 24000.
		scoreTopple = (int)(GameController.inst.allStones.Count*valueDif-GameController.inst.standingStones.Count*valueDif);
		scoreBonus = GameController.inst.bonusPenalties;
		scoreTotal = scoreTime+scoreTopple+scoreBonus;
		// Bonus penalties can push the sum below zero, so the total is floored at 0.
		if (scoreTotal < 0)
		{
			scoreTotal = 0;
		}

		//Calculate trophy
		if (finishTime <= LevelCounter.goldTime && GameController.inst.standingStones.Count < GameController.inst.toppleAllBut+1 && !GameController.inst.badBonusUsed)
		{
			// Gold needs three things: a finish within LevelCounter.goldTime, at most toppleAllBut
			// stones still standing, and no bad bonus used. Failing any of them falls through to
			// silver if the finish is within silverTime, and to bronze otherwise.
			trophyType = TrophyType.Gold;
			trophyImage.gameObject.GetComponent <Image>().sprite = goldSprite;
		}
		else if (finishTime <= LevelCounter.silverTime)
		{
			trophyType = TrophyType.Silver;
			trophyImage.gameObject.GetComponent <Image>().sprite = silverSprite;
		}
		else
		{
			trophyType = TrophyType.Bronze;
			trophyImage.gameObject.GetComponent <Image>().sprite = bronzeSprite;
		}

		// Level data is indexed by the loaded scene index minus one, the same number shown as the
		// level number.
		LevelData levelData = LevelCounter.levelsData[Application.loadedLevel-1];

		switch (trophyType)
		{
			case TrophyType.Bronze:
				baseDominos = GameController.inst.valueBronze;
				break;
			case TrophyType.Silver:
				baseDominos = GameController.inst.valueSilver;
				break;
			case TrophyType.Gold:
				baseDominos = GameController.inst.valueGold;
				break;
		}

		// Pays only the part of the trophy's value not already won on this level. With a silver
		// value of 50 and 30 already won, the reward is 20; with 60 already won, it is floored to
		// 0.
		dominoReward = baseDominos-levelData.dominosWon;
		if (dominoReward < 0)
		{
			dominoReward = 0;
		}

		//Calculate extra for gold
		if (trophyType == TrophyType.Gold)
		{
			// A first gold pays 5 dominos per second under GameController's goldTime. A repeat
			// gold pays 5 per second beaten against the stored bestGoldTime, so finishing 52
			// against a best of 55 adds 15, and a slower finish is floored at 0.
			if (levelData.trophy != TrophyType.Gold)
			{
				dominoReward += ((int)GameController.inst.goldTime-finishTime)*5;
			}
			else
			{
				dominoReward += (levelData.bestGoldTime-finishTime)*5;
			}
			if (dominoReward < 0)
			{
				dominoReward = 0;
			}
		}

		// Starts the panel at the stored opacity (0 unless set elsewhere), before the fade to 1
		// below.
		canvasGroup.alpha = opacity;
		// Everything the sequence reveals starts at zero scale or alpha, and both buttons stay
		// disabled until FinishLevel.
		trophyImage.localScale = new Vector3(0f, 0f, 0f);
		ribbon.localScale = new Vector3(0f, 0f, 0f);
		ribbonText.color = new Color(1f, 1f, 0f, 0f);
		buttonContinue.GetComponent <CanvasGroup>().alpha = 0f;
		buttonContinue.GetComponent <Button>().enabled = false;
		buttonStore.GetComponent <CanvasGroup>().alpha = 0f;
		buttonStore.GetComponent <Button>().enabled = false;
		for (int i = 0; i < starChilds.Count; i++)
		{
			starChilds[i].localScale = new Vector3(0f, 0f, 0f);
			switch (trophyType)
			{
				case TrophyType.Bronze:
					starChilds[i].gameObject.GetComponent <Image>().color = new Color(0.74f, 0.4f, 0.15f);
					break;
				case TrophyType.Silver:
					starChilds[i].gameObject.GetComponent <Image>().color = new Color(0.8f, 0.8f, 0.8f);
					break;
				case TrophyType.Gold:
					starChilds[i].gameObject.GetComponent <Image>().color = new Color(0.98f, 0.98f, 0f);
					break;
			}
		}

		// The fade-in and the slowdown of Time.timeScale from 1 to 0 share the same 0.8 s span, so
		// gameplay freezes just as the panel becomes fully visible.
		StartCoroutine(TimeUtil.ChangeFloatOverTime(0f, 1f, 0.8f, delegate(float x)
		{
			canvasGroup.alpha = x;
		},0,true));

		StartCoroutine(TimeUtil.ChangeFloatOverTime(1f, 0f, 0.8f, delegate(float x) 
		{
			Time.timeScale = x;
		},0,true));

		StartCoroutine(SequenceTrophy());
	}

	IEnumerator SequenceTrophy()
	{
		// Each pause first calls CheckTimer with the duration and true, then yields a frame at a
		// time until CheckTimer with the same duration returns true.
		TimeUtil.CheckTimer(0.8f, true);
		while (!TimeUtil.CheckTimer(0.8f))
		{
			yield return 0;
		}

		// Stars start 0.8 s after enable; the trophy follows 0.3 s later while the stars are still
		// animating.
		StartCoroutine(GrowStars());

		TimeUtil.CheckTimer(0.3f, true);
		while (!TimeUtil.CheckTimer(0.3f))
		{
			yield return 0;
		}

		// The trophy overshoots to scale 1.7 while spinning from -220 degrees to upright, then
		// settles back to 1 below.
		StartCoroutine(TimeUtil.ChangeFloatOverTime(0f, 1.7f, 0.25f, delegate(float x) 
		{
			trophyImage.localScale = new Vector3(x, x, x);
		},0,true));

		StartCoroutine(TimeUtil.ChangeFloatOverTime(-220f, 0f, 0.25f, delegate(float x)
		{
			trophyImage.rotation = Quaternion.Euler(0f, 0f, x);
		},0,true));

		TimeUtil.CheckTimer(0.25f, true);
		while (!TimeUtil.CheckTimer(0.25f))
		{
			yield return 0;
		}

		StartCoroutine(TimeUtil.ChangeFloatOverTime(1.7f, 1f, 0.15f, delegate(float x)
		{
			trophyImage.localScale = new Vector3(x, x, x);
		},0,true));

		TimeUtil.CheckTimer(0.1f, true);
		while (!TimeUtil.CheckTimer(0.1f))
		{
			yield return 0;
		}

		// The ribbon stretches only horizontally, overshooting to 1.2 before returning to 1 while
		// its text fades in.
		StartCoroutine(TimeUtil.ChangeFloatOverTime(0f, 1.2f, 0.1f, delegate(float x)
		{
			ribbon.localScale = new Vector3(x, 1f, 1f);
		},0,true));

		TimeUtil.CheckTimer(0.1f, true);
		while (!TimeUtil.CheckTimer(0.1f))
		{
			yield return 0;
		}

		StartCoroutine(TimeUtil.ChangeFloatOverTime(1.2f, 1f, 0.1f, delegate(float x)
		{
			ribbon.localScale = new Vector3(x, 1f, 1f);
		},0,true));

		StartCoroutine(TimeUtil.ChangeFloatOverTime(0f, 1f, 0.3f, delegate(float x)
		{
			ribbonText.color = new Color(1f, 1f, 0f, x);
		},0,true));

		TimeUtil.CheckTimer(0.6f, true);
		while (!TimeUtil.CheckTimer(0.6f))
		{
			yield return 0;
		}

		// Scores pop one at a time, 0.7 s apart, and FinishLevel runs 0.8 s after the reward
		// appears.
		timeScore.Scale(scoreTime);
		
		TimeUtil.CheckTimer(0.7f, true);
		while (!TimeUtil.CheckTimer(0.7f))
		{
			yield return 0;
		}
		
		toppleScore.Scale(scoreTopple);

		TimeUtil.CheckTimer(0.7f, true);
		while (!TimeUtil.CheckTimer(0.7f))
		{
			yield return 0;
		}
		
		bonusPenalty.Scale(scoreBonus);
		
		TimeUtil.CheckTimer(0.7f, true);
		while (!TimeUtil.CheckTimer(0.7f))
		{
			yield return 0;
		}
		
		totalScore.Scale(scoreTotal);

		TimeUtil.CheckTimer(0.7f, true);
		while (!TimeUtil.CheckTimer(0.7f))
		{
			yield return 0;
		}

		reward.Scale(dominoReward);

		TimeUtil.CheckTimer(0.8f, true);
		while (!TimeUtil.CheckTimer(0.8f))
		{
			yield return 0;
		}

		FinishLevel();
	}

	public void FinishLevel()
	{
		// Adds the reward to the player's total dominos.
		if (dominoReward != 0)
		{
			LevelCounter.AddDominos(dominoReward);
		}

		// Clears checkpoints and resets the run time.
		LevelCounter.checkpointsCleared.Clear();
		LevelCounter.SetCurrentTime(0f);

		bool firstAttempt = false;
		// Counts as a first attempt when this scene's level number equals LevelCounter.level, and
		// only then unlocks the next level. On level 4 with LevelCounter.level at 4, the level is
		// set to 5.
		if (Application.loadedLevel-1 == LevelCounter.level)
		{
			firstAttempt = true;
			LevelCounter.SetLevel(Application.loadedLevel-1+1);
		}

		LevelData levelData = LevelCounter.levelsData[Application.loadedLevel-1];
		// A stored value of 0 means no time has been recorded yet, so any finish replaces it.
		if (finishTime < levelData.bestTime || levelData.bestTime == 0)
		{
			levelData.bestTime = finishTime;
		}

		if (trophyType == TrophyType.Gold)
		{
			if (finishTime < levelData.bestGoldTime || levelData.bestGoldTime == 0)
			{
				levelData.bestGoldTime = finishTime;
			}
		}

		// Only a new best score shows the high-score child (child 2 of this object) and sets its
		// text, found through a fixed child path.
		if (scoreTotal > levelData.bestScore)
		{
			levelData.bestScore = scoreTotal;
			GameObject newHighScore = transform.GetChild(2).gameObject;
			Text highScoreText = newHighScore.transform.GetChild(0).GetChild(0).GetChild(1).gameObject.GetComponent <Text>();
			highScoreText.text = "Your global score is now:\n<color=yellow>"+LevelCounter.ReturnHighScore().ToString("# ##0")+"</color>";
			newHighScore.SetActive(true);

			if (MenuController.inst != null)
			{
				MenuController.inst.PlayDominoChangeSound();
			}
		}

		// Accumulating dominosWon is what makes future rewards for this level shrink in OnEnable.
		levelData.dominosWon += dominoReward;

		string trophyString = "Bronze";
		if (trophyType == TrophyType.Silver)
		{
			trophyString = "Silver";
		}
		if (trophyType == TrophyType.Gold)
		{
			trophyString = "Gold";
		}

		// The stored trophy only ever upgrades: bronze is set only from None, silver only over
		// None or Bronze, and gold over anything but Gold.
		if (trophyType == TrophyType.Bronze && levelData.trophy == TrophyType.None)
		{
			levelData.trophy = TrophyType.Bronze;
		}
		else if (trophyType == TrophyType.Silver && levelData.trophy != TrophyType.Silver && levelData.trophy != TrophyType.Gold)
		{
			levelData.trophy = TrophyType.Silver;
		}
		else if (trophyType == TrophyType.Gold && levelData.trophy != TrophyType.Gold)
		{
			levelData.trophy = TrophyType.Gold;
		}

		// Saves before the analytics event is sent and before the buttons are enabled.
		SaveLoad.Save();

		//Analytics
		string eventName = "levelWin_"+(Application.loadedLevel-1);
		Dictionary<string, object> valuesDict = new Dictionary<string, object>();
		valuesDict.Add("firstAttempt", firstAttempt);
		valuesDict.Add("dominosWon", dominoReward);
		valuesDict.Add("livesLost", LevelCounter.livesLost);
		valuesDict.Add("time", finishTime);
		valuesDict.Add("score", scoreTotal);
		valuesDict.Add("trophy", trophyString);
		valuesDict.Add("resolution", resolution);
		valuesDict.Add("FPS", performance);
		Analytics.CustomEvent(eventName, valuesDict);

		// The buttons become usable only once the results are stored and saved.
		buttonContinue.GetComponent <CanvasGroup>().alpha = 1f;
		buttonContinue.GetComponent <Button>().enabled = true;
		buttonStore.GetComponent <CanvasGroup>().alpha = 1f;
		buttonStore.GetComponent <Button>().enabled = true;
	}

	/// <summary>
	/// Animates the stars in mirrored pairs (0 and 3, 1 and 4, then 2 and 5), starting 0.25 s
	/// apart. Each parent rotates to a positive or negative angle while its child counter-spins
	/// from a large angle back to 0 and grows from 0 to 1. Each later pair uses a smaller angle and
	/// a shorter duration.
	/// </summary>
	IEnumerator GrowStars()
	{
		StartCoroutine(TimeUtil.ChangeFloatOverTime(0f, 200f, 0.6f, delegate(float x)
		{
			starParents[0].rotation = Quaternion.Euler(0f, 0f, x);
		},1,true));
		StartCoroutine(TimeUtil.ChangeFloatOverTime(2000f, 0f, 0.6f, delegate(float x) 
		{
			starChilds[0].rotation = Quaternion.Euler(0f, 0f, x);
		},1,true));
		StartCoroutine(TimeUtil.ChangeFloatOverTime(0f, 1f, 0.4f, delegate(float x) 
		{
			starChilds[0].localScale = new Vector3(x, x, x);
		},1,true));
		StartCoroutine(TimeUtil.ChangeFloatOverTime(0f, -200f, 0.6f, delegate(float x)
		{
			starParents[3].rotation = Quaternion.Euler(0f, 0f, x);
		},1,true));
		StartCoroutine(TimeUtil.ChangeFloatOverTime(2000f, 0f, 0.6f, delegate(float x) 
		{
			starChilds[3].rotation = Quaternion.Euler(0f, 0f, x);
		},1,true));
		StartCoroutine(TimeUtil.ChangeFloatOverTime(0f, 1f, 0.4f, delegate(float x) 
		{
			starChilds[3].localScale = new Vector3(x, x, x);
		},1,true));

		TimeUtil.CheckTimer(0.25f, true);
		while (!TimeUtil.CheckTimer(0.25f))
		{
			yield return 0;
		}

		StartCoroutine(TimeUtil.ChangeFloatOverTime(0f, 175f, 0.5f, delegate(float x)
		{
			starParents[1].rotation = Quaternion.Euler(0f, 0f, x);
		},1,true));
		StartCoroutine(TimeUtil.ChangeFloatOverTime(1500f, 0f, 0.5f, delegate(float x) 
		{
			starChilds[1].rotation = Quaternion.Euler(0f, 0f, x);
		},1,true));
		StartCoroutine(TimeUtil.ChangeFloatOverTime(0f, 1f, 0.3f, delegate(float x) 
		{
			starChilds[1].localScale = new Vector3(x, x, x);
		},1,true));
		StartCoroutine(TimeUtil.ChangeFloatOverTime(0f, -175f, 0.5f, delegate(float x) 
		{
			starParents[4].rotation = Quaternion.Euler(0f, 0f, x);
		},1,true));
		StartCoroutine(TimeUtil.ChangeFloatOverTime(1500f, 0f, 0.5f, delegate(float x) 
		{
			starChilds[4].rotation = Quaternion.Euler(0f, 0f, x);
		},1,true));
		StartCoroutine(TimeUtil.ChangeFloatOverTime(0f, 1f, 0.3f, delegate(float x) 
		{
			starChilds[4].localScale = new Vector3(x, x, x);
		},1,true));

		TimeUtil.CheckTimer(0.25f, true);
		while (!TimeUtil.CheckTimer(0.25f))
		{
			yield return 0;
		}

		StartCoroutine(TimeUtil.ChangeFloatOverTime(0f, 150f, 0.4f, delegate(float x) 
		{
			starParents[2].rotation = Quaternion.Euler(0f, 0f, x);
		},1,true));
		StartCoroutine(TimeUtil.ChangeFloatOverTime(1000f, 0f, 0.4f, delegate(float x) 
		{
			starChilds[2].rotation = Quaternion.Euler(0f, 0f, x);
		},1,true));
		StartCoroutine(TimeUtil.ChangeFloatOverTime(0f, 1f, 0.2f, delegate(float x) 
		{
			starChilds[2].localScale = new Vector3(x, x, x);
		},1,true));
		StartCoroutine(TimeUtil.ChangeFloatOverTime(0f, -150f, 0.4f, delegate(float x) 
		{
			starParents[5].rotation = Quaternion.Euler(0f, 0f, x);
		},1,true));
		StartCoroutine(TimeUtil.ChangeFloatOverTime(1000f, 0f, 0.4f, delegate(float x) 
		{
			starChilds[5].rotation = Quaternion.Euler(0f, 0f, x);
		},1,true));
		StartCoroutine(TimeUtil.ChangeFloatOverTime(0f, 1f, 0.2f, delegate(float x) 
		{
			starChilds[5].localScale = new Vector3(x, x, x);
		},1,true));
	}
}
