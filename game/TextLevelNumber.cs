/*
 * Shows "Level " plus the loaded scene index minus one.
 */
using UnityEngine;
using UnityEngine.UI;

public class TextLevelNumber : MonoBehaviour
{
	Text text;

	void Awake()
	{
		text = GetComponent <Text>();
	}

	void Start()
	{
		text.text = "Level "+(Application.loadedLevel-1);
	}
}
