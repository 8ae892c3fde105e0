/*
 * A guard enemy that patrols near its spawn point, shoots the player in sight, and rushes toward
 * the first player bullet that comes within guardDistance. Two coroutines run side by side: curCor
 * holds the current state (patrol, attack or guard), and guardCor holds a listener that watches
 * GM_L.playerBullets. When the listener sees a nearby bullet with nothing on layer 8 between it
 * and the enemy, it stops curCor and starts guarding. Guarding restarts patrol and the listener
 * once no player bullets remain. OnDizzy stops both coroutines and restarts them after the delay.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AI2 : EnemyBase//守护怪
{
    /// <summary>
    /// 怪物看到玩家的距离
    /// </summary>
    public float lookDistance = 4;
    /// <summary>
    /// 拦截玩家子弹的距离
    /// </summary>
    public float guardDistance = 1;

    /// <summary>
    /// Bit mask with only bit 8 set, so the casts consider only colliders on layer 8.
    /// </summary>
    int obstacle = 1 << 8;
    /// <summary>
    /// Guard movement uses this fixed rate instead of speed.
    /// </summary>
    float addSpeed = 5;
    public float DizzyTime = 5;//眩晕时间

    /// <summary>
    /// Shared by the listener and OnGuard, and each overwrites it before use.
    /// </summary>
    Vector3 bv;//拦截子弹的时候的方向向量
    Coroutine guardCor;
    Coroutine curCor;

    public static bool isAppear = false;

    public override void Initialize()
    {
        isAppear = true;

        modelAngle = 0;
        base.Initialize();
        curCor = StartCoroutine(OnPatrol());
        guardCor = StartCoroutine(ListenIsOnGuard());
    }
    /// <summary>
    /// 巡逻
    /// </summary>
    IEnumerator OnPatrol()
    {
        Vector3 patrolPos = transform.position;//出生点坐标
        float patrolDistance = 2;
        float patrolDirectionChangeTime = 2;

        Vector3 ranV = Universal.RandomVector();//巡逻方向
        bool haveRan = false;

        while (hp >= 0)
        {
            yield return 0;

            if (enemyDistanceToPlayer < lookDistance)
            {
                RaycastHit2D rh2d = Physics2D.CircleCast(transform.position + unitV * 0.5f, rayRadius, unitV, Mathf.Infinity, obstacle);

                if (rh2d.transform.tag == "Player")
                {
                    // Attack replaces patrol in curCor while the guard listener keeps running
                    // beside it.
                    curCor = StartCoroutine(OnAttack());

                    yield break;
                }
            }

            if (!haveRan)//倒计时切换方向
            {
                ranV = Universal.RandomVector();

                transform.eulerAngles = Universal.LookAt2D(ranV, modelAngle);

                haveRan = true;

                StartCoroutine(Universal.ToCountDown(patrolDirectionChangeTime, () =>
                {
                    haveRan = false;
                }));
            }

            if (Vector2.Distance(transform.position, patrolPos) > patrolDistance)
            {
                ranV = (patrolPos - transform.position).normalized;
            }

            transform.position += ranV * speed * Time.deltaTime;//巡逻
            ani.SetBool("Move", true);
        }
    }
    /// <summary>
    /// 守护
    /// </summary>
    IEnumerator OnGuard()
    {
        ani.SetBool("Move", false);
        while (hp > 0)
        {
            yield return 0;

            if (GM_L.playerBullets.Count != 0)//玩家发射了子弹
            {
                // Only the first bullet in the list is chased; bv points toward it, and the enemy
                // closes in at addSpeed (5) units per second.
                bv = (GM_L.playerBullets[0].transform.position - transform.position).normalized;

                transform.position += bv * addSpeed * Time.deltaTime;

                transform.eulerAngles = Universal.LookAt2D(bv, modelAngle);
            }
            else//玩家子弹没了，回去巡逻
            {
                // Guarding ends only when no player bullets remain; the listener starts again, so
                // the next bullet in range is guarded against too.
                curCor = StartCoroutine(OnPatrol());
                guardCor = StartCoroutine(ListenIsOnGuard());
                yield break;
            }
        }
    }
    /// <summary>
    /// 攻击
    /// </summary>
    IEnumerator OnAttack()
    {
        ani.SetBool("Move", false);
        while (hp > 0)
        {
            yield return 0;

            transform.eulerAngles = Universal.LookAt2D(unitV, modelAngle);

            if (canAttack)
            {
                au.Play();

                CreateBullet(false, unitV,false,null,0);//发射一颗子弹
            }

            // Leaving lookDistance, or a hit on anything not tagged Player within lookDistance,
            // sends the enemy back to patrol.
            if (enemyDistanceToPlayer > lookDistance)//玩家远离
            {
                curCor = StartCoroutine(OnPatrol());
                yield break;
            }

            RaycastHit2D rh2d = Physics2D.CircleCast(transform.position + unitV * 0.5f, rayRadius, unitV, lookDistance, obstacle);

            if (rh2d && rh2d.transform.tag != "Player")//玩家被挡住了
            {
                curCor = StartCoroutine(OnPatrol());
                yield break;
            }
        }
    }
    /// <summary>
    /// 是否在守护范围
    /// </summary>
    IEnumerator ListenIsOnGuard()
    {
        while (hp > 0)
        {
            yield return 0;

            // A bullet is considered only when the first listed bullet is within guardDistance (1
            // by default).
            if (GM_L.playerBullets.Count != 0 && Vector2.Distance(GM_L.playerBullets[0].transform.position,transform.position) < guardDistance)
            {
                // Here bv points from the bullet to the enemy, and the cast runs exactly bd long,
                // so any layer-8 collider between them blocks the guard.
                bv = (transform.position - GM_L.playerBullets[0].transform.position).normalized;
                float bd = Vector2.Distance(GM_L.playerBullets[0].transform.position, transform.position);
                RaycastHit2D rh2d = Physics2D.CircleCast(GM_L.playerBullets[0].transform.position, rayRadius, bv, bd, obstacle);

                if (!rh2d)//拦截范围内接收到了玩家子弹
                {
                    // The listener ends after this, and OnGuard restarts it when guarding is over.
                    StopCoroutine(curCor);

                    curCor = StartCoroutine(OnGuard());

                    yield break;
                }
            }
        }
    }
    /// <summary>
    /// 眩晕
    /// </summary>
    /// <param name="tempTime"></param>
    public override IEnumerator OnDizzy(float tempTime)
    {
        // Both coroutines are stopped before the wait, so no state moves the enemy while isDizzy
        // is set.
        StopCoroutine(guardCor);
        StopCoroutine(curCor);

        isDizzy = true;
        ani.SetBool("Move", false);
        yield return new WaitForSeconds(tempTime);
        isDizzy = false;

        // Patrol restarts with its centre at the current position.
        curCor = StartCoroutine(OnPatrol());
        guardCor = StartCoroutine(ListenIsOnGuard());
    }
}
