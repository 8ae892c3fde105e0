/*
 * Registers a builder for each prefab path the scripts load: reward ammo, item cards, health bars,
 * tips, end panels, tutorial objects, tip pictures, and bullets with their explosions. Helpers
 * below give each kind its components, children, tags and layers. Bullet and explosion paths are
 * generated from WeaponTypes, three per entry, so a new entry there adds its paths with no further
 * code.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Every prefab path the scripts load with Resources.Load, as Unity's prefab files would hold them.
/// </summary>
public static partial class Scenes
{
    /// <summary>The weaponType values of Resources/Jsons/WeaponsJson.json: pistol, rocket, laser.</summary>
    public static readonly string[] WeaponTypes = { "手枪", "火箭炮", "激光枪" };

    static void RegisterPrefabs()
    {
        StandIn.RegisterPrefab("Prefabs/RewardBulletPre", RewardBulletPre);
        // The three cards share Card; the script type decides which buttons each card gets.
        StandIn.RegisterPrefab("Prefabs/KnapItemPre", () => Card("KnapItemPre", typeof(ItemPreKnap)));
        StandIn.RegisterPrefab("Prefabs/ShopItemPre", () => Card("ShopItemPre", typeof(ItemPreShop)));
        StandIn.RegisterPrefab("Prefabs/GemWeaponPre", () => Card("GemWeaponPre", typeof(ItemPreGemWeapon)));
        StandIn.RegisterPrefab("Prefabs/Skill5Pre", () => Node("Skill5Pre", null, typeof(SpriteRenderer), typeof(Animator), typeof(Skill5_Supporting)));
        StandIn.RegisterPrefab("Prefabs/BombBoom", () => Node("BombBoom", null, typeof(SpriteRenderer), typeof(Animator)));

        StandIn.RegisterPrefab("UI/HpPre", HpPre);
        StandIn.RegisterPrefab("UI/TipPre", TipPre);
        StandIn.RegisterPrefab("UI/WinPanelPre", () => EndPanel("WinPanelPre", "WinPanel", "胜利", true));
        StandIn.RegisterPrefab("UI/DefeatPanelPre", () => EndPanel("DefeatPanelPre", "DefeatPanel", "失败", false));
        // Pictures shown above the first-time tips.
        foreach (string picture in new[] { "TwoBreakDoor", "AI2", "AI7", "WoodPre", "Trap", "Bomb" })
        {
            // Each picture registers "UI/" plus its name, an Image object named the same.
            string name = picture;
            StandIn.RegisterPrefab("UI/" + name, () => UI(name, null, 0, 0, typeof(Image)));
        }

        StandIn.RegisterPrefab("Tutorial/PanelTutorial", () =>
        {
            GameObject go = UI("PanelTutorial", null, 0, 0, typeof(Image));
            Size(go, 1280, 720);
            return go;
        });
        StandIn.RegisterPrefab("Tutorial/Out", () =>
        {
            GameObject go = UI("Out", null, 0, 0, typeof(Text));
            // Out holds a TutorialDialog image whose child label In starts empty.
            Label("In", UI("TutorialDialog", go.transform, 0, 0, typeof(Image)).transform, 0, 0, "");
            return go;
        });
        StandIn.RegisterPrefab("Tutorial/AttackDemo", () => UI("AttackDemo", null, 0, 0, typeof(Image), typeof(Animator)));

        StandIn.RegisterPrefab("Bullets/BulletTrailerPre", () => Node("BulletTrailerPre", null, typeof(SpriteRenderer)));
        // Tagged PlayerBullet like the weapon bullets, but with NoWeaBullet instead of Bullet.
        StandIn.RegisterPrefab("Bullets/PlayerBulletPreNoWea", () => BulletPre("PlayerBulletPreNoWea", "PlayerBullet", typeof(NoWeaBullet)));
        foreach (string weaponType in WeaponTypes)
        {
            string type = weaponType;
            // The explosion of that weapon type.
            StandIn.RegisterPrefab("Bullets/" + type, () => Node(type, null, typeof(SpriteRenderer), typeof(Animator)));
            // Paths are built by concatenation, such as "Bullets/PlayerBulletPre" plus
            // WeaponTypes[1]; player and enemy bullets differ only in name, tag and script.
            StandIn.RegisterPrefab("Bullets/PlayerBulletPre" + type, () => BulletPre("PlayerBulletPre" + type, "PlayerBullet", typeof(Bullet)));
            StandIn.RegisterPrefab("Bullets/EnemyBulletPre" + type, () => BulletPre("EnemyBulletPre" + type, "EnemyBullet", typeof(EnemyBullet)));
        }
    }

    static GameObject RewardBulletPre()
    {
        GameObject go = Node("RewardBulletPre", null, typeof(SpriteRenderer), typeof(CircleCollider2D), typeof(RewardBullet));
        // Tagged Item with a 0.2 trigger circle, on the default layer 0 since none is set.
        go.tag = "Item";
        CircleCollider2D c = go.GetComponent<CircleCollider2D>();
        c.radius = 0.2f;
        c.isTrigger = true;
        return go;
    }

    /// <summary>A weapon card with the children ItemPre looks up, and the buttons of its kind.</summary>
    static GameObject Card(string name, Type script)
    {
        // A 300x340 card whose labels all start empty.
        GameObject go = UI(name, null, 0, 0, typeof(Image), script);
        Size(go, 300, 340);
        Transform t = go.transform;
        UI("Icon", t, -100, 110, typeof(Image));
        Label("Name", t, 40, 130, "");
        Label("Rate", t, 40, 105, "");
        Label("Damage", t, 40, 80, "");
        Label("Penetrate", t, 40, 55, "");
        Label("Capacity", t, 40, 30, "");
        Label("ControlTime", t, 40, 5, "");
        Label("Type", t, 40, -20, "");
        Label("Description", UI("DescriptionBG", t, 0, -70, typeof(Image)).transform, 0, 0, "");
        // The type comparison is exact: only ItemPreKnap gets BtnEquip and BtnBullet, and every
        // other script a single Buy button labelled 0.
        if (script == typeof(ItemPreKnap))
        {
            Btn("BtnEquip", t, -70, -140, "装备");
            Btn("BtnBullet", t, 70, -140, "子弹");
        }
        else
        {
            Btn("Buy", t, 0, -140, "0");
        }
        return go;
    }

    static GameObject HpPre()
    {
        // A 60x8 bar carrying HpDisplay.
        GameObject go = UI("HpPre", null, 0, 0, typeof(Slider), typeof(HpDisplay));
        Size(go, 60, 8);
        return go;
    }

    static GameObject TipPre()
    {
        GameObject go = UI("TipPre", null, 0, 0, typeof(Tip));
        Size(go, 500, 300);
        // Nested as Out, then Bg, holding the In label and the Sure button, under the 500x300
        // TipPre root.
        GameObject outT = UI("Out", go.transform, 0, 0, typeof(Text));
        Transform bg = UI("Bg", outT.transform, 0, 0, typeof(Image)).transform;
        Label("In", bg, 0, 30, "");
        Btn("Sure", bg, 0, -100, "确定");
        return go;
    }

    /// <summary>WinPanelPre / DefeatPanelPre: the panel with RewardGold (and for a win RewardGem, RewardWeapon) and Back.</summary>
    static GameObject EndPanel(string name, string panelName, string title, bool win)
    {
        // The root has only a RectTransform; the visible panel is its 600x400 child.
        GameObject go = UI(name, null, 0, 0);
        Transform panel = UI(panelName, go.transform, 0, 0, typeof(Image)).transform;
        Size(panel.gameObject, 600, 400);
        Label("Title", panel, 0, 140, title);
        Label("RewardGold", panel, 0, 60, "");
        if (win)
        {
            Label("RewardGem", panel, 0, 20, "");
            // RewardWeapon starts inactive and exists only on the win panel.
            UI("RewardWeapon", panel, 0, -40, typeof(Image)).SetActive(false);
        }
        // Both panels' Back buttons call ButtonManage.OnMainMenu.
        Btn("Back", panel, 0, -140, "返回", ButtonManage.OnMainMenu);
        return go;
    }

    static GameObject BulletPre(string name, string tag, Type script)
    {
        GameObject go = Node(name, null, typeof(SpriteRenderer), typeof(CircleCollider2D), script);
        go.tag = tag;
        // Layer 11, the bullet layer that Register sets to ignore traps; the circle is a 0.1
        // trigger.
        go.layer = 11;
        CircleCollider2D c = go.GetComponent<CircleCollider2D>();
        c.radius = 0.1f;
        c.isTrigger = true;
        // The trailer anchor sits 0.1 below the centre.
        Child("BulletTrailerPos", go.transform, 0, -0.1f);
        return go;
    }
}
