/*
 * A patrol enemy that moves between three coroutines: patrol, attack and find. Each one starts the
 * next and then ends itself. curCor maps the keys P, A and F to the running coroutine, so
 * ListenPlayerAttack can tell when the enemy is attacking, or stop everything and start a fresh
 * search. In most handovers the new key is added before the old one is removed, so two keys exist
 * for a moment; they must differ or Dictionary.Add throws. Sight is tested with a circle cast
 * along unitV against the mask in obstacle, and patrol wanders around the point where it began.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AI0 : EnemyBase//巡逻怪
{
    /// <summary>
    /// 警告
    /// </summary>
    public float alertDistance = 3;
    /// <summary>
    /// 距离玩家多少的时候会攻击
    /// </summary>
    public float lookDistance = 2;

    /// <summary>
    /// Add throws ArgumentException on a duplicate key, which is why every handover removes the
    /// finished state's own key.
    /// </summary>
    Dictionary<string, Coroutine> curCor = new Dictionary<string, Coroutine>();
    /// <summary>
    /// Bit mask with only bit 8 set, so the casts below consider only colliders on layer 8.
    /// </summary>
    int obstacle = 1 << 8;

    public override void Initialize()
    {
        base.Initialize();
        // Patrol is the first state, and its handle is stored under P so a heard attack can stop
        // it.
        curCor.Add("P",StartCoroutine(OnPatrol()));
    }
    /// <summary>
    /// 巡逻
    /// </summary>
    IEnumerator OnPatrol()//巡逻
    {
        // The centre is captured on each entry into patrol, so after an attack or search it moves
        // to wherever the enemy then stands.
        Vector3 patrolPos = transform.position;//巡逻起点坐标
        float patrolDistance = 3;
        float patrolDirectionChangeTime = 2;

        Vector3 ranV = Universal.RandomVector();//巡逻的初始方向
        bool haveRan = false;//切换巡逻方向的时间是否倒计时完成

        while (hp > 0)
        {
            yield return 0;

            // Sight is only tested within lookDistance: a circle cast from half a unit ahead along
            // unitV must hit an object tagged Player first.
            if (enemyDistanceToPlayer < lookDistance)//玩家进入了警戒范围
            {
                RaycastHit2D rh2d = Physics2D.CircleCast(transform.position+unitV*0.5f, rayRadius, unitV, Mathf.Infinity, obstacle);

                if (rh2d.transform.tag == "Player")//看到玩家了
                {
                    // A is added before P is removed; P's handle is dropped without stopping it
                    // because this coroutine ends itself with yield break.
                    curCor.Add("A",StartCoroutine(OnAttack()));//在警戒攻击范围会往玩家发射子弹，即攻击

                    curCor.Remove("P");

                    yield break;
                }
            }

            // haveRan blocks a new direction until the countdown callback clears it, so the
            // heading changes about every patrolDirectionChangeTime seconds (2), not every frame.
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

            // Once the enemy is more than 3 units from patrolPos, the heading points back to the
            // start; it keeps that heading until the next timed random pick.
            if (Vector2.Distance(transform.position, patrolPos) > patrolDistance)//走不出范围
            {
                ranV = (patrolPos - transform.position).normalized;
            }

            // Movement scales with frame time: with speed 2 and a 0.02 s frame the enemy moves
            // 0.04 units.
            transform.position += ranV * speed * Time.deltaTime;//巡逻

            ani.SetBool("Move", true);
        }
    }
    /// <summary>
    /// 攻击
    /// </summary>
    IEnumerator OnAttack()//攻击
    {
        ani.SetBool("Move", false);

        while (hp > 0)
        {
            yield return 0;

            RaycastHit2D rh2d = Physics2D.CircleCast(transform.position + unitV * 0.5f, rayRadius, unitV, Mathf.Infinity, obstacle);

            // Only a hit on something not tagged Player counts as blocked; when the cast hits
            // nothing, transform is null and the attack goes on.
            if (rh2d.transform != null && rh2d.transform.tag != "Player")//玩家被挡住了
            {
                // If the view is blocked and the player is beyond lookDistance, the enemy patrols
                // again; if blocked but still near, it switches to a path search.
                if (enemyDistanceToPlayer > lookDistance)//离开了攻击范围
                {
                    curCor.Add("P",StartCoroutine(OnPatrol()));//回归巡逻怪

                    curCor.Remove("A");

                    yield break;
                }
                else//还在攻击范围内
                {
                    curCor.Add("F",StartCoroutine(OnFind()));//回去找玩家

                    curCor.Remove("A");

                    yield break;
                }
            }

            transform.eulerAngles = Universal.LookAt2D(unitV, modelAngle);

            // canAttack gates firing, and this loop never clears it, so the firing rate is set by
            // code outside this method.
            if (canAttack)
            {
                CreateBullet(false, unitV,false,null,0);//创建直线子弹

                au.Play();
            }
        }
        // Reached when hp falls to 0 or below while attacking.
        Die();
    }
    /// <summary>
    /// 找玩家
    /// </summary>
    IEnumerator OnFind()//找玩家
    {
        // A null path means the player is unreachable, so the enemy goes back to patrolling
        // instead of searching, a frame later, once its starter has added F.
        List<Note> noteList = Pathing.GetPath(transform.position,player.position,false);//获取到玩家的路径

        if (noteList == null)
        {
            yield return 0;

            curCor.Add("P",StartCoroutine(OnPatrol()));//巡逻怪

            curCor.Remove("F");

            yield break;
        }

        // Each path node is walked in turn, stepping toward it until within 0.1 units.
        foreach (var tempN in noteList)
        {
            while (Vector2.Distance(transform.position, tempN.worldPos) > 0.1f)//没走到光标
            {
                ani.SetBool("Move", true);

                yield return 0;

                Vector3 unitN = (tempN.worldPos - transform.position).normalized;

                transform.eulerAngles = Universal.LookAt2D(unitN, modelAngle);

                transform.position += unitN.normalized * speed * Time.deltaTime;//移动

                if (enemyDistanceToPlayer < lookDistance)//玩家进入了警戒范围
                {
                    // Here the cast reaches only as far as the player, and the hit is tested for
                    // existence before its tag is read.
                    RaycastHit2D rh2d = Physics2D.CircleCast(transform.position+unitV*0.5f, rayRadius, unitV, enemyDistanceToPlayer, obstacle);

                    if (rh2d && rh2d.transform.tag == "Player")//看到玩家了
                    {
                        curCor.Add("A",StartCoroutine(OnAttack()));//攻击

                        curCor.Remove("F");

                        yield break;
                    }
                }
                
                // With the defaults, alertDistance (3) exceeds lookDistance (2), so the search
                // gives up only once the player is beyond 3 units.
                if (enemyDistanceToPlayer > alertDistance)//玩家在警戒范围之外
                {
                    curCor.Add("P",StartCoroutine(OnPatrol()));//巡逻

                    curCor.Remove("F");

                    yield break;
                }
            }
        }
        // A frame after the end of the path, F is removed before it is added again; the reverse
        // order would throw on the duplicate key.
        yield return 0;

        curCor.Remove("F");

        curCor.Add("F",StartCoroutine(OnFind()));//找玩家
    }

    public override void ListenPlayerAttack()
    {
        // While attacking, heard shots change nothing.
        if (curCor.ContainsKey("A"))//在攻击就不用搞什么听玩家子弹了
        {
            return;
        }

        // Within alertDistance, every running state is stopped and cleared, so one fresh search
        // can be stored under F with no duplicate key.
        if (enemyDistanceToPlayer < alertDistance)//玩家在警示范围内攻击
        {
            foreach (var tempC in curCor.Values)
            {
                if (tempC != null)
                {
                    StopCoroutine(tempC);
                }
            }
            curCor.Clear();
            curCor.Add("F",StartCoroutine(OnFind()));
        }
    }
}
