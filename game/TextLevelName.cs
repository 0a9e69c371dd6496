/*
 * Sets the attached Text to the current level's name at start.
 */
using UnityEngine;
using UnityEngine.UI;

public class TextLevelName : MonoBehaviour
{
	Text text;

	void Awake()
	{
		text = GetComponent <Text>();
	}

	void Start()
	{
		text.text = GameController.inst.levelName;
	}
}
