/*
 * On the first trigger entry, spawns the notice prefab and writes text into the Text on its first
 * child's first child, with each "NEW" turned into a line break. The component's object is then
 * destroyed, so the notice appears only once.
 */
using UnityEngine;
using UnityEngine.UI;

public class TriggerInfoNotice : MonoBehaviour
{
    public GameObject infoNotice;
    public string text;

    void OnTriggerEnter()
    {
        GameObject notice = Instantiate(infoNotice) as GameObject;
        Text noticeText = notice.transform.GetChild(0).GetChild(0).gameObject.GetComponent<Text>();
        noticeText.text = text.Replace("NEW", "\n");
        Destroy(this.gameObject);
    }
}
