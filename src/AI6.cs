/*
 * Drives an enemy that tracks the player along grid paths and, on reaching attackDis, damages the
 * player directly, spawns a sound player and a bullet prefab from Resources, and dies. OnTrace
 * plans a new path every findPathInterval seconds and walks its nodes, abandoning the walk when
 * the timer fires; OnAttack runs once and ends in Die.
 */
using System.Collections;

using System.Collections.Generic;

using UnityEngine;



public class AI6 : EnemyBase

{

    private float attackDis = 1;

    private float findPathInterval = 3;



    public override void Initialize()

    {

        modelAngle = 0;

        base.Initialize();

        // Assigned after base.Initialize, so the level scaling applied there is replaced by 200;
        // when Start calls Initialize, the Endless or Challenge multiplier still applies
        // afterwards.
        damage = 200;

        StartCoroutine(OnTrace());

    }





    IEnumerator OnTrace()

    {

        bool isFindPath = true;

        List<Note> noteList = new List<Note>();

        while (hp > 0)

        {

            yield return 0;



            if (isFindPath)

            {

                // At repath time only distance is checked, with no line-of-sight cast.
                if (enemyDistanceToPlayer < attackDis)

                {

                    StartCoroutine(OnAttack());

                    yield break;

                }



                isFindPath = false;

                StartCoroutine(Universal.ToCountDown(findPathInterval, () => { isFindPath = true; }));

                noteList = Pathing.GetPath(transform.position, player.position);

            }

			

			// With no path it heads straight along unitV and makes no attack check until the next
			// repath.
			if(noteList == null)

			{

				transform.eulerAngles = Universal.LookAt2D(unitV, modelAngle);

				transform.position += unitV.normalized * speed * Time.deltaTime;

				continue;

			}



            ani.SetBool("Move", true);

            foreach (Note tempN in noteList)

            {

                if (tempN == noteList[0]) continue;



                bool isSame = false;

                //随时变化方向

                while (Vector2.Distance(transform.position, tempN.worldPos) > 0.1f)

                {

                    yield return 0;



                    if (isFindPath)

                    {

                        isSame = true;

                        break;

                    }



                    Vector3 unitN = (tempN.worldPos - transform.position).normalized;



                    transform.eulerAngles = Universal.LookAt2D(unitN, modelAngle);

                    transform.position += unitN.normalized * speed * Time.deltaTime;



                    if (enemyDistanceToPlayer < attackDis)

                    {

                        // The cast starts half a unit toward the player, uses rayRadius, and tests
                        // only layer 8.
                        RaycastHit2D rh2d = Physics2D.CircleCast(transform.position + unitV * 0.5f, rayRadius, unitV, enemyDistanceToPlayer, 1 << 8);



                        if (rh2d && rh2d.transform.tag == "Player")

                        {

                            StartCoroutine(OnAttack());

                            yield break;

                        }

                    }

                }



                if (isSame) break;

            }

            noteList = new List<Note>();

        }



    }





    IEnumerator OnAttack()

    {

        yield return 0;

        // Damage goes straight to the player held in GM_L, with no contact test.
        GM_L.playerBase.OnDamage(damage);

        Instantiate(GM_L._GM_L.soundsPlayer).GetComponent<SoundsPlayer>().Initialized(GM_L._GM_L.sounds[1]);

        Instantiate(Resources.Load<GameObject>("Bullets/火箭炮"), transform.position, Quaternion.identity);

        // Die stops every coroutine on this enemy, this one included.
        Die();

    }

}
