/*
 * A three-state enemy whose patrol, charge-and-fire and search coroutines hand over by starting
 * the next one and ending themselves. Sight is tested with a circle cast along unitV that reaches
 * only as far as the player, and it counts only if an object tagged Player is hit. While a burst
 * is pending, the charge moves straight at the player; during a burst it stands still. The limits
 * for giving up are twice alertDistance.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Patrols, charges while firing bursts of bulletNum shots at the player in clear sight,
/// and searches along a path when the player is close but hidden. curState records P, A or F for
/// other scripts to read.
/// </summary>
public class AI3 : EnemyBase//巡逻怪
{
    /// <summary>
    /// 怪物每发子弹的间隔
    /// </summary>
    public float rateTime;
    /// <summary>
    /// 一轮的间隔
    /// </summary>
    public float intervalTime;
    /// <summary>
    /// 警戒距离
    /// </summary>
    public float alertDistance = 4;
    /// <summary>
    /// Bit mask with only bit 8 set, so the casts consider only colliders on layer 8.
    /// </summary>
    int obstacle = 1 << 8;
    /// <summary>
    /// 一轮的子弹数
    /// </summary>
    public int bulletNum = 5;
    /// <summary>
    /// 记录怪物的状态
    /// </summary>
    public string curState;

    public override void Initialize()
    {
        modelAngle = 0;//设置模型的初始偏移
        base.Initialize();
        StartCoroutine(OnPatrol());
    }
    /// <summary>
    /// 巡逻
    /// </summary>
    IEnumerator OnPatrol()//巡逻
    {
        // Each state sets curState on entry, so the string matches the coroutine that is running.
        curState = "P";

        Vector3 patrolPos = transform.position;//巡逻起点坐标
        float patrolDistance = 3;
        float patrolDirectionChangeTime = 2;

        Vector3 ranV = Universal.RandomVector();//巡逻的初始方向
        bool haveRan = false;//切换巡逻方向的时间是否倒计时完成

        ani.SetBool("Move", true);
        ani.SetBool("Fire", false);

        while (hp > 0)
        {
            yield return 0;

            // The sight test comes before the distance test, so a player in a clear line at any
            // distance starts the charge.
            RaycastHit2D rh2d = Physics2D.CircleCast(transform.position + unitV * 0.5f, rayRadius, unitV, enemyDistanceToPlayer, obstacle);

            if (rh2d && rh2d.transform.tag == "Player")//玩家走近了，而且没被挡住
            {
                StartCoroutine(OnMoveAttack());
                yield break;
            }

            // Closer than alertDistance but not seen, the enemy searches along a path.
            if (enemyDistanceToPlayer < alertDistance)//玩家接近了
            {
                StartCoroutine(OnFind());
                yield break;
            }

            if (!haveRan)//倒计时切换巡逻方向
            {
                ranV = Universal.RandomVector();

                transform.eulerAngles = Universal.LookAt2D(ranV, modelAngle);

                haveRan = true;

                StartCoroutine(Universal.ToCountDown(patrolDirectionChangeTime, () =>
                {
                    haveRan = false;
                }));
            }

            if (Vector2.Distance(transform.position, patrolPos) > patrolDistance)//走不出范围
            {
                ranV = (patrolPos - transform.position).normalized;
            }

            transform.position += ranV * speed * Time.deltaTime;//巡逻
        }
    }
    /// <summary>
    /// 移动攻击
    /// </summary>
    IEnumerator OnMoveAttack()
    {
        curState = "A";

        while (hp > 0)
        {
            yield return 0;

            RaycastHit2D rh2d = Physics2D.CircleCast(transform.position + unitV * 0.5f, rayRadius, unitV, enemyDistanceToPlayer, obstacle);

            if (rh2d && rh2d.transform.tag == "Player")//玩家走近了，而且没被挡住
            {
                // In clear sight the charge ends only beyond twice alertDistance (8 with the
                // default 4).
                if (enemyDistanceToPlayer > 2 * alertDistance)//玩家跑远了
                {
                    StartCoroutine(OnPatrol());
                    yield break;
                }
            }
            else//玩家跑掉了
            {
                // Out of sight but within twice alertDistance the enemy searches; farther away it
                // patrols.
                if (enemyDistanceToPlayer < alertDistance * 2)
                {
                    StartCoroutine(OnFind());
                    yield break;
                }
                else
                {
                    StartCoroutine(OnPatrol());
                    yield break;
                }
            }

            if (canAttack)
            {
                // Cleared before the burst, so until the intervalTime countdown sets it back, the
                // else branch chases instead of firing.
                canAttack = false;

                ani.SetBool("Move", false);

                // A burst of bulletNum shots spaced rateTime apart; 5 shots at 0.2 s take 1 s, and
                // sight and distance are not rechecked during it.
                for (sbyte i = 0; i < bulletNum; i++)//射几轮子弹
                {
                    au.Play();

                    ani.SetBool("Fire", true);

                    transform.eulerAngles = Universal.LookAt2D(unitV, modelAngle);

                    CreateBullet(false, unitV,true,null,0);

                    yield return new WaitForSeconds(rateTime);
                }

                ani.SetBool("Fire", false);

                StartCoroutine(Universal.ToCountDown(intervalTime, () =>
                {
                    canAttack = true;
                }));
            }
            else
            {
                ani.SetBool("Move", true);

                transform.eulerAngles = Universal.LookAt2D(unitV, modelAngle);

                // Moves straight along unitV, without a path, while the next burst is pending.
                transform.position += unitV * speed * Time.deltaTime;//朝着玩家移动
            }

        }
        
    }
    /// <summary>
    /// 找玩家
    /// </summary>
    IEnumerator OnFind()
    {
        curState = "F";
        List<Note> noteList = Pathing.GetPath(transform.position, player.position, false);//获取到玩家的路径

        // With no path the enemy waits a frame, then patrols.
        if (noteList == null)
        {
            yield return 0;
            StartCoroutine(OnPatrol());
            yield break;
        }

        foreach (var tempN in noteList)
        {
            while (Vector2.Distance(transform.position, tempN.worldPos) > 0.1f)//没走到光标
            {
                ani.SetBool("Move", true);

                yield return 0;

                Vector3 unitN = (tempN.worldPos - transform.position).normalized;

                transform.eulerAngles = Universal.LookAt2D(unitN, modelAngle);

                transform.position += unitN.normalized * speed * Time.deltaTime;//移动

                // The cast starts from the position reached after this frame's step.
                RaycastHit2D rh2d = Physics2D.CircleCast(transform.position + unitV * 0.5f, rayRadius, unitV, enemyDistanceToPlayer, obstacle);

                if (rh2d && rh2d.transform.tag == "Player")//看到玩家了
                {
                    StartCoroutine(OnMoveAttack());
                    yield break;
                }
                // The search gives up once the player is beyond twice alertDistance.
                if (enemyDistanceToPlayer > alertDistance*2)//玩家在警戒范围之外
                {
                    StartCoroutine(OnPatrol());
                    yield break;
                }
            }
        }

        // A frame after the path is finished, the search restarts from the new positions of the
        // enemy and the player.
        yield return 0;

        StartCoroutine(OnFind());
    }
}
