/*
 * Drives a summoning enemy that spawns other enemy prefabs, wanders near a patrol point, and
 * teleports away when a player bullet comes close. OnSummom is the single loop. Each frame it
 * checks the first bullet in GM_L.playerBullets for a flash, then either summons, limited by
 * maxSummom, totalSum and the summomInterval countdowns, or wanders. Summoned enemies get this
 * object as summomer, and EnemyBase.Die removes them from summomList, which frees a slot. Flash
 * picks a grid cell in the diagonal quadrant farthest from the player, moves there and updates
 * patrolPos.
 */
using System.Collections;

using System.Collections.Generic;

using UnityEngine;



public class AI7 : EnemyBase

{

	/// <summary>
	/// Static, so it is shared by every instance and stays true once any AI7 initializes.
	/// </summary>
	public static bool isAppear = false;

    private bool canSummom = true;

    public float summomInterval;						//召唤间隔

    private Vector3 patrolPos;

	public int maxSummom;							//同时保持存在数量

	/// <summary>
	/// Each ID maps to CreateMapManage.Singleton.enemyPres at index |ID| - 1; for example, -3
	/// selects index 2.
	/// </summary>
	[Header("可召唤的敌人ID:(负数表示，第一个为-1)")]

    public int[] summonType;							//可召唤的敌人ID

    public int totalSum;                                //可召唤的总数量



    /// <summary>
    /// Living summons; Die on a summoned enemy removes its object from this list.
    /// </summary>
    public List<GameObject> summomList = new List<GameObject>();



    private bool canFlash = true;									//能否瞬移

    public float flashCd;

    public int flashDis;





    public override void Initialize()

    {

		isAppear = true;



        modelAngle = 0;

        base.Initialize();

        StartCoroutine(OnSummom());

    }



    IEnumerator OnSummom()

    {

        // Only the first summon waits summomInterval, because isWait is never set back to true;
        // later summons are paced only by canSummom.
        bool isWait = true;

        // Keeps the first countdown from being started again on every frame of the wait.
        bool isFirstIn = true;

        ani.SetBool("Move", true);



		bool haveRan = false;

        Vector3 ranV = Universal.RandomVector();

        patrolPos = transform.position;



        // Distance to a bullet that triggers a flash.
        float bDis = 0.6f;



        while (hp > 0)

        {

            yield return 0;



            if (GM_L.playerBullets.Count > 0)

            {

                // Only the first entry in the list is measured.
                float bulletDis = Vector2.Distance(transform.position, GM_L.playerBullets[0].transform.position);



                if (bulletDis < bDis && canFlash)

                {

                    canFlash = false;

                    StartCoroutine(Universal.ToCountDown(flashCd, () => { canFlash = true; }));

					au.Play();

                    Flash();

                }

            }



            if (canSummom && summomList.Count < maxSummom && totalSum > 0)

            {

                if (isWait)

                {

                    if (isFirstIn)

                    {

                        StartCoroutine(Universal.ToCountDown(summomInterval, () => { isWait = false; isFirstIn = true; }));

                        isFirstIn = false;

                    }

                }

                else

                {

                    ani.SetTrigger("Summom");

                    canSummom = false;

                    StartCoroutine(Universal.ToCountDown(summomInterval, () => { canSummom = true; }));

					au.Play();

                    totalSum--;



                    int summomID = summonType[Random.Range(0, summonType.Length)];

                    GameObject go = Instantiate(CreateMapManage.Singleton.enemyPres[Mathf.Abs(summomID) - 1], transform.position, Quaternion.identity);

                    go.GetComponent<EnemyBase>().summomer = this;

                    // summomer is set before Initialize. EnemyBase.Start runs later, sees it,
                    // skips its own Initialize and halves hp instead.
                    go.GetComponent<EnemyBase>().Initialize();

                    summomList.Add(go);

                    isWait = false;

                }

            }

            else

            {

				// A new random heading is chosen and faced every two seconds.
				if(!haveRan)

				{

					haveRan = true;

					StartCoroutine(Universal.ToCountDown(2, () => { haveRan = false; }));

					ranV = Universal.RandomVector();

					transform.eulerAngles = Universal.LookAt2D(ranV, modelAngle);

				}



                // Beyond one unit from patrolPos the heading points back toward it, without
                // turning the model, which keeps the wander close.
                if (Vector2.Distance(transform.position, patrolPos) > 1)

                {

                    ranV = (patrolPos - transform.position).normalized;

                }



                transform.position += ranV * speed * Time.deltaTime;

            }



        }

    }



