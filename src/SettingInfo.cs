/*
 * Holds shared joystick layout state. A singleton instance holds the three joysticks' transforms
 * and images, filled in by JoyStrickInfo. Static default and current JsInfo values and a static
 * array of the three JoyStrickInfo components sit alongside it. JsInfo is the position, size and
 * alpha record that PlayerPrefsX can persist as text.
 */
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

public class SettingInfo : MonoBehaviour
{
    public static SettingInfo Singleton;

    public RectTransform bs0;
    public Image bs0I;
    public RectTransform bs1;
    public Image bs1I;
    public RectTransform ms;
    public Image msI;

    //默认
    public static JsInfo defaultBs0 = new JsInfo(new Vector2(270, -110), 1f, .5f);
    public static JsInfo defaultBs1 = new JsInfo(new Vector2(15, -110), 1f, .5f);
    public static JsInfo defaultMs = new JsInfo(new Vector2(-240, -110), 1f, .5f);
    //当前
    public static JsInfo currentBs0 = defaultBs0;
    public static JsInfo currentBs1 = defaultBs1;
    public static JsInfo currentMs = defaultMs;

    /// <summary>
    /// Slots 0, 1 and 2 hold BulletStrick0, BulletStrick1 and MoveStrick, as assigned in
    /// JoyStrickInfo.Start.
    /// </summary>
    public static JoyStrickInfo[] jsi = new JoyStrickInfo[3];
    void Awake()
    {
        // The most recent Awake sets the shared reference.
        Singleton = this;
        

    }
}

public class JsInfo : IAssigedWithString
{
    public Vector2 pos;
    public float size;
    public float alpha;

    /// <summary>
    /// Needed by the new() constraint of PlayerPrefsX.GetArray.
    /// </summary>
    public JsInfo()
    {

    }

    public JsInfo(Vector2 _pos, float _size, float _alpha)
    {
        this.pos = _pos;
        this.size = _size;
        this.alpha = _alpha;
    }

    /// <summary>
    /// Parses the "x,y,size,alpha" format written by ToString; fewer than four parts throws. Both
    /// use the invariant culture, so a decimal comma never adds parts.
    /// </summary>
    object IAssigedWithString.AssigedWithString(string tempString)
    {
        string[] tempStrings = tempString.Split(',');
        return new JsInfo(
                        new Vector2(float.Parse(tempStrings[0], CultureInfo.InvariantCulture), float.Parse(tempStrings[1], CultureInfo.InvariantCulture)),
                        float.Parse(tempStrings[2], CultureInfo.InvariantCulture),
                        float.Parse(tempStrings[3], CultureInfo.InvariantCulture));
    }

    public override string ToString()
    {
        // For example pos (270,-110), size 1 and alpha 0.5 give "270,-110,1,0.5".
        return string.Format(CultureInfo.InvariantCulture, "{0},{1},{2},{3}",pos.x,pos.y,size,alpha);
    }
}
