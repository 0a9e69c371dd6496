/*
 * Lets other code replace the text of the Text component on this object through SetTo.
 */
using UnityEngine;
using UnityEngine.UI;

public class SetText : MonoBehaviour {
	Text text;

	void Awake() {
		text = GetComponent<Text>();
	}

	public void SetTo(string content) {
		text.text = content;
	}
}
