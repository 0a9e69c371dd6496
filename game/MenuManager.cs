using UnityEngine;

/// <summary>
/// Switches between sibling menus: the given one is shown, the others hidden.
/// </summary>
public class MenuManager : MonoBehaviour
{
	public void SetActiveMenu(GameObject menu)
	{
		Transform menus = menu.transform.parent;
		for (int i = 0; i < menus.childCount; i++)
		{
			GameObject child = menus.GetChild(i).gameObject;
			child.SetActive(child == menu);
		}
	}
}
