using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// What Unity's scene and prefab files would hold, built in code: the four scenes the game loads
/// and every prefab path the scripts load. Art and sound are blank placeholders.
/// Canvas positions are in a 1280x720 screen with the origin at its centre.
/// </summary>
public static partial class Scenes
{
    /// <summary>The position GM_MM takes as "hidden" (the shop panel's starting position).</summary>
    public static readonly Vector2 HiddenPanel = new Vector2(2000, 0);
    /// <summary>Jewel prices in gems, ids 0..3: double gold, more ammo drops, free shots, more reward weapons.</summary>
    public static readonly int[] JewelPrices = { 30, 40, 50, 60 };
    static readonly string[] JewelNames = { "双倍金钱", "更多弹药掉落", "免费射击", "更多奖励武器" };

    public static void Register()
    {
        StandIn.RegisterScene("MainMenu", BuildMainMenu);
        StandIn.RegisterScene("CharacterSelect", BuildCharacterSelect);
        StandIn.RegisterScene("Map", BuildMap);
        StandIn.RegisterScene("Level", BuildLevel);
        RegisterPrefabs();
        // Project settings: traps (layer 9) do not stop bullets (layer 11).
        Physics2D.IgnoreLayerCollision(9, 11);
    }

    #region "building blocks"
    static GameObject Node(string name, Transform parent, params Type[] components)
    {
        GameObject go = new GameObject(name, components);
        if (parent != null)
        {
            go.transform.SetParent(parent, false);
        }
        return go;
    }

    /// <summary>A UI object: its transform is a RectTransform at (x, y) in its parent.</summary>
    static GameObject UI(string name, Transform parent, float x, float y, params Type[] components)
    {
        List<Type> types = new List<Type> { typeof(RectTransform) };
        types.AddRange(components);
        GameObject go = Node(name, parent, types.ToArray());
        go.GetComponent<RectTransform>().anchoredPosition = new Vector2(x, y);
        return go;
    }

    static Text Label(string name, Transform parent, float x, float y, string text)
    {
        Text t = UI(name, parent, x, y, typeof(Text)).GetComponent<Text>();
        t.text = text;
        return t;
    }

    /// <summary>A button with an Image and, when label is given, a child Text named "Text".</summary>
    static Button Btn(string name, Transform parent, float x, float y, string label, UnityAction onClick = null)
    {
        Button b = UI(name, parent, x, y, typeof(Image), typeof(Button)).GetComponent<Button>();
        if (label != null)
        {
            Label("Text", b.transform, 0, 0, label);
        }
        if (onClick != null)
        {
            b.onClick.AddListener(onClick);
        }
        return b;
    }

    static Slider Bar(string name, Transform parent, float x, float y, float max, float value)
    {
        Slider s = UI(name, parent, x, y, typeof(Slider)).GetComponent<Slider>();
        Size(s.gameObject, 160, 20);
        s.maxValue = max;
        s.value = value;
        return s;
    }

    /// <summary>The scene's canvas: the root of its UI, the size of the screen.</summary>
    static Transform Canvas()
    {
        GameObject canvas = UI("Canvas", null, 0, 0);
        Size(canvas, 1280, 720);
        return canvas.transform;
    }

    static void Size(GameObject go, float w, float h)
    {
        go.GetComponent<RectTransform>().sizeDelta = new Vector2(w, h);
    }

    /// <summary>A world-space child at a local offset (the parent is at the origin while it is built).</summary>
    static GameObject Child(string name, Transform parent, float x, float y, params Type[] components)
    {
        GameObject go = Node(name, parent, components);
        go.transform.position = parent.position + new Vector3(x, y, 0);
        return go;
    }

    static AudioClip[] Clips(string prefix, int count)
    {
        AudioClip[] clips = new AudioClip[count];
        for (int i = 0; i < count; i++)
        {
            clips[i] = Resources.Load<AudioClip>(prefix + i);
        }
        return clips;
    }
    #endregion

