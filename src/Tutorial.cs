/*
 * Runs step-by-step tutorial dialogs. OnMouseClick runs as a coroutine: it resets curStep, calls a
 * dialog method, then advances curStep and calls it again on each left mouse release before hiding
 * the panel. Step 0 of a dialog method builds the overlay panel and dialog under Canvas and keeps
 * them in static fields. Later steps only move the dialog or rewrite its text, so step 0 must run
 * first. The outer and inner Text always get the same string.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using System.Collections;
using System;

public class Tutorial : MonoBehaviour
{
    /// <summary>
    /// Both prefabs are reloaded from Resources on every dialog method call.
    /// </summary>
    static GameObject panelTutorial;
    static GameObject tutorialDialog;


    /// <summary>
    /// Shared across steps and across the dialog methods; step 0 of any of them replaces these
    /// references.
    /// </summary>
    static GameObject panelInstance;
    static GameObject dialogInstance;
    static Text outT;
    static Text inT;

    public GameObject TipPre;

    /// <summary>
    /// Set and advanced only by OnMouseClick; the dialog methods read it to choose what to show.
    /// </summary>
    public static int curStep = 0;

    public static void OnDialogMM0()
    {
        panelTutorial = Resources.Load<GameObject>("Tutorial/PanelTutorial");
        tutorialDialog = Resources.Load<GameObject>("Tutorial/Out");

        Transform parent = GameObject.Find("Canvas").transform;

        switch (curStep)
        {
            case 0:
                panelInstance = Instantiate(panelTutorial);
                panelInstance.transform.SetParent(parent, false);

                //提示对话框
                dialogInstance = Instantiate(tutorialDialog);
                dialogInstance.transform.SetParent(panelInstance.transform, false);
                RectTransform dialogRect = dialogInstance.GetComponent<RectTransform>();
                // Placed 40 units below the Equip button of GM_MM.ipkKnap[0], using that button's
                // anchored coordinates.
                dialogRect.anchoredPosition = GM_MM.ipkKnap[0].btnEquip.GetComponent<RectTransform>().anchoredPosition + new Vector2(0, -40);
                outT = dialogInstance.GetComponent<Text>();
                inT = dialogInstance.transform.Find("TutorialDialog/In").GetComponent<Text>();
                outT.text =
               string.Format("\n点击装备，可装备一把武器\n");
                inT.text =
               string.Format("\n点击装备，可装备一把武器\n");

                break;
            case 1:
                // Reuses the dialog built in step 0 and moves it next to the object found by the
                // path Canvas/PanelKnapsack/Weapons.
                dialogRect = dialogInstance.GetComponent<RectTransform>();
                dialogRect.anchoredPosition = GameObject.Find("Canvas/PanelKnapsack/Weapons").GetComponent<RectTransform>().anchoredPosition + new Vector2(50, -100);
                outT.text =
                   string.Format("点击方框，可以卸载该武器，\n进入地图必须携带一把武器，\n否则不能进入地图。");
                inT.text =
                   string.Format("点击方框，可以卸载该武器，\n进入地图必须携带一把武器，\n否则不能进入地图。");
                break;
            case 2:
                dialogRect = dialogInstance.GetComponent<RectTransform>();
                dialogRect.anchoredPosition = GM_MM.ipkKnap[0].btnEquip.GetComponent<RectTransform>().anchoredPosition + new Vector2(-120, 0);
                outT.text =
               string.Format("\n点击地图可进入关卡选择。\n");
                inT.text =
               string.Format("\n点击地图可进入关卡选择。\n");
                break;
        }
    }

    public static void OnHowToUseTwoWeapon()
    {
        panelTutorial = Resources.Load<GameObject>("Tutorial/PanelTutorial");
        tutorialDialog = Resources.Load<GameObject>("Tutorial/Out");

        Transform parent = GameObject.Find("Canvas").transform;
        switch (curStep)
        {
            case 0:
                // Pauses scaled time while the dialogs are read. OnMouseClick yields frames and
                // reads mouse input, so it keeps running at a time scale of 0; step 3 sets the
                // scale back to 1.
                Time.timeScale = 0;
                panelInstance = Instantiate(panelTutorial);
                panelInstance.transform.SetParent(parent, false);

                //提示对话框
                dialogInstance = Instantiate(tutorialDialog);
                dialogInstance.transform.SetParent(panelInstance.transform, false);
                RectTransform dialogRect = dialogInstance.GetComponent<RectTransform>();
                dialogRect.anchoredPosition = Vector2.zero;
                outT = dialogInstance.GetComponent<Text>();
                inT = dialogInstance.transform.Find("TutorialDialog/In").GetComponent<Text>();


                SetContent("同时使用两把武器可提高爆发伤害，可用来瞬间击杀敌人。\n后面还有些特定的机关需要同时控制两把武器才能打开。");
                break;
            case 1:
                SetContent("右下角摇杆控制屏幕右边的武器，中间摇杆控制屏幕左边的武器。\n当装备三把武器时，点击武器槽可更换武器，但是左右两边的武器不能相同。");
                break;
            case 2:
                SetContent("\n有些武器拥有子弹容量，当子弹为0时将不能使用该武器，需要到背包中购买子弹才可使用。\n");
                break;
            case 3:
                SetContent("\n本关的一种敌人拥有给其友方加血的能力，但其血量较少，试着控制两把武器瞬间将其击杀。\n");
                // Clears GameInformation.isHowToUseTwoWeapon only when this last step runs.
                GameInformation.isHowToUseTwoWeapon = false;
                Time.timeScale = 1;
                break;

            default:
                break;
        }

    }

    public static void OnDialogMap0()
    {
        panelTutorial = Resources.Load<GameObject>("Tutorial/PanelTutorial");
        tutorialDialog = Resources.Load<GameObject>("Tutorial/Out");

        Transform parent = GameObject.Find("Canvas").transform;
        switch (curStep)
        {
            case 0:
                panelInstance = Instantiate(panelTutorial);
                panelInstance.transform.SetParent(parent, false);

                //提示对话框
                dialogInstance = Instantiate(tutorialDialog);
                dialogInstance.transform.SetParent(panelInstance.transform, false);
                RectTransform dialogRect = dialogInstance.GetComponent<RectTransform>();
                // This dialog has a single step; any later step does nothing.
                dialogRect.anchoredPosition = new Vector2(-100, -100);

                outT = dialogInstance.GetComponent<Text>();
                inT = dialogInstance.transform.Find("TutorialDialog/In").GetComponent<Text>();
                outT.text =
               string.Format("点击图标，即可进入地图。\n只带手枪过关，或在规定时间过关，可达成相应成就。\n两个成就都达成，可获得宝石奖励。");
                inT.text =
               string.Format("点击图标，即可进入地图。\n只带手枪过关，或在规定时间过关，可达成相应成就。\n两个成就都达成，可获得宝石奖励。");





                break;
            default:
                break;
        }
    }

    public static void OnDialogL0()
    {

        panelTutorial = Resources.Load<GameObject>("Tutorial/PanelTutorial");
        tutorialDialog = Resources.Load<GameObject>("Tutorial/Out");

        Transform parent = GameObject.Find("Canvas").transform;
        switch (curStep)
        {
            case 0:
              
                panelInstance = Instantiate(panelTutorial);
                panelInstance.transform.SetParent(parent, false);

                //提示对话框
                dialogInstance = Instantiate(tutorialDialog);
                dialogInstance.transform.SetParent(panelInstance.transform, false);
                RectTransform dialogRect = dialogInstance.GetComponent<RectTransform>();
                dialogRect.anchoredPosition = Vector2.zero;
                outT = dialogInstance.GetComponent<Text>();
                inT = dialogInstance.transform.Find("TutorialDialog/In").GetComponent<Text>();


                outT.text = string.Format(
                    "\n左边的摇杆控制移动，右边的摇杆控制子弹发射\n将摇杆移动出背景圈范围，即可发射子弹\n");
                inT.text = string.Format(
                    "\n左边的摇杆控制移动，右边的摇杆控制子弹发射\n将摇杆移动出背景圈范围，即可发射子弹\n");

                //提示图像
                GameObject ad = Instantiate(Resources.Load<GameObject>("Tutorial/AttackDemo"));
                // The demo sits inside the panel at BulletStrick0's anchored position, so it is
                // hidden along with the panel.
                ad.transform.SetParent(panelInstance.transform, false);
                RectTransform adr = ad.GetComponent<RectTransform>();
                adr.anchoredPosition = GameObject.Find("Canvas/BulletStrick0").GetComponent<RectTransform>().anchoredPosition;
                break;
               
            case 1:
                SetContent(
                   "发射子弹后，持续按住。\n" +
                  "并在圈外移动摇杆，可控制子弹飞行方向。\n");
                // Finds the demo by its default "(Clone)" names, so step 0 must have created both
                // objects under Canvas exactly as above.
                Animator adac= GameObject.Find("Canvas/PanelTutorial(Clone)/AttackDemo(Clone)").GetComponent<Animator>();
                adac.Play("Step1");
                break;
            case 2:
                SetContent("不同类型的武器子弹的控制时间不同，当子弹的控制时间结束时，子弹将失去控制。\n此外，松开摇杆子弹也将失去控制。\n子弹失去控制时，飞行速度将会提高。");
                break;
            case 3:
                SetContent("\n如果不习惯当前摇杆的位置的话，你可以在主界面中的系统中更改摇杆的位置，大小，透明度。\n");
                break;
            case 4:
                // Writes the text directly, with the same result as SetContent, and clears
                // GameInformation.isTutorial.
                outT.text = string.Format("\n现在，试着发射子弹攻击拐角处的敌人\n");
                inT.text = string.Format("\n现在，试着发射子弹攻击拐角处的敌人\n");
                GameInformation.isTutorial = false;
                break;
            default:
                break;
        }

    }

    /// <summary>
    /// tempDialogNum is the last step index that gets called. With 2 the steps run as 0, then 1
    /// after a click, then 2 after a click. The loop then ends and the panel is hidden in that same
    /// frame, so the final step's text is never seen and only its side effects remain.
    /// </summary>
    public static IEnumerator OnMouseClick(Action tempA, int tempDialogNum)
    {
        curStep = 0;
        tempA();
        while (curStep < tempDialogNum)
        {
            // Waits a frame before checking, so a mouse release in the frame the coroutine starts
            // does not count.
            yield return 0;
            if (Input.GetMouseButtonUp(0))
            {
                curStep++;
                tempA();
            }
        }
        // Null when no dialog method has ever built a panel.
        if (panelInstance != null)
        {
            panelInstance.SetActive(false);
        }
    }

    private static void SetContent(string tempContent)
    {
        // string.Format with no arguments returns the text unchanged, but a '{' or '}' in the
        // content throws FormatException.
        outT.text =
               string.Format(tempContent);
        inT.text =
               string.Format(tempContent);
    }
}
