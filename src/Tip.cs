/*
 * Shows a message box. ShowTip instantiates the "UI/TipPre" prefab and ChangeContent puts it under
 * Canvas. It writes the same text to the outer and inner labels and makes the Sure button destroy
 * the box.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class Tip : MonoBehaviour
{
    public Text outT;
    public Text inT;
    public Button sure;

    public void OnSure()
    {
        Destroy(gameObject);
    }

    public void ChangeContent(string tempString)
    {
        // False keeps the prefab's local layout instead of its world position.
        transform.SetParent(GameObject.Find("Canvas").transform, false);
        outT = transform.Find("Out").GetComponent<Text>();
        inT = transform.Find("Out/Bg/In").GetComponent<Text>();
        sure = transform.Find("Out/Bg/Sure").GetComponent<Button>();
        sure.onClick.AddListener(OnSure);
        outT.text = tempString;
        inT.text = tempString;
    }

    public static GameObject ShowTip(string tempContent)
    {
        GameObject tempGo = Instantiate(Resources.Load<GameObject>("UI/TipPre"));
        Tip tempTip = tempGo.GetComponent<Tip>();
        tempTip.ChangeContent(tempContent);
        return tempGo;
    }
}
