/*
 * Writes a trophy's goal text from GameController's time limit for the chosen trophy type; gold
 * adds the topple and time-bonus conditions.
 */
using UnityEngine;
using UnityEngine.UI;

public class TextTrophy : MonoBehaviour
{
	public TrophyType trophyType;
	Text text;

	void Awake()
	{
		text = GetComponent <Text>();
	}

	void Start()
	{
		text.text = "Reach the portal within <b>";

		float timeLimit = 0f;
		switch (trophyType)
		{
			case TrophyType.Bronze:
				// Bronze has no separate limit, so the level's full time left is shown.
				timeLimit = GameController.inst.timeLeft;
				break;
			case TrophyType.Silver:
				timeLimit = GameController.inst.silverTime;
				break;
			case TrophyType.Gold:
				timeLimit = GameController.inst.goldTime;
				break;
		}

		// The limit is truncated to whole seconds before formatting.
		text.text += TimeUtil.SecondsToMinutesAndSeconds((int)timeLimit, true);
		text.text += "</b>";

		if (trophyType == TrophyType.Gold)
		{
			// A toppleAllBut of 0 means every domino must fall, which matches the standing-stone
			// check in LevelWin.
			if (GameController.inst.toppleAllBut == 0)
			{
				text.text += "\nTopple all dominos\nDo not use a 30s time bonus";
			}
			else
			{
				text.text += "\nLeave max "+GameController.inst.toppleAllBut+" dominos standing";
				text.text += "\nDo not use a 30s time bonus";
			}
		}
	}
}
