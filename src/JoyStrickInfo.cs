/*
 * Lets the player edit one on-screen joystick. Dragging moves it, two buttons scale it in 0.1
 * steps, and a slider sets the alpha of its background and stick images. On Start it finds its
 * child controls by name and picks a slot from its GameObject name. It registers itself there in
 * SettingInfo.jsi and SettingInfo.Singleton, then applies the saved layout from
 * GameInformation.jsInfos. OnReset applies SettingInfo's default JsInfo for the same slot.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;

public class JoyStrickInfo : MonoBehaviour, IDragHandler
{
    /// <summary>
    /// The RectTransform of this object itself; it is what gets moved and scaled.
    /// </summary>
    RectTransform jsBg;
    Image jsBgI;
    /// <summary>
    /// The child "Strick" image; it always receives the same alpha as the background image.
    /// </summary>
    Image sI;

    Slider alphaSlider;
    Button smaller;
    Button bigger;

    /// <summary>
    /// Scratch output of the screen-to-canvas conversion in OnDrag.
    /// </summary>
    Vector2 uguiPos;
    RectTransform canvas;

    void Start ()
    {
        canvas = GameObject.Find("Canvas").GetComponent<RectTransform>();
        alphaSlider = transform.Find("AlphaSlider").GetComponent<Slider>();
        // A maximum of 1 matches the 0–1 alpha range of Color.
        alphaSlider.maxValue = 1;

        smaller = transform.Find("Smaller").GetComponent<Button>();
        bigger = transform.Find("Bigger").GetComponent<Button>();
        smaller.onClick.AddListener(OnSmaller);
        bigger.onClick.AddListener(OnBigger);
        alphaSlider.onValueChanged.AddListener(OnAlpha);

        jsBg = transform.GetComponent<RectTransform>();
        jsBgI = transform.GetComponent<Image>();
        sI = transform.Find("Strick").GetComponent<Image>();

        // The name picks the slot: BulletStrick0 is 0, BulletStrick1 is 1, MoveStrick is 2. Any
        // other name skips registration and keeps the prefab's layout.
        if (transform.name == "BulletStrick0")
        {
            SettingInfo.jsi[0] = this;
            SettingInfo.Singleton.bs0 = jsBg;
            SettingInfo.Singleton.bs0I = jsBgI;
            jsBg.anchoredPosition = GameInformation.jsInfos[0].pos;
            jsBg.localScale = new Vector2(GameInformation.jsInfos[0].size,GameInformation.jsInfos[0].size);
            jsBgI.color = new Color(1, 1, 1, GameInformation.jsInfos[0].alpha);
            sI.color = new Color(1, 1, 1, GameInformation.jsInfos[0].alpha);

        }
        else if (transform.name == "BulletStrick1")
        {
            SettingInfo.jsi[1] = this;
            SettingInfo.Singleton.bs1 = jsBg;
            SettingInfo.Singleton.bs1I = jsBgI;
            jsBg.anchoredPosition = GameInformation.jsInfos[1].pos;
            jsBg.localScale = new Vector2(GameInformation.jsInfos[1].size, GameInformation.jsInfos[1].size);
            jsBgI.color = new Color(1, 1, 1, GameInformation.jsInfos[1].alpha);
            sI.color = new Color(1, 1, 1, GameInformation.jsInfos[1].alpha);
        }
        else if (transform.name == "MoveStrick")
        {
            SettingInfo.jsi[2] = this;
            SettingInfo.Singleton.ms = jsBg;
            SettingInfo.Singleton.msI = jsBgI;
            jsBg.anchoredPosition = GameInformation.jsInfos[2].pos;
            jsBg.localScale = new Vector2(GameInformation.jsInfos[2].size, GameInformation.jsInfos[2].size);
            jsBgI.color = new Color(1, 1, 1, GameInformation.jsInfos[2].alpha);
            sI.color = new Color(1, 1, 1, GameInformation.jsInfos[2].alpha);
        }

        // The listener is already attached, so setting the value calls OnAlpha, which reapplies
        // the same alpha.
        alphaSlider.value = jsBgI.color.a;

    }

    public void OnReset()
    {
        if (transform.name == "BulletStrick0")
        {
            jsBg.anchoredPosition = SettingInfo.defaultBs0.pos;
            jsBg.localScale = new Vector2(SettingInfo.defaultBs0.size, SettingInfo.defaultBs0.size);
            jsBgI.color = new Color(1, 1, 1, SettingInfo.defaultBs0.alpha);
            sI.color = new Color(1, 1, 1, SettingInfo.defaultBs0.alpha);
        }
        else if (transform.name == "BulletStrick1")
        {
            jsBg.anchoredPosition = SettingInfo.defaultBs1.pos;
            jsBg.localScale = new Vector2(SettingInfo.defaultBs1.size, SettingInfo.defaultBs1.size);
            jsBgI.color = new Color(1, 1, 1, SettingInfo.defaultBs1.alpha);
            sI.color = new Color(1, 1, 1, SettingInfo.defaultBs1.alpha);
        }
        else if (transform.name == "MoveStrick")
        {
            jsBg.anchoredPosition = SettingInfo.defaultMs.pos;
            jsBg.localScale = new Vector2(SettingInfo.defaultMs.size, SettingInfo.defaultMs.size);
            jsBgI.color = new Color(1, 1, 1, SettingInfo.defaultMs.alpha);
            sI.color = new Color(1, 1, 1, SettingInfo.defaultMs.alpha);
        }

        // Keeps the slider in step with the restored alpha.
        alphaSlider.value = jsBgI.color.a;
    }

    public void OnSmaller()
    {
        SoundsManage._SoundsManage.OnButton();
        // Only x is tested and both x and y change together. The limit is checked before each 0.1
        // step, so clicks stop near 0.7 (shrinking) and near 1.5 (growing).
        if (jsBg.localScale.x > 0.7f)
        {
            jsBg.localScale -= new Vector3(0.1f, 0.1f);
        }
    }

    public void OnBigger()
    {
        SoundsManage._SoundsManage.OnButton();
        if (jsBg.localScale.x < 1.5f)
        {
            jsBg.localScale += new Vector3(0.1f, 0.1f);
        }
    }

    public void OnAlpha(float _a)
    {
        // Color is a struct, so it is copied, changed and assigned back. The stick also takes the
        // background's RGB.
        Color tempC = jsBgI.color;
        tempC.a = _a;
        jsBgI.color = tempC;
        sI.color = tempC;
    }

    public void OnDrag(PointerEventData eventData)
    {
        //拿ugui坐标
        RectTransformUtility.ScreenPointToLocalPointInRectangle(canvas, Input.mousePosition, eventData.enterEventCamera, out uguiPos);
        // The pointer's screen point, converted into canvas-local coordinates, becomes the
        // joystick's anchored position, so the joystick follows the pointer.
        jsBg.anchoredPosition = uguiPos;
    }
}
