/*
 * A healer enemy with three coroutines that hand control to each other: OnBreak idles and heals
 * itself, OnCure walks to an injured ally and heals it, and OnEscape flees from the player. Ally
 * scans use a circle cast on layer 10, at most once every 0.5 seconds through the shared
 * isDetection flag. Healing passes cure to OnDamage, and cure is scaled once in Initialize by the
 * level type. Fleeing starts below 40 percent of maxHp with the player within escapeDis, and
 * happens at most maxEscape times in total.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 治疗者
/// </summary>
public class AI4 : EnemyBase
{
    [Header("治疗量：（输入负数）")]
    public float cure;
    /// <summary>
    /// 治疗频率
    /// </summary>
    public float frequency;
    /// <summary>
    /// 治疗范围
    /// </summary>
    public float cureAlertRidus;
    /// <summary>
    /// 作为治疗判断的半径
    /// </summary>
    public float cureCanRidus;
    /// <summary>
    /// onCureRidus is cureCanRidus plus 1 and notCureRidus the first value; OnCure switches between
    /// them, so with 2 the healer keeps healing until the target is beyond 3.
    /// </summary>
    float onCureRidus;
    float notCureRidus;
    /// <summary>
    /// 逃跑距离
    /// </summary>
    public float escapeDis;
    /// <summary>
    /// 治疗对象
    /// </summary>
    public EnemyBase cureTarget;
    /// <summary>
    /// 怪物逃跑几次
    /// </summary>
    int escape = 0;
    /// <summary>
    /// 怪物最大逃跑次数
    /// </summary>
    public int maxEscape;
    /// <summary>
    /// 怪物是否在治疗
    /// </summary>
    bool isOnCure;
    /// <summary>
    /// Bit mask with only bit 10 set, used for the ally scans.
    /// </summary>
    int enemyMask = 1 << 10;
    bool isDetection = true;
    /// <summary>
    /// 逃跑血量
    /// </summary>
    float eHp = 0.4f;
    /// <summary>
    /// 逃跑速度
    /// </summary>
    float eSpeed = 4;

    public override void Initialize()
    {
        onCureRidus = cureCanRidus + 1;
        notCureRidus = cureCanRidus;
        modelAngle = 0;
        
        base.Initialize();

        // Applied once after base.Initialize: a cure of -10 with a multiplier of 2 becomes -20 per
        // heal.
        if (GM_L.levelType == LevelType.Challenge)
        {
            cure *= ChallengePoint.hpMultiple;
        }
        else if(GM_L.levelType==LevelType.Endless)
        {
            cure *= GM_L.hpAdd;
        }

        StartCoroutine(OnBreak());
    }
    /// <summary>
    /// 摸鱼
    /// </summary>
    IEnumerator OnBreak()
    {
        ani.SetBool("Move",false);//不动地摸鱼

        while (hp > 0)//摸鱼,逃生
        {
            yield return 0;

            if (hp < maxHp * eHp && enemyDistanceToPlayer < escapeDis && escape < maxEscape)//受伤怪
            {
                StartCoroutine(OnEscape());
                yield break;
            }

            if (isDetection)
            {
                isDetection = false;

                StartCoroutine(Universal.ToCountDown(0.5f, () =>
                {
                    isDetection = true;
                }));

                // A cast with zero direction and radius cureAlertRidus finds colliders around the
                // healer; the healer itself may be among them, hence the eb != this check.
                RaycastHit2D[] cureEnemys = Physics2D.CircleCastAll(transform.position, cureAlertRidus, Vector2.zero, 100, enemyMask);

                foreach (var tempRh2d in cureEnemys)
                {
                    EnemyBase eb = tempRh2d.transform.GetComponent<EnemyBase>();

                    // The first injured ally in the cast's result order becomes the target.
                    if (eb.hp < eb.maxHp && eb != this)//怪的血量不满
                    {
                        cureTarget = eb;
                        StartCoroutine(OnCure());
                        yield break;
                    }
                }
            }

            // The WaitForSeconds(frequency) after a self-heal also delays the next escape and ally
            // checks.
            if (hp < maxHp)
            {
                ani.SetBool("Cure", true);

                OnDamage(cure);//治疗自己

                yield return new WaitForSeconds(frequency);
            }
            else
            {
                ani.SetBool("Cure", false);
            }
        }
    }
    /// <summary>
    /// 治疗
    /// </summary>
    IEnumerator OnCure()
    {
        // Local cooldown on healing the target, set true again by a countdown of frequency
        // seconds.
        bool isCure = true;

        while (hp > 0)
        {
            yield return 0;

            if (hp < maxHp * eHp && enemyDistanceToPlayer < escapeDis && escape < maxEscape)//受伤怪
            {
                StartCoroutine(OnEscape());
                yield break;
            }

            int injuredNum = 0;

            if (isDetection)
            {
                isDetection = false;

                StartCoroutine(Universal.ToCountDown(0.5f, () =>
                {
                    isDetection = true;
                }));

                RaycastHit2D[] cureEnemys = Physics2D.CircleCastAll(transform.position, cureAlertRidus, Vector2.zero, 100, enemyMask);

                foreach (var tempRh2d in cureEnemys)
                {
                    EnemyBase eb = tempRh2d.transform.GetComponent<EnemyBase>();

                    if (eb.hp < eb.maxHp && eb != this)//怪的血量不满
                    {
                        injuredNum++;
                    }
                }

                // Checked only when a scan runs; between scans the current target keeps being
                // healed.
                if (injuredNum == 0)//所有怪都掉不了血了,回去摸鱼
                {
                    StartCoroutine(OnBreak());
                    yield break;
                }
            }

            //回去治疗范围
            if (isOnCure)
            {
                cureCanRidus = onCureRidus;
            }
            else
            {
                cureCanRidus = notCureRidus;
            }

            // A missing or fully healed target sends the healer back to OnBreak.
            if (cureTarget!=null && cureTarget.hp<cureTarget.maxHp)
            {
                Vector3 cureV = (cureTarget.transform.position - transform.position).normalized;

                if (Vector2.Distance(cureTarget.transform.position, transform.position) > cureCanRidus)//离怪太远了
                {
                    // While this path is walked, the escape and scan checks are paused until the
                    // target is in range or every node is reached.
                    List<Note> path = Pathing.GetPath(transform.position, cureTarget.transform.position, false);//获取到治疗对象的路径

                    if (path != null)
                    {
                        isOnCure = false;

                        bool reached = false;

                        foreach (var tempN in path)
                        {
                            while (Vector2.Distance(transform.position, tempN.worldPos) > 0.1f)//没走到光标
                            {
                                ani.SetBool("Cure", false);

                                ani.SetBool("Move", true);

                                yield return 0;

                                Vector3 unitN = (tempN.worldPos - transform.position).normalized;

                                transform.eulerAngles = Universal.LookAt2D(unitN, modelAngle);

                                transform.position += unitN.normalized * speed * Time.deltaTime;//移动

                                // A null target also stops the walk, and the next pass of the
                                // outer loop returns to OnBreak.
                                if (cureTarget==null || Vector2.Distance(cureTarget.transform.position, transform.position) < cureCanRidus)//离怪达到可以治疗的范围了
                                {
                                    reached = true;
                                    break;
                                }
                            }

                            if (reached)
                            {
                                break;
                            }
                        }
                    }
                    else//找不到路径，回去摸鱼
                    {
                        StartCoroutine(OnBreak());
                        yield break;
                    }
                }
                else//离怪达到可以治疗的范围了
                {
                    transform.eulerAngles = Universal.LookAt2D(cureV, modelAngle);

                    if (isCure)
                    {
                        // Marks that healing has begun, which widens cureCanRidus on the next
                        // pass.
                        isOnCure = true;

                        isCure = false;

                        StartCoroutine(Universal.ToCountDown(frequency, () =>
                        {
                            isCure = true;
                        }));

                        ani.SetBool("Cure", true);

                        cureTarget.OnDamage(cure);
                    }
                }
            }
            else//怪死完了
            {
                StartCoroutine(OnBreak());
                yield break;
            }
        }
    }
    /// <summary>
    /// 逃亡
    /// </summary>
    IEnumerator OnEscape()
    {
        // speed is multiplied here and divided back on return: with speed 2 the healer flees at 8.
        speed *= eSpeed;
        ani.SetBool("Cure", false);
        ani.SetBool("Move", true);
        // Counted on entry, so with maxEscape 2 the healer flees twice at most.
        escape++;
        while (hp > 0)
        {
            yield return 0;

            // The extra unit past escapeDis keeps the healer from fleeing again at once when the
            // player stands at the edge.
            if (enemyDistanceToPlayer > escapeDis+1)//玩家追不上了
            {
                speed /= eSpeed;
                StartCoroutine(OnBreak());
                yield break;
            }

            // Facing and movement follow -unitV, directly away from the player.
            transform.eulerAngles = Universal.LookAt2D(-unitV, modelAngle);

            transform.position += -unitV * speed * Time.deltaTime;
        }
    }
}
