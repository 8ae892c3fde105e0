/*
 * Splits a bullet into extra copies fanned around its heading. Start picks the player or enemy
 * path from the tag and sets the copy count to one more than the skill level. The player path
 * waits until the original bullet loses control; the enemy path waits until the bullet is within 2
 * units of the player. Either path spawns all copies once, registers them in the GM_L lists and
 * then ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 子弹技能，分身
/// </summary>
public class BulletSkill5 : MonoBehaviour
{
    private int bulletNum;//生成的子弹数量
    private float skillDisOfEnemy = 2;//敌人释放技能范围
    private Bullet b;//攻击当前子弹的类型对象，如果用此技能除了最贴近子弹或人物的子弹都是当前子弹的类型
    public EnemyBullet eb;

    private void Start()
    {
        if (transform.tag == "PlayerBullet")
        {
            b = transform.GetComponent<Bullet>();
            bulletNum = 1 + b.wea.bulletSkillLevel;
            StartCoroutine(OnPlayerSkill());
        }
        else if (transform.tag == "EnemyBullet")
        {
            eb = transform.GetComponent<EnemyBullet>();
            bulletNum = 1 + eb.wea.bulletSkillLevel;
            StartCoroutine(OnEnemySkill());
        }
    }

    /// <summary>
    /// 玩家技能
    /// 原理，将产生的子弹的方向向量偏移一定的角度即可
    /// </summary>
    /// <returns></returns>
    IEnumerator OnPlayerSkill()
    {
        GameObject bulletPre = Resources.Load<GameObject>("Bullets/PlayerBulletPre" + b.wea.weaponType);

        while (true)
        {
            yield return 0;
            if (!b.canControl)
            {
                
                for (int i = 0; i < bulletNum; i++)
                {
                    float angle = transform.eulerAngles.z;
                    if (i % 2 == 0)
                    {
                        // Offsets alternate sides and widen with every pair: i=0 gives -10°, i=1
                        // gives +10°, i=2 gives -20° and i=3 gives +20°. Example: level 2 makes 3
                        // copies at -10, +10 and -20 degrees.
                        angle -= (10 + ((i / 2) * 10));
                    }
                    else
                    {
                        angle += (10 + ((i / 2) * 10));
                    }
                    // Each copy is registered in both lists that Bullet removes itself from when
                    // it is destroyed.
                    GameObject go = Instantiate(bulletPre, transform.position, Quaternion.identity);
                    GM_L.restartAllBreaks.Add(go);
                    GM_L.playerBullets.Add(go);
                    Bullet goB = go.GetComponent<Bullet>();
                    go.transform.eulerAngles = new Vector3(0, 0, angle);
                    // The direction is the copy's rotated up axis, and canControl false makes the
                    // copy fly straight under Bullet.Update right away.
                    goB.Initialize(b.wea,(go.transform.rotation*Vector3.up).normalized,false);
                }
                break;
            }
        }
    }

    /// <summary>
    /// 敌人技能
    /// </summary>
    /// <returns></returns>
    IEnumerator OnEnemySkill()
    {
        while (true)
        {
            yield return 0;
            float dis = Vector2.Distance(transform.position, GM_L.player.position);
            if (dis < skillDisOfEnemy)
            {
                for (int i = 0; i < bulletNum; i++)
                {
                    float angle = transform.eulerAngles.z;
                    if (i % 2 == 0)
                    {
                        angle -= (10 + ((i / 2) * 10));
                    }
                    else
                    {
                        angle += (10 + ((i / 2) * 10));
                    }
                    GameObject go = Instantiate(Resources.Load<GameObject>("Bullets/EnemyBulletPre" + eb.wea.weaponType), transform.position, Quaternion.identity);
                    go.transform.eulerAngles = new Vector3(0, 0, angle);
                    GM_L.restartAllBreaks.Add(go);
                    EnemyBullet goEb = go.GetComponent<EnemyBullet>();
                    // Initialize reads eb.curEnemy.damage, so the firing enemy must still exist.
                    // OutControl then flies the copy straight.
                    goEb.Initialize(eb.wea, (go.transform.rotation * Vector3.up).normalized, GM_L.player, eb.curEnemy, 0);
                    goEb.StartCoroutine(goEb.OutControl());
                }
                break;
            }
        }
    }
}