    /// <summary>
    /// These fields keep Flash's search state across its recursive calls: grid cell x and y, loop
    /// counters i and j, and the sorted corner distances.
    /// </summary>
    int i;

    int j;

    int jInitialize;

    int x;

    int y;

    float farestRU, farestLU, farestRD, farestLD;

    float farest;

    List<float> sort = new List<float>();

    bool isIni;

    int curIndex;

    private void Flash()

    {

        if (!isIni)

        {

            isIni = true;



            // Converts the position to grid indices by rounding the offset from Grid.mapOrigin in
            // block units.
            x = Mathf.RoundToInt((transform.position.x - Grid.mapOrigin.x) / CreateMapManage.blockDiameter);

            y = Mathf.RoundToInt((transform.position.y - Grid.mapOrigin.y) / CreateMapManage.blockDiameter);



            farestRU = Vector2.Distance(Pathing.NoteArray[x, y].worldPos + new Vector3(flashDis * CreateMapManage.blockDiameter, flashDis * CreateMapManage.blockDiameter), GM_L.player.position);

            farestLU = Vector2.Distance(Pathing.NoteArray[x, y].worldPos + new Vector3(-flashDis * CreateMapManage.blockDiameter, flashDis * CreateMapManage.blockDiameter), GM_L.player.position);

            farestRD = Vector2.Distance(Pathing.NoteArray[x, y].worldPos + new Vector3(flashDis * CreateMapManage.blockDiameter, -flashDis * CreateMapManage.blockDiameter), GM_L.player.position);

            farestLD = Vector2.Distance(Pathing.NoteArray[x, y].worldPos + new Vector3(-flashDis * CreateMapManage.blockDiameter, -flashDis * CreateMapManage.blockDiameter), GM_L.player.position);

            // Sorted ascending, so index 3 holds the corner farthest from the player and lower
            // indices are tried next.
            sort = new List<float>() {farestLD, farestLU, farestRD, farestRU };

            sort.Sort();

            curIndex = 3;

            farest = sort[curIndex];

        }



        // The chosen distance is matched back to its corner to get the sign of each step.
        if (farest == farestRU)

        {

            i = flashDis;

            j = flashDis;

            jInitialize = flashDis;

        }

        else if (farest == farestLU)

        {

            i = -flashDis;

            j = flashDis;

            jInitialize = flashDis;

        }

        else if (farest == farestRD)

        {

            i = flashDis;

            j = -flashDis;

            jInitialize = -flashDis;

        }

        else if (farest == farestLD)

        {

            i = -flashDis;

            j = -flashDis;

            jInitialize = -flashDis;

        }



        // Scans from the corner inward, stopping short of row and column zero. Example: flashDis 2
        // toward RU checks (x+2,y+2), (x+2,y+1), (x+1,y+2), then (x+1,y+1).
        while (i != 0)

        {

            j = jInitialize;

            while (j != 0)

            {

                // Cells outside NoteArray are skipped.
                if (j + y < 0 || i + x < 0 || j + y > Pathing.NoteArray.GetUpperBound(1) || i + x > Pathing.NoteArray.GetUpperBound(0))

                {

                    ForJ();

                    continue;

                }

                // The first cell whose type is not 1 becomes the destination, and patrolPos moves
                // there.
                if (Pathing.NoteArray[i + x, j + y].type != 1)

                {

                    transform.position = Pathing.NoteArray[i + x, j + y].worldPos;

					patrolPos = transform.position;

                    isIni = false;

                    return;

                }

                ForJ();

            }

            ForI();

        }



        // This quadrant had no usable cell, so Flash recurses with the next-farthest corner.
        curIndex--;

        if (curIndex >= 0)

        {

            farest = sort[curIndex];

            Flash();

        }

        else

        {

            // No corner had a cell, so the next flash measures the corners again.
            isIni = false;

            print("找不到传送点，没有考虑会有这种情况出现");

        }

    }



    /// <summary>
    /// Steps i one toward zero and leaves it at zero; ForJ does the same for j.
    /// </summary>
    void ForI()

    {

        if (i < 0)

        {

            i++;

        }

        else if (i > 0)

        {

            i--;

        }

    }



    void ForJ()

    {

        if (j < 0)

        {

            j++;

        }

        else if (j > 0)

        {

            j--;

        }

    }

}
