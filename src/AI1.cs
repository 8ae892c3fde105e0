/*
 * A lurking enemy that waits until the player is within alertDistance and a path to the player
 * exists. It then fires path-following bullets until the player leaves or no path is found, and
 * returns to lurking. OnLurk and OnAttack hand control to each other by starting the other and
 * ending. isFind limits how often a path is searched, and it is also reset whenever CanBreak
 * raises mapChange, so a changed map allows a new search at once.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;using System;

public class AI1 : EnemyBase//壁游怪
{
    /// <summary>
    /// 警告
    /// </summary>
    public float alertDistance = 6;
    /// <summary>
    /// 增加攻击控制时间
    /// </summary>
    public float addControlTime = 3;
    bool isFind = false;

    public override void Initialize()
    {
        base.Initialize();
        // Set after base.Initialize, so this value holds even if the base assigns modelAngle.
        modelAngle = 0;
        StartCoroutine(OnLurk());

        // mapChange is reached through the CanBreak type, so it is static and outlives this
        // object; OnDestroy unsubscribes the handler.
        CanBreak.mapChange += CanBreak_mapChange;
    }

    private void CanBreak_mapChange(object sender, EventArgs e)
    {
        isFind = false;
    }

    private void OnDestroy()
    {
        CanBreak.mapChange -= CanBreak_mapChange;
    }

    IEnumerator OnLurk()
    {
        List<Note> pathTry = null;
        isFind = false;//能不能找

        while (hp > 0)
        {
            yield return 0;

            if (enemyDistanceToPlayer < alertDistance)//玩家接近了
            {
                // A path is searched at most once per 5-second countdown; between searches the
                // last result in pathTry is reused.
                if (!isFind)//计时攻击时间
                {
                    isFind = true;
                    StartCoroutine(Universal.ToCountDown(5, () =>//计时
                    {
                        isFind = false;
                    }));

                    pathTry = Pathing.GetPath(transform.position, player.position, false);//尝试寻找路径,避免被砸时候陷入攻击
                }

                // pathTry keeps its last value until the next search, so an older path can still
                // start an attack.
                if (pathTry != null)//可用于发射子弹的路径
                {
                    StartCoroutine(OnAttack());

                    yield break;
                }
            }
        }
    }
    IEnumerator OnAttack()
    {
        while (hp > 0)
        {
            yield return 0;

            if (enemyDistanceToPlayer > alertDistance)//玩家放弃怪物，怪物委屈了
            {
                StartCoroutine(OnLurk());//回去蛰伏
                yield break;
            }

            if (canAttack)
            {
                // Each shot takes a fresh path; its first node sets the facing, and the whole path
                // goes to CreateBullet together with addControlTime.
                List<Note> bulletPath = Pathing.GetPath(transform.position, player.position, false);//获取到玩家的路径

                if (bulletPath != null)//攻击到玩家
                {
                    au.Play();

                    transform.eulerAngles = Universal.LookAt2D((bulletPath[0].worldPos - transform.position).normalized,modelAngle);

                    CreateBullet(true, Vector2.zero,false,bulletPath,addControlTime);
                }
                else//怪物委屈了
                {
                    StartCoroutine(OnLurk());//回去蛰伏
                    yield break;
                }
            }
        }
    }
}
