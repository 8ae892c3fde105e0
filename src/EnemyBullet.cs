/*
 * Drives an enemy bullet from launch to impact. Initialize must be called first: it stores the
 * weapon, direction, player and shooter, takes damage from the shooter, loads the prefabs and
 * enables the trail, which Update then drops every 0.5 s. Movement comes from one of two
 * coroutines. OnControl steers along a path of nodes until its time runs out or the player is
 * ahead, then hands over to OutControl, which flies straight along lastUnitV. A trigger either
 * rebounds the bullet into a player Bullet or damages, explodes and destroys it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 敌人子弹控制脚本
/// </summary>
public class EnemyBullet : MonoBehaviour
{
    /// <summary>
    /// 子弹拖尾的位置
    /// </summary>
    private Transform trail;

    /// <summary>
    /// 子弹拖尾的预制体
    /// </summary>
    private GameObject trailPre;

    /// <summary>
    /// 是否能创建拖尾
    /// </summary>
    private bool canCreatTrail;

    /// <summary>
    /// 爆炸预制体
    /// </summary>
    public GameObject boomPre;

    /// <summary>
    /// 玩家对象
    /// </summary>
    private Transform player;

    /// <summary>
    /// 武器属性
    /// </summary>
    public Weapon wea;

    /// <summary>
    /// 最后的单位向量
    /// </summary>
    public Vector3 lastUnitV;

    /// <summary>
    /// 模型要旋转的角度
    /// </summary>
    private float modelAngle;

    /// <summary>
    /// 发出当前子弹的对象的属性
    /// </summary>
    public EnemyBase curEnemy;

    /// <summary>
    /// 伤害
    /// </summary>
    private float damage;

    /// <summary>
    /// 移动速度
    /// </summary>
    private float speed = 1;

    /// <summary>
    /// 射出后的控制速度
    /// </summary>
    float cantControlSpeed = 3;

    /// <summary>
    /// 子弹爆炸的声音id
    /// </summary>
    private int soundId;

    /// <summary>
    /// 火箭的爆炸半径
    /// </summary>
    private float rpgHitDistance = 1f;

    /// <summary>
    /// 子弹初始化，将爆炸子弹的数据输入
    /// </summary>
    /// <param name="tempWea">武器数据</param>
    /// <param name="tempV">方向向量</param>
    /// <param name="tempPlayer">玩家对象</param>
    /// <param name="tempEB">爆炸子弹的发起者</param>
    ///  <param name="tempSoundId">子弹爆炸声音</param>
    public void Initialize(Weapon tempWea, Vector2 tempV, Transform tempPlayer, EnemyBase tempEB, int tempSoundId = 0)
    {
        // Until this runs, canCreatTrail stays false, so Update spawns nothing and never reads the
        // unset trail.
        canCreatTrail = true;
        curEnemy = tempEB;
        // Damage comes from the shooter, not the weapon, so tempEB must not be null.
        damage = curEnemy.damage;
        wea = tempWea;
        lastUnitV = tempV;
        player = tempPlayer;
        trail = transform.Find("BulletTrailerPos").GetComponent<Transform>();
        trailPre = Resources.Load<GameObject>("Bullets/BulletTrailerPre");
        boomPre = Resources.Load<GameObject>("Bullets/" + wea.weaponType);
        soundId = tempSoundId;
    }

    /// <summary>
    /// 创造子弹拖尾
    /// </summary>
    void Update()
    {
        if (canCreatTrail)
        {
            canCreatTrail = false;
            // The callback re-enables spawning after 0.5 s, so one puff drops every half second.
            StartCoroutine(Universal.ToCountDown(0.5f, () =>
            {
                canCreatTrail = true;
            }));
            Instantiate(trailPre, trail.position, Quaternion.identity);
        }
    }

    /// <summary>
    /// 失去控制后的飞行状态，按照一个方向执行
    /// </summary>
    /// <returns></returns>
    public IEnumerator OutControl()
    {
        while (true)
        {
            yield return 0;
            transform.eulerAngles = Universal.LookAt2D(lastUnitV, modelAngle);
            // Speed is the length of lastUnitV times 3, because the vector is not normalized here.
            transform.position += lastUnitV * cantControlSpeed * Time.deltaTime;
        }
    }

    /// <summary>
    /// 通过路径控制子弹的飞行
    /// </summary>
    /// <param name="tempNoteList"></param>
    /// <returns></returns>
    public IEnumerator OnControl(List<Note> tempNoteList, float tempAddControlTime)
    {
        List<Note> path = tempNoteList;
        bool canControl = true;
        // The control window is the weapon's controlTime plus the extra, e.g. 2 + 0.5 gives 2.5 s.
        // When it ends, the flag flips and the next frame breaks off the path.
        Coroutine controlCountDown = StartCoroutine(Universal.ToCountDown(wea.controlTime + tempAddControlTime, () =>
        {
            canControl = false;
        }));

        foreach (Note tempN in path)
        {
            // The vector is taken once per node and left unnormalized, so each leg takes about
            // 1/speed seconds whatever its length.
            Vector3 unitV = tempN.worldPos - transform.position;
            lastUnitV = unitV;
            while (Vector2.Distance(transform.position, tempN.worldPos) > 0.1f)
            {
                yield return 0;
                transform.eulerAngles = Universal.LookAt2D(unitV, modelAngle);
                transform.position += unitV * speed * Time.deltaTime;
                Vector3 facePlayer = player.position - transform.position;//当前子弹到玩家的方向
                // The circle is cast from a point 30% of the way toward the player, with radius
                // 0.25, aimed at the player. Hitting the player ends steering early.
                RaycastHit2D rh2d = Physics2D.CircleCast (transform.position+facePlayer*0.3f, 0.25f, facePlayer);//如果前方检测到有子弹提前转向玩家

                if (!canControl || rh2d.transform.tag == "Player")
                {
                    // Normalized here, so the straight flight that follows runs at 3 units per
                    // second toward where the player was.
                    lastUnitV = (player.position - transform.position).normalized;
                    // Stops the countdown, so no stale callback runs later; the trail goes on.
                    StopCoroutine(controlCountDown);
                    StartCoroutine(OutControl());
                    yield break;
                }
            }
        }
        // After the last node, OutControl keeps going along that node's unnormalized leg vector.
        StopCoroutine(controlCountDown);
        StartCoroutine(OutControl());
    }

    /// <summary>
    /// 子弹撞击盾牌反弹后修改子弹的父级为玩家，子弹对象修改为玩家的子弹
    /// </summary>
    /// <param name="other">碰撞信息实体</param>
    private void OnTriggerEnter2D(Collider2D other)
    {
        if (GM_L.isRebound && other.tag == "Player")
        {
            // On a rebound, the bullet becomes a player Bullet flying back along -lastUnitV with
            // canControl false, while this one loses its collider and is destroyed.
            Destroy(gameObject.GetComponent<Collider2D>());
            GameObject go = Instantiate(Resources.Load<GameObject>("Bullets/PlayerBulletPre" + wea.weaponType), transform.position, Quaternion.identity);
            GM_L.restartAllBreaks.Add(go);
            GM_L.playerBullets.Add(go);
            Bullet goB = go.GetComponent<Bullet>();
            goB.Initialize(wea, -lastUnitV, false);
            GM_L.restartAllBreaks.Remove(this.gameObject);
            Destroy(this.gameObject);
            return;
        }
        // Any tag not listed here, Enemy or Guard included, leaves the bullet flying.
        if (other.tag == "Player" || other.tag == "Obstacle" || other.tag == "PlayerBullet" || other.tag == "CanBreak")
        {
            if (other.tag == "CanBreak")
            {
                Instantiate(GM_L._GM_L.soundsPlayer).GetComponent<SoundsPlayer>().Initialized(GM_L._GM_L.sounds[0]);
                other.GetComponent<CanBreak>().OnDamage(damage);
            }
            else if (other.tag == "Obstacle")
            {
                Instantiate(GM_L._GM_L.soundsPlayer).GetComponent<SoundsPlayer>().Initialized(GM_L._GM_L.sounds[soundId]);
            }


            if (GM_L.canAttackPlayer)
            {
                // Rockets hurt the player if they are within 1 unit of the blast, whatever was
                // struck; other weapons hurt only on direct contact.
                if (wea.weaponType == Weapons._weapons[1].weaponType)
                {
                    float dis = Vector2.Distance(transform.position, GM_L.player.position);//玩家到爆炸中心的距离
                    if (dis < rpgHitDistance)
                    {
                        Instantiate(GM_L._GM_L.soundsPlayer).GetComponent<SoundsPlayer>().Initialized(GM_L._GM_L.sounds[3]);
                        GM_L.playerBase.OnDamage(damage);
                    }
                }
                else
                {
                    if (other.tag == "Player")
                    {
                        Instantiate(GM_L._GM_L.soundsPlayer).GetComponent<SoundsPlayer>().Initialized(GM_L._GM_L.sounds[3]);
                        GM_L.playerBase.OnDamage(damage);
                    }
                }
            }
            else
            {
                // While the player can't be hurt, touching them leaves the bullet intact, but
                // hitting anything else listed still explodes it.
                if (other.tag == "Player")
                {
                    return;
                }
            }
            Instantiate(boomPre, transform.position, Quaternion.identity);
            // Stops the path, straight-flight and countdown coroutines before the object is
            // destroyed.
            StopAllCoroutines();
            GM_L.restartAllBreaks.Remove(this.gameObject);
            Destroy(this.gameObject);
        }
    }
}
