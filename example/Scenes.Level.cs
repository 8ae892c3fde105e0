/*
 * Builds the Level scene in code: a main camera and a minimap camera, the GM_L object, the canvas
 * with minimap, timer, weapon slots, sticks, skill button and a hidden settings panel, a loading
 * screen, and the CreateMapManage and CreateMap objects, whose prefab tables are filled with
 * StandIn.Asset factories. GM_L is created before the buttons that register its handlers and is
 * handed its sounds, minimap camera, mask and panel at the end. Block, Trap, PairedDoor, PlayerPre
 * and EnemyPre shape each table entry's tag, layer, collider and script fields; EnemyPre starts
 * from the shared enemy constants and then overrides them per kind.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The Level scene and the prefab tables of CreateMapManage. Layers: 8 walls, breakables and the
/// player; 9 traps; 10 enemies; 11 bullets.
/// </summary>
public static partial class Scenes
{
    /// <summary>Player hp comes from GameInformation.hps (100 in a new game); enemy values are these.</summary>
    public const float EnemyHp = 30, EnemyDamage = 5, EnemySpeed = 0.5f, BossHp = 300;

    static void BuildLevel()
    {
        // Tagged MainCamera so that Camera.main finds it; at z -50 it sits in front of the scene
        // at z 0, and orthographic size 3.6 shows 7.2 units of height.
        GameObject cam = Node("Main Camera", null, typeof(Camera), typeof(CameraFollowing));
        cam.tag = "MainCamera";
        cam.transform.position = new Vector3(0, 0, -50);
        cam.GetComponent<Camera>().orthographicSize = 3.6f;

        GameObject miniCam = Node("MiniMapCamera", null, typeof(Camera));
        miniCam.transform.position = new Vector3(0, 0, -50);
        miniCam.GetComponent<Camera>().orthographicSize = 5;

        // Created before the canvas because the Menu, Resume and Restart buttons below register
        // its handlers.
        GM_L gml = Node("GM_L", null, typeof(AudioSource), typeof(GM_L)).GetComponent<GM_L>();

        Transform canvas = Canvas();
        // The minimap image near the top-right corner; its RectTransform becomes GM_L's
        // miniMapMask at the end.
        GameObject miniMap = UI("MiniMap", canvas, 540, 250, typeof(Image));
        Size(miniMap, 150, 150);
        Label("TimeCount", canvas, 0, 320, "");
        // Two weapon slots, 140 apart along the top left.
        WeaponUI(canvas, "Weapon0", -560, 260);
        WeaponUI(canvas, "Weapon1", -420, 260);
        // The sticks are direct children of the canvas, at the default layout.
        StickUI(canvas, "BulletStrick0", SettingInfo.defaultBs0.pos, typeof(BulletStrick), typeof(AudioSource));
        StickUI(canvas, "BulletStrick1", SettingInfo.defaultBs1.pos, typeof(BulletStrick), typeof(AudioSource));
        StickUI(canvas, "MoveStrick", SettingInfo.defaultMs.pos, typeof(MoveStrick));
        // Active in the scene: Skill.Start finds its Slider with GetComponentInChildren, which skips
        // inactive objects, before it shows the button.
        Button skill = Btn("Skill", canvas, 540, -60, "技能");
        // A child 50 below the skill button, starting empty at 0 of 1.
        Bar("Slider", skill.transform, 0, -50, 1, 0);
        Btn("Menu", canvas, 580, 320, "菜单", gml.OnMenu);
        GameObject setting = UI("SettingPanel", canvas, 0, 0, typeof(Image));
        Size(setting, 1280, 720);
        Btn("Resume", setting.transform, 0, 80, "继续", gml.OnResume);
        Btn("Restart", setting.transform, 0, 0, "重新开始", gml.OnReStart);
        Btn("MainMenu", setting.transform, 0, -80, "主菜单", ButtonManage.OnMainMenu);
        // Deactivated only after its buttons exist; they stay active themselves and appear once
        // the panel is activated.
        setting.SetActive(false);

        // The loading screen, hidden by CreateMap once the bar is full.
        GameObject loading = UI("LoadingBg", null, 0, 0, typeof(Image));
        Size(loading, 1280, 720);
        Label("Text", loading.transform, 0, 40, "加载中");
        Bar("ProgressBar", loading.transform, 0, 0, 1, 0);

        Node("MapParent", null).transform.position = Vector3.zero;

        CreateMapManage cmm = Node("CreateMapManage", null, typeof(CreateMapManage)).GetComponent<CreateMapManage>();
        // The order fixes each prefab's index in blockPres: 0 floor, 1 wall, 2 wooden wall, 3
        // wooden door, 4 trap, 5 bomb barrel; the breakables get hp 30, 10 and 10.
        cmm.blockPres = new GameObject[]
        {
            StandIn.Asset(() => Node("Floor", null, typeof(SpriteRenderer))),
            StandIn.Asset(() => Block("Wall", "Obstacle", null, 0)),
            StandIn.Asset(() => Block("WoodWall", "CanBreak", typeof(CanBreak), 30)),
            StandIn.Asset(() => Block("WoodDoor", "CanBreak", typeof(CanBreak), 10)),
            StandIn.Asset(Trap),
            StandIn.Asset(() => Block("BombBarrel", "CanBreak", typeof(Bomb), 10)),
        };
        // Each factory copies the loop index into id because a lambda in a for loop captures the
        // one shared i, which is 5 once the loop ends; a factory run after the loop would then
        // call PlayerPre(5) and fail on the five-entry skill table.
        cmm.playerPres = new GameObject[5];
        for (int i = 0; i < 5; i++)
        {
            int id = i;
            cmm.playerPres[i] = StandIn.Asset(() => PlayerPre(id));
        }
        cmm.enemyPres = new GameObject[8];
        for (int i = 0; i < 8; i++)
        {
            int id = i;
            // The same capture copy; enemy i is named "AI" plus i, uses AI kind i and is not a
            // boss.
            cmm.enemyPres[i] = StandIn.Asset(() => EnemyPre("AI" + id, id, false));
        }
        // Boss0 is built as kind 3 and Boss1 as kind 0, both with hp 300 and damage 8, plus the
        // boss branches of EnemyPre.
        cmm.bosses = new GameObject[]
        {
            StandIn.Asset(() => EnemyPre("Boss0", 3, true)),
            StandIn.Asset(() => EnemyPre("Boss1", 0, true)),
        };
        cmm.items = new GameObject[]
        {
            StandIn.Asset(() => Node("Incubator", null, typeof(SpriteRenderer), typeof(Incubator))),
            StandIn.Asset(PairedDoor),
        };
        cmm.airWall = StandIn.Asset(() => Block("AirWall", "Obstacle", null, 0, 1f));

        CreateMap cm = Node("CreateMap", null, typeof(CreateMap)).GetComponent<CreateMap>();
        // Minimap markers for enemies and the player, kept on CreateMap.
        cm.mapTagEnemy = StandIn.Asset(() => Node("MapTagEnemy", null, typeof(SpriteRenderer)));
        cm.mapTagPlayer = StandIn.Asset(() => Node("MapTagPlayer", null, typeof(SpriteRenderer)));

        Node("MakeAllEneDie", null, typeof(MakeAllEneDie));

        // 0 breakable hit, 1 obstacle hit, 2 rocket, 3 enemy hit, ..., 8 map built
        gml.sounds = Clips("Sounds/Level", 10);
        gml.soundsPlayer = StandIn.Asset(() => Node("SoundsPlayer", null, typeof(AudioSource), typeof(SoundsPlayer)));
        gml.au = gml.GetComponent<AudioSource>();
        gml.miniMapCamera = miniCam.GetComponent<Camera>();
        gml.miniMapMask = miniMap.GetComponent<RectTransform>();
        gml.settingPanel = setting;
        // Unity serializes an empty array; GM_L takes an empty one as the first load.
        gml.restartBulletNum = new int[0];
    }

    /// <summary>A weapon slot button: SliderCD, Current, CurBulletNum and the spare slots "1" and "2".</summary>
    static void WeaponUI(Transform canvas, string name, float x, float y)
    {
        // A 100x100 slot carrying WeaponSelecting, with its cooldown bar 55 below centre and its
        // ammo label at the lower right.
        GameObject go = UI(name, canvas, x, y, typeof(Image), typeof(WeaponSelecting));
        Size(go, 100, 100);
        Bar("SliderCD", go.transform, 0, -55, 1, 0);
        UI("Current", go.transform, 0, 0, typeof(Image));
        Label("CurBulletNum", go.transform, 30, -30, "");
        for (int i = 1; i <= 2; i++)
        {
            // Slot i sits 40 + 80i below the button, so "1" is at -120 and "2" at -200; each is
            // named by its digit and starts inactive.
            GameObject slot = UI(i.ToString(), go.transform, 0, -40 - i * 80, typeof(Image), typeof(WeaponSolt));
            UI("Image", slot.transform, 0, 0, typeof(Image));
            slot.SetActive(false);
        }
    }

    static void StickUI(Transform canvas, string name, Vector2 pos, params Type[] components)
    {
        // Image comes first, then the given components in order: BulletStrick0 gets Image,
        // BulletStrick and AudioSource, and MoveStrick gets Image and MoveStrick.
        Type[] types = new Type[components.Length + 1];
        types[0] = typeof(Image);
        components.CopyTo(types, 1);
        GameObject go = UI(name, canvas, pos.x, pos.y, types);
        Size(go, 200, 200);
        // The 80x80 knob named Strick, centred in the 200x200 base.
        Size(UI("Strick", go.transform, 0, 0, typeof(Image)), 80, 80);
        BulletStrick bs = go.GetComponent<BulletStrick>();
        // Only the two shooting sticks carry BulletStrick, so MoveStrick gets no sounds.
        if (bs != null)
        {
            // 0 pistol, 1 rocket, 2 laser
            bs.sounds = Clips("Sounds/Shot", 3);
        }
    }

    #region "CreateMapManage tables"
    /// <summary>A solid block on layer 8 with a box of one cell (size 1 for the air wall, which CreateMap scales).</summary>
    static GameObject Block(string name, string tag, Type script, float hp, float size = CreateMapManage.blockDiameter)
    {
        GameObject go = Node(name, null, typeof(SpriteRenderer), typeof(BoxCollider2D));
        go.tag = tag;
        go.layer = 8;
        // A square box of the given side, by default one cell of CreateMapManage.blockDiameter.
        go.GetComponent<BoxCollider2D>().size = new Vector2(size, size);
        if (script != null)
        {
            // The cast needs script to be CanBreak or derived from it, as Bomb and TwoBreakDoor
            // are passed here; with a null script the hp argument goes unused.
            CanBreak cb = (CanBreak)go.AddComponent(script);
            cb.hp = hp;
        }
        return go;
    }

    static GameObject Trap()
    {
        // Layer 9 is the trap layer that Register sets to ignore bullets; the box is a 0.6
        // trigger.
        GameObject go = Node("Trap", null, typeof(SpriteRenderer), typeof(Animator), typeof(BoxCollider2D), typeof(Spikeweed));
        go.layer = 9;
        BoxCollider2D box = go.GetComponent<BoxCollider2D>();
        box.size = new Vector2(0.6f, 0.6f);
        box.isTrigger = true;
        return go;
    }

    static GameObject PairedDoor()
    {
        GameObject go = Block("TwoBreakDoor", "CanBreak", typeof(TwoBreakDoor), 10);
        // A TextMesh child at the door's own position.
        Child("Num", go.transform, 0, 0, typeof(TextMesh));
        return go;
    }

    /// <summary>Character i: Player0_Ani for 0, Player_Ani for the others, and Skill(i+1).</summary>
    static GameObject PlayerPre(int id)
    {
        Type ani = id == 0 ? typeof(Player0_Ani) : typeof(Player_Ani);
        // id picks Skill1 to Skill5, so it must be 0 to 4; Player2, for instance, gets Player_Ani
        // and Skill3.
        Type skill = new Type[] { typeof(Skill1), typeof(Skill2), typeof(Skill3), typeof(Skill4), typeof(Skill5) }[id];
        GameObject go = Node("Player" + id, null, typeof(SpriteRenderer), typeof(Animator), typeof(CircleCollider2D), ani);
        go.AddComponent(skill);
        go.tag = "Player";
        go.layer = 8;
        go.GetComponent<CircleCollider2D>().radius = 0.2f;
        // The bullet spawn point, 0.3 above the player's centre.
        Child("BulletCreatePos", go.transform, 0, 0.3f);
        return go;
    }

    /// <summary>Enemy of kind AI(kind); every kind shoots the pistol (weapon 0) unless noted.</summary>
    static GameObject EnemyPre(string name, int kind, bool boss)
    {
        // kind must be 0 to 7, or the indexing throws.
        Type ai = new Type[] { typeof(AI0), typeof(AI1), typeof(AI2), typeof(AI3), typeof(AI4), typeof(AI5), typeof(AI6), typeof(AI7) }[kind];
        GameObject go = Node(name, null, typeof(SpriteRenderer), typeof(Animator), typeof(AudioSource), typeof(CircleCollider2D));
        go.tag = "Enemy";
        go.layer = 10;
        go.GetComponent<CircleCollider2D>().radius = 0.25f;
        EnemyBase eb = (EnemyBase)go.AddComponent(ai);
        // Shared values first; the switch below overrides some of them per kind, and the later
        // assignment wins.
        eb.speed = EnemySpeed;
        eb.hp = boss ? BossHp : EnemyHp;
        // Bosses deal 8, other enemies EnemyDamage, which is 5.
        eb.damage = boss ? 8 : EnemyDamage;
        eb.weaponId = 0;
        eb.reduceRate = 1;
        eb.rayRadius = 0.2f;
        eb.ani = go.GetComponent<Animator>();
        Child("BulletTran", go.transform, 0, 0.3f);
        switch (kind)
        {
            case 0:
                AI0 a0 = (AI0)eb;
                // Boss1 uses 4 and 3, the plain AI0 enemy 3 and 2.
                a0.alertDistance = boss ? 4 : 3;
                a0.lookDistance = boss ? 3 : 2;
                break;
            case 1:
                AI1 a1 = (AI1)eb;
                a1.alertDistance = 6;
                a1.addControlTime = 3;
                // Replaces the shared reduceRate of 1.
                a1.reduceRate = 2;
                break;
            case 2:
                AI2 a2 = (AI2)eb;
                // 40 hp instead of EnemyHp, 30.
                a2.hp = 40;
                a2.lookDistance = 4;
                a2.guardDistance = 1;
                a2.DizzyTime = 5;
                // The shield is a trigger child 0.35 above the enemy, tagged Guard and on layer 0
                // instead of the enemy layer 10.
                GameObject shield = Child("Shield", go.transform, 0, 0.35f, typeof(SpriteRenderer), typeof(CircleCollider2D), typeof(Shield));
                shield.tag = "Guard";
                shield.layer = 0;
                CircleCollider2D sc = shield.GetComponent<CircleCollider2D>();
                sc.radius = 0.2f;
                sc.isTrigger = true;
                break;
            case 3:
                AI3 a3 = (AI3)eb;
                a3.rateTime = 0.2f;
                a3.intervalTime = boss ? 1.5f : 2;
                a3.alertDistance = 4;
                // Boss0 ends with interval 1.5, five bullets, hp 300, damage 8 and weapon 1; the
                // plain AI3 enemy with interval 2, three bullets, hp 30 and damage 3.
                a3.bulletNum = boss ? 5 : 3;
                if (!boss)
                {
                    a3.damage = 3;
                }
                else
                {
                    // The boss fires rockets.
                    a3.weaponId = 1;
                }
                break;
            case 4:
                AI4 a4 = (AI4)eb;
                // 20 hp instead of 30.
                a4.hp = 20;
                a4.cure = -5;
                a4.frequency = 1;
                a4.cureAlertRidus = 3;
                a4.cureCanRidus = 1;
                a4.escapeDis = 2;
                a4.maxEscape = 2;
                break;
            case 5:
                AI5 a5 = (AI5)eb;
                a5.attackDis = 2;
                a5.breakTime = 3;
                // Replaces EnemyDamage, 5.
                a5.damage = 10;
                break;
            case 6:
                // AI6 sets its own explosion damage in Initialize.
                eb.hp = 20;
                break;
            case 7:
                AI7 a7 = (AI7)eb;
                // Slower than EnemySpeed, 0.5.
                a7.speed = 0.3f;
                a7.summomInterval = 5;
                a7.maxSummom = 2;
                a7.summonType = new int[] { -1 };
                a7.totalSum = 4;
                a7.flashCd = 3;
                a7.flashDis = 2;
                break;
        }
        return go;
    }
    #endregion
}
