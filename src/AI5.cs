/*
 * Drives a charging enemy. It follows grid paths toward the player and plans a new path every
 * findPathInterval seconds. When the player is within attackDis and a circle cast toward them hits
 * the player, it switches from OnTrace to OnAttack. OnAttack dashes in a fixed direction at thirty
 * times normal speed with its collider as a trigger, damaging the player on contact, then rests
 * for breakTime seconds and restarts OnTrace. Both coroutines read unitV and
 * enemyDistanceToPlayer, which EnemyBase.Life refreshes each frame, while the trigger and
 * collision callbacks set isWall to cut a dash short at obstacles.
 */
using System.Collections;

using System.Collections.Generic;

using UnityEngine;



public class AI5 : EnemyBase

{

    /// <summary>
    /// Set by the obstacle callbacks and cleared only at the start of each dash; while it is true
    /// the dash stops.
    /// </summary>
    private bool isWall;

    public float attackDis;

    private float findPathInterval = 3;

    public float breakTime = 3;



    public override void Initialize()

    {

        modelAngle = 0;

        base.Initialize();

        // OnTrace starts only after base.Initialize has filled in player and ani, which it reads.
        StartCoroutine(OnTrace());

    }



    IEnumerator OnTrace()

    {

        // Starts true so the first frame plans a path at once. The countdown lambda sets it true
        // again every findPathInterval seconds, which also interrupts the node walk below.
        bool isFindPath = true;

        List<Note> noteList = new List<Note>();

        while (hp > 0)

        {

            yield return 0;



            if (isFindPath)

            {

                isFindPath = false;



                // In range, line of sight is tested first; if the cast misses the player, a path
                // is planned as in the far case.
                if (enemyDistanceToPlayer < attackDis)

                {

                    // The cast only hits layer 8, so rh2d.transform is null when nothing is hit.
                    RaycastHit2D rh2d = Physics2D.CircleCast(transform.position, 0.3f, unitV, enemyDistanceToPlayer, 1 << 8);



                    if (rh2d && rh2d.transform.tag == "Player")

                    {

                        StartCoroutine(OnAttack());

                        yield break;

                    }



                    StartCoroutine(Universal.ToCountDown(findPathInterval, () => { isFindPath = true; }));

                    noteList = Pathing.GetPath(transform.position, player.position);

                }

                else

                {

                    StartCoroutine(Universal.ToCountDown(findPathInterval, () => { isFindPath = true; }));

                    noteList = Pathing.GetPath(transform.position, player.position);

                }

            }



            // A null path makes the enemy walk straight along unitV, checking the cast each frame,
            // until the next repath.
            if(noteList == null)

            {

                ani.SetBool("Move", true);

                transform.eulerAngles = Universal.LookAt2D(unitV, modelAngle);

                transform.position += unitV.normalized * speed * Time.deltaTime;

                RaycastHit2D rh2d = Physics2D.CircleCast(transform.position, 0.3f, unitV, enemyDistanceToPlayer, 1 << 8);



                if (rh2d && rh2d.transform.tag == "Player")

                {

                    StartCoroutine(OnAttack());

                    yield break;

                }

                continue;

            }



            ani.SetBool("Move", true);

            foreach (Note tempN in noteList)

            {

                // The first entry is skipped, so only the nodes after it are walked.
                if (tempN == noteList[0]) continue;



                bool isSame = false;

                //随时变化方向

                while (Vector2.Distance(transform.position, tempN.worldPos) > 0.1f)

                {

                    yield return 0;



                    // The repath timer fired, so the walk is abandoned and the outer loop plans a
                    // new path from the current position.
                    if(isFindPath)

                    {

                        isSame = true;

                        break;

                    }

                    

                    Vector3 unitN = (tempN.worldPos - transform.position).normalized;



                    transform.eulerAngles = Universal.LookAt2D(unitN, modelAngle);

                    transform.position += unitN.normalized * speed * Time.deltaTime;



                    if (enemyDistanceToPlayer < attackDis)

                    {

                        // The cast follows unitV toward the player, not the direction of travel.
                        RaycastHit2D rh2d = Physics2D.CircleCast(transform.position, 0.3f, unitV, enemyDistanceToPlayer, 1 << 8);



                        if (rh2d && rh2d.transform.tag == "Player")

                        {

                            StartCoroutine(OnAttack());

                            yield break;

                        }

                    }

                }



                if (isSame) break;

            }

            // A walked list is not walked again; the enemy waits for the next repath.
            noteList = new List<Note>();

        }



    }



    IEnumerator OnAttack()

    {

		au.Play();

        ani.SetBool("Move", false);

        ani.SetBool("Fire", true);

        isWall = false;

        transform.eulerAngles = Universal.LookAt2D(unitV, modelAngle);

        // The direction is captured once, so the dash stays straight even if the player moves.
        Vector3 attackV = unitV;



        // The target lies attackDis beyond the player along the dash. Example: player 1 unit away
        // and attackDis 1.5 put the target about 2.5 units ahead, and the dash runs until it is
        // within 0.3 of it.
        Vector3 targetPos = GM_L.player.position + attackV * attackDis;



        // As a trigger the collider passes through the player so OnTriggerEnter2D can deal damage;
        // obstacle contact or OnTriggerExit2D makes it solid again.
        transform.GetComponent<CircleCollider2D>().isTrigger = true;

        while (hp > 0)

        {

            yield return 0;

            // Movement continues only while the target is between 0.3 and 4 units away and no
            // obstacle was met; a target more than 4 units out ends the dash at once.
            if (Vector2.Distance(transform.position, targetPos) <= 4 

                && Vector2.Distance(transform.position, targetPos) >= 0.3f

				&& !isWall)

            {

                transform.position += attackV * speed * 30 * Time.deltaTime;

            }

            else

            {

                // After the rest the Fire flag is cleared and tracing resumes as a new coroutine.
                yield return new WaitForSeconds(breakTime);

                ani.SetBool("Fire", false);

                StartCoroutine(OnTrace());

                yield break;

            }

        }

    }





    void OnTriggerEnter2D(Collider2D c)

    {

        if (c.transform.tag == "Obstacle")

        {

            transform.GetComponent<CircleCollider2D>().isTrigger = false;

            isWall = true;

        }

        else if (c.tag == "Player" && GM_L.canAttackPlayer)

        {

            // Damage is dealt once per entry, and only while GM_L.canAttackPlayer allows it.
            c.GetComponent<PlayersBase>().OnDamage(damage);

        }

    }



    void OnTriggerStay2D(Collider2D c)

    {

        if (c.tag == "Obstacle")

        {

            transform.GetComponent<CircleCollider2D>().isTrigger = false;

            isWall = true;

        }



    }



    /// <summary>
    /// Any collider leaving the trigger turns the body solid, ending the pass-through.
    /// </summary>
    void OnTriggerExit2D(Collider2D c)

    {

        transform.GetComponent<CircleCollider2D>().isTrigger = false;

    }



    /// <summary>
    /// Covers obstacles met while the collider is already solid.
    /// </summary>
    void OnCollisionStay2D(Collision2D c)

    {

        if (c.transform.tag == "Obstacle")

        {

            isWall = true;

        }

    }

}
