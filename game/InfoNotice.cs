using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Popup with a text, an optional image and the buttons a caller activates (the prefab holds them
/// hidden). Game time stands still while it is open; a pressed button closes it and gives back the
/// time scale it found before the caller's listener runs. The Store button leaves it open under
/// the store.
/// </summary>
public class InfoNotice : MonoBehaviour
{
	public Button buttonOK;
	public Button buttonCancel;
	public Button buttonBuy;
	public Button buttonTrade;
	public Button buttonStore;
	public Button buttonYes;
	public Button buttonNo;
	public Button buttonRestart;
	public Button buttonExit;
	public Button buttonContinue;
	public Button buttonMainMenu;
	public Image image;

	[HideInInspector] public DialogType dialogType;

	private Text text;
	private float previousTimeScale;

	void Awake()
	{
		// The text sits at child(0).child(0), where TriggerInfoNotice also looks for it.
		text = transform.GetChild(0).GetChild(0).gameObject.GetComponent<Text>();
		previousTimeScale = Time.timeScale;
		Time.timeScale = 0f;

		Button[] buttons = { buttonOK, buttonCancel, buttonBuy, buttonTrade, buttonStore, buttonYes, buttonNo, buttonRestart, buttonExit, buttonContinue, buttonMainMenu };
		foreach (Button button in buttons)
		{
			if (button != buttonStore)
			{
				button.onClick.AddListener(() => Close());
			}
		}
	}

	public void SetText(string newText)
	{
		text.text = newText;
	}

	public void SetDialogType(DialogType type)
	{
		dialogType = type;
	}

	public void ActivateImage(Sprite sprite)
	{
		image.sprite = sprite;
		image.gameObject.SetActive(true);
	}

	public Button ActivateOK() { return Show(buttonOK); }
	public Button ActivateCancel() { return Show(buttonCancel); }
	public Button ActivateBuy() { return Show(buttonBuy); }
	public Button ActivateTrade() { return Show(buttonTrade); }
	public Button ActivateStore() { return Show(buttonStore); }
	public Button ActivateYes() { return Show(buttonYes); }
	public Button ActivateNo() { return Show(buttonNo); }
	public Button ActivateRestart() { return Show(buttonRestart); }
	public Button ActivateExit() { return Show(buttonExit); }
	public Button ActivateContinue() { return Show(buttonContinue); }
	public Button ActivateMainMenu() { return Show(buttonMainMenu); }

	private Button Show(Button button)
	{
		button.gameObject.SetActive(true);
		return button;
	}

	private void Close()
	{
		Time.timeScale = previousTimeScale;
		Destroy(gameObject);
	}
}
