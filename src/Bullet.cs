/*
 * Flies and resolves hits for a player bullet. The spawner calls Initialize with the weapon,
 * direction and control flag, and Start then loads trail and explosion prefabs named after the
 * weapon. While the bullet is uncontrolled, Update moves it straight unless a skill has claimed
 * controlRight, and it drops trail puffs on a timer. Each trigger hit damages breakables or
 * enemies and counts a penetration. The final hit removes the bullet from the GM_L lists and
 * destroys it.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 子弹脚本
/// </summary>
public class Bullet : MonoBehaviour
{
    /// <summary>
    /// 武器属性
    /// </summary>
    public Weapon wea;

    /// <summary>
    /// 最后的单位向量
    /// </summary>
    public Vector3 lastUnitV;

    /// <summary>
    /// 爆炸预制体
    /// </summary>
    public GameObject boomPre;

    /// <summary>
    /// 子弹拖尾的位置
    /// </summary>
    private Transform bulletTrailerTrans;

    /// <summary>
    /// 子弹拖尾的预制体
    /// </summary>
    private GameObject bulletTrailerPre;

    /// <summary>
    /// 是否可以控制当前子弹，决定爆炸控制子弹
    /// </summary>
    public bool canControl = true;

    /// <summary>
    /// 模型要旋转的角度
    /// </summary>
    public float modelAngle;

    /// <summary>
    /// 当前贯穿次数
    /// </summary>
    public int curPenetrateNum;

    /// <summary>
    /// 是否受哪个条件控制旋转
    /// </summary>
    public string controlRight="Bullet";

    /// <summary>
    /// When set, its canShoot is turned back on as this bullet goes away.
    /// </summary>
    public BulletStrick bStrick;

    /// <summary>
    /// 是否可以创造拖尾
    /// </summary>
    private bool canCreateTrailer = true;

    /// <summary>
    /// 创建拖尾的时间
    /// </summary>
    private float createTrailerTime = 0.3f;

    /// <summary>
    /// 失去控制后的飞行速度
    /// </summary>
    public float cantControlSpeed = 3;

    /// <summary>
    /// 火箭的爆炸半径
    /// </summary>
    private float RpgHitDistance = 0.5f;

    #region 系统函数

    /// <summary>
    /// 开始调用
    /// </summary>
    private void Start()
    {
        // Start reads wea.weaponType, so Initialize must already have run; calling it right after
        // Instantiate is enough, since Start comes later.
        bulletTrailerTrans = transform.Find("BulletTrailerPos").transform;
        bulletTrailerPre = Resources.Load<GameObject>("Bullets/BulletTrailerPre");
        boomPre = Resources.Load<GameObject>("Bullets/" + wea.weaponType);
    }

    /// <summary>
    /// The direction is stored unnormalized, so its length scales the straight-flight speed.
    /// </summary>
    public void Initialize(Weapon tempWea,Vector3 tempLastUnitv,bool tempCanControl)
    {
        wea = tempWea;
        lastUnitV = tempLastUnitv;
        canControl = tempCanControl;
    }

    /// <summary>
    /// 每帧调用
    /// </summary>
    public void Update()
    {
        // This stops moving the bullet once a skill such as BulletSkill2 sets controlRight to its
        // own name. Example: a unit lastUnitV gives 3 units per second.
        if (!canControl && controlRight == "Bullet")
        {
            transform.eulerAngles = Universal.LookAt2D(lastUnitV, modelAngle);
            transform.position += lastUnitV * cantControlSpeed * Time.deltaTime;
        }

        // A puff drops on one frame, then the 0.3 s countdown below must run out before the next,
        // so puffs come slightly more than 0.3 s apart.
        if (canCreateTrailer)
        {
            canCreateTrailer = false;
            Instantiate(bulletTrailerPre, bulletTrailerTrans.position, Quaternion.identity);
        }

        if (!canCreateTrailer)
        {
            createTrailerTime -= Time.deltaTime;
            if (createTrailerTime < 0)
            {
                canCreateTrailer = true;
                createTrailerTime = 0.3f;
            }
        }
    }

    /// <summary>
    /// 触发器2D类型碰撞
    /// </summary>
    /// <param name="c">碰撞体2D</param>
    public void OnTriggerEnter2D(Collider2D c)
    {
        if (c.tag == "Player" || c.tag == "PlayerBullet" || c.tag == "Item")
            return;

        #region 不同子弹加的效果，如果要添加其他效果继续在这里加判断

        if (c.tag == "CanBreak")
        {
            Instantiate(GM_L._GM_L.soundsPlayer).GetComponent<SoundsPlayer>().Initialized(GM_L._GM_L.sounds[0]);
            c.GetComponent<CanBreak>().OnDamage(wea.damage);
        }

        #endregion

        #region 不同子弹对敌人造成伤害
        // Rockets hurt every enemy within 0.5 of the bullet, whatever collider set them off. Hits
        // are gathered first and damaged in a second loop, so OnDamage never runs while
        // GM_L.enemys is being enumerated.
        if (wea.weaponType == Weapons._weapons[1].weaponType)  //如果是火箭
        {
            Instantiate(GM_L._GM_L.soundsPlayer).GetComponent<SoundsPlayer>().Initialized(GM_L._GM_L.sounds[2]);
            List<EnemyBase> attackEnemy = new List<EnemyBase>();
            foreach (EnemyBase eb in GM_L.enemys)
            {
                if (eb != null)
                {
                    if (Vector2.Distance(eb.transform.position, transform.position) < RpgHitDistance)
                    {
                        attackEnemy.Add(eb);
                    }
                }
            }
            foreach (EnemyBase eb in attackEnemy)
            {
                if (eb != null)
                {
                    eb.OnDamage(wea.damage);
                }
            }
        }
        else//普通的伤害计算
        {
            if (c.transform.tag == "Enemy")
            {
                Instantiate(GM_L._GM_L.soundsPlayer).GetComponent<SoundsPlayer>().Initialized(GM_L._GM_L.sounds[3]);
                EnemyBase ed = c.GetComponent<EnemyBase>();
                ed.OnDamage(wea.damage);
            }
        }
        #endregion

        #region 提示该子弹已经消失，播放爆炸动画

        // Guards and obstacles end the bullet however many penetrations remain.
        if (c.tag == "Guard" || c.tag == "Obstacle")
        {
            Instantiate(GM_L._GM_L.soundsPlayer).GetComponent<SoundsPlayer>().Initialized(GM_L._GM_L.sounds[1]);

            if (bStrick != null)
            {
                bStrick.canShoot = true;
            }

            GM_L.playerBullets.Remove(this.gameObject);
            GM_L.restartAllBreaks.Remove(this.gameObject);

            Destroy(this.gameObject);
        }
        else//子弹撞到除盾牌以为的其它障碍都需要检测贯穿情况
        {
            if (c.tag == "EnemyBullet")
            {
                Instantiate(GM_L._GM_L.soundsPlayer).GetComponent<SoundsPlayer>().Initialized(GM_L._GM_L.sounds[1]);
            }
            // Any other trigger uses one penetration. With penetrate 2, the first hit leaves the
            // count at 1 and the bullet flies on; the second brings it to 2 and the bullet is
            // removed.
            curPenetrateNum++;
            if (curPenetrateNum == wea.penetrate)
            {
                if (bStrick != null)
                {
                    bStrick.canShoot = true;
                }

                GM_L.playerBullets.Remove(this.gameObject);
                GM_L.restartAllBreaks.Remove(this.gameObject);
                Destroy(this.gameObject);
            }
        }
        // This runs even for hits the bullet survives. Destroy waits until the frame ends, so the
        // position is still valid here.
        Instantiate(boomPre, transform.position, Quaternion.identity);
        #endregion
    }

    #endregion
}