    #region "MainMenu"
    static void BuildMainMenu()
    {
        GameObject sm = Node("SoundsManage", null, typeof(AudioSource), typeof(SoundsManage));
        // 0 button, 1 buy, 2 equip, 3 next panel, 4 countdown, 5 level, 6 skill
        sm.GetComponent<SoundsManage>().sounds = Clips("Sounds/Menu", 7);

        GM_MM gm = Node("GM_MM", null, typeof(GM_MM)).GetComponent<GM_MM>();
        Transform canvas = Canvas();

        Transform gold = UI("InformationOfGold", canvas, -500, 320, typeof(Image)).transform;
        Label("Num", gold, 0, 0, "金钱：0");
        Transform gem = UI("InformationOfJewelry", canvas, -300, 320, typeof(Image)).transform;
        Label("Num", gem, 0, 0, "宝石：0");

        // The knapsack panel is shown at (0, 0); the others start hidden.
        Transform knap = UI("PanelKnapsack", canvas, 0, 0, typeof(Image)).transform;
        Transform weapons = UI("Weapons", knap, 0, 220).transform;
        for (int i = 0; i < 3; i++)
        {
            GameObject slot = UI("Slot" + i, weapons, -150 + i * 150, 0, typeof(Image), typeof(EquipWea));
            slot.GetComponent<Image>().color = Color.clear;
        }
        UI("Contents", UI("ViewPort", knap, 0, -40).transform, 0, 0);

        Transform shop = UI("PanelShop", canvas, HiddenPanel.x, HiddenPanel.y, typeof(Image)).transform;
        UI("Contents", UI("ViewPort", shop, 0, -40).transform, 0, 0);

        GameObject jewelry = UI("PanelJewelry", canvas, HiddenPanel.x, HiddenPanel.y, typeof(Image));
        Transform gemCont = UI("Contents", UI("ViewPort", jewelry.transform, 0, -40).transform, 0, 0).transform;
        for (int i = 0; i < 4; i++)
        {
            GameObject j = UI("Jewelry" + i, gemCont, -480 + i * 160, 240, typeof(Image), typeof(ItemPreJewelry));
            ItemPreJewelry ipj = j.GetComponent<ItemPreJewelry>();
            ipj.id = i;
            ipj.price = JewelPrices[i];
            Label("Name", j.transform, 0, 30, JewelNames[i]);
            Btn("Buy", j.transform, 0, -20, JewelPrices[i].ToString());
        }

        // Upgrades of the current character, always in view.
        GameObject hpAdd = UI("HpAdd", canvas, 480, 120, typeof(Image), typeof(ItemHpAdd));
        Label("Description", hpAdd.transform, 0, 40, "血量升级");
        Btn("Buy", hpAdd.transform, 0, -40, "0");
        GameObject skill = UI("SkillLevel", canvas, 480, -120, typeof(Image), typeof(ItemSkillLevel));
        Label("Description", skill.transform, 0, 40, "技能升级");
        Btn("Buy", skill.transform, 0, -40, "0");

        Btn("Knapsack", canvas, -560, 200, "背包", gm.OnKnapsack);
        Btn("Shop", canvas, -560, 120, "商店", gm.OnShop);
        Btn("Jewelry", canvas, -560, 40, "宝石", gm.OnJewelry);
        Btn("Character", canvas, -560, -40, "角色", ButtonManage.OnCharacterSelect);
        Btn("Map", canvas, 560, -300, "地图", gm.OnMap);
        Btn("Advertisement", canvas, 400, 320, "广告", gm.OnAdvertisement);
        Btn("System", canvas, 560, 320, "系统", gm.OnSystem);

        // The system panel: stick layout, confirm, clear data, quit.
        GameObject system = UI("SystemPanel", canvas, 0, 0, typeof(Image), typeof(SettingInfo));
        Size(system, 1280, 720);
        Stick(system.transform, "BulletStrick0", SettingInfo.defaultBs0.pos);
        Stick(system.transform, "BulletStrick1", SettingInfo.defaultBs1.pos);
        Stick(system.transform, "MoveStrick", SettingInfo.defaultMs.pos);
        Btn("Confirm", system.transform, -200, 300, "确认", gm.OnSystemConfirm);
        Btn("ClearData", system.transform, 0, 300, "清除数据", gm.OnClearData);
        Btn("Quit", system.transform, 200, 300, "退出游戏", gm.OnQuit);
        Btn("Close", system.transform, 560, 320, "关闭", gm.OnSystemClose);
        system.SetActive(false);

        gm.systemPanel = system;
        gm.panelJewelry = jewelry.GetComponent<RectTransform>();
    }

    /// <summary>A stick of the layout editor: JoyStrickInfo with AlphaSlider, Smaller, Bigger, Strick and a reset button.</summary>
    static void Stick(Transform panel, string name, Vector2 pos)
    {
        GameObject go = UI(name, panel, pos.x, pos.y, typeof(Image), typeof(JoyStrickInfo));
        Size(go, 200, 200);
        JoyStrickInfo jsi = go.GetComponent<JoyStrickInfo>();
        Size(UI("Strick", go.transform, 0, 0, typeof(Image)), 80, 80);
        Bar("AlphaSlider", go.transform, 0, -120, 1, 0.5f);
        Btn("Smaller", go.transform, -60, 120, "-");
        Btn("Bigger", go.transform, 60, 120, "+");
        Btn("Reset", go.transform, 0, -150, "重置", jsi.OnReset);
    }
    #endregion

    #region "CharacterSelect"
    static void BuildCharacterSelect()
    {
        Node("GM_CS", null, typeof(GM_CS));
        Transform canvas = Canvas();
        Btn("Back", canvas, -560, 320, "返回");
        Size(UI("PlayerIcon", canvas, 0, 120, typeof(Image)), 200, 200);
        Label("Text", UI("Description", canvas, 0, -60, typeof(Image)).transform, 0, 0, "");
        Btn("ButtonNext", canvas, 300, 120, "下一个");
        Btn("ButtonLast", canvas, -300, 120, "上一个");
        Btn("Determine", canvas, 0, -250, "确认");
    }
    #endregion

    #region "Map"
    static void BuildMap()
    {
        Node("GM_Map", null, typeof(GM_Map));
        Transform canvas = Canvas();

        // One button per level id; GM_Map hides the locked ones and wires the rest.
        Transform levels = UI("Levels", canvas, 0, 0).transform;
        for (int i = 0; i <= GM_Map.maxNum; i++)
        {
            Button b = Btn(i.ToString(), levels, -500 + (i % 6) * 200, 230 - (i / 6) * 170, null);
            Label("Name", b.transform, 0, 20, string.Format("第{0}关", i + 1));
            Label("Pass", b.transform, -60, -25, "通关");
            Label("Time", b.transform, -20, -25, "限时");
            Label("Gun", b.transform, 20, -25, "手枪");
            Label("Gem", b.transform, 60, -25, "宝石");
        }

        // Challenge buttons start active; each hides itself unless its challenge is pending.
        Transform challenges = UI("Challenges", canvas, 0, -300).transform;
        for (int i = 0; i < 3; i++)
        {
            Button b = Btn(i.ToString(), challenges, -400 + i * 200, 0, "挑战" + (i + 1));
            b.gameObject.AddComponent<ChallengePoint>();
        }

        Btn("Endless", canvas, 400, -300, "无尽模式").gameObject.AddComponent<Endless>();
        Btn("Back", canvas, -560, 320, "返回");
    }
    #endregion
}
