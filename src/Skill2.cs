/*
 * Fires a burst of player bullets from the player's BulletCreatePos. OnSkill first collects
 * enemies within maxLockDistance that have no obstacle-layer collider between them and the player,
 * then cycles the burst over those targets; with no target it fires along the movement stick's
 * last direction instead. With only Weapon0 present, every shot uses its weapon; with Weapon1
 * present, shots alternate between both weapons' bullet prefabs. Every spawned bullet is added to
 * GM_L.restartAllBreaks.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class Skill2 : Skill
{
    private WeaponSelecting ws0, ws1;
    private Transform bulletTran;
    private int maxBulletNum;
    private GameObject bulletPre0, bulletPre1;

    private float maxLockDistance = 5;
    /// <summary>
    /// Layer mask for layer 8 only, used for the line-of-sight test.
    /// </summary>
    private int obstacle = 1 << 8;

    private float shotInterval = 0.2f;

    public override void Start()
    {
        this.skillTime = 0f;
        this.cdTime = 20 - GameInformation.skillLevels[GameInformation.currentCharacter];
        // Integer division: level 5 gives 4 + 1 = 5 bullets, and level 2 gives 4.
        this.maxBulletNum = 4 + (GameInformation.skillLevels[GameInformation.currentCharacter] / 3);

        base.Start();

        this.ws0 = GameObject.Find("Canvas/Weapon0").GetComponent<WeaponSelecting>();
        // GameObject.Find returns null for a missing or inactive Weapon1, which leaves ws1 null
        // and selects the single-weapon paths in OnSkill.
        GameObject go1 = GameObject.Find("Canvas/Weapon1");
        if (go1 != null)
        {
            this.ws1 = go1.GetComponent<WeaponSelecting>();
        }
    }
    public override IEnumerator OnSkill(float tempSkillTime, float tempCD)
    {
        skill.interactable = false;
        this.StartCoroutine(Universal.ToCountDown(tempCD, cdSlider, delegate { skill.interactable = true; }));

        // Waits one frame before looking up the spawn transform, which is then reused for the
        // whole burst.
        yield return 0;
        this.bulletTran = GM_L.player.Find("BulletCreatePos").transform;

        List<Transform> lockEnemy = new List<Transform>();
        Vector3 v;
        foreach (EnemyBase tempEB in GM_L.enemys)
        {
            if (tempEB.transform == null)
            {
                continue;
            }
            v = (tempEB.transform.position - GM_L.player.position).normalized;
            float d = Vector2.Distance(tempEB.transform.position, GM_L.player.position);

            if (d < this.maxLockDistance)
            {
                // The cast starts half a unit toward the enemy with a 0.1 radius, and any obstacle
                // hit along distance d blocks the lock.
                RaycastHit2D rh2d = Physics2D.CircleCast(GM_L.player.position + v * 0.5f, 0.1f, v, d, obstacle);
                if (!rh2d)
                {
                    lockEnemy.Add(tempEB.transform);
                }
            }
        }
        if (lockEnemy.Count > 0)
        {
            this.bulletPre0 = Resources.Load<GameObject>("Bullets/PlayerBulletPre" + ws0.curWea.weaponType);
            if (this.ws1 == null)
            {
                // Targets are taken round-robin: 5 bullets over 2 targets go to targets 0, 1, 0,
                // 1, 0.
                for (int i = 0; i < this.maxBulletNum; i++)
                {
                    // Targets destroyed after locking compare equal to null and are skipped, and
                    // no replacement shot is fired.
                    if (lockEnemy[i % lockEnemy.Count] == null)
                    {
                        continue;
                    }
                    // The direction is computed before the wait, so the shot aims where the target
                    // was shotInterval seconds earlier.
                    v = (lockEnemy[i % lockEnemy.Count].transform.position - GM_L.player.position).normalized;

                    yield return new WaitForSeconds(this.shotInterval);

                    GameObject go = Instantiate(this.bulletPre0, this.bulletTran.position, Quaternion.identity);
                    GM_L.restartAllBreaks.Add(go);
                    Bullet b = go.GetComponent<Bullet>();

                    b.Initialize(ws0.curWea, v, false);
                }
            }
            else
            {
                this.bulletPre1 = Resources.Load<GameObject>("Bullets/PlayerBulletPre" + ws1.curWea.weaponType);

                // Each iteration fires one bullet per weapon, so 5 bullets with two weapons become
                // 2 pairs, 4 bullets in total.
                for (int i = 0; i < this.maxBulletNum / 2; i++)
                {
                    if (lockEnemy[i % lockEnemy.Count] == null)
                    {
                        continue;
                    }
                    v = (lockEnemy[i % lockEnemy.Count].transform.position - GM_L.player.position).normalized;

                    GameObject go = Instantiate(this.bulletPre0, this.bulletTran.position, Quaternion.identity);
                    GM_L.restartAllBreaks.Add(go);
                    Bullet b = go.GetComponent<Bullet>();
                    b.Initialize(ws0.curWea, v, false);

                    yield return new WaitForSeconds(this.shotInterval);

                    GameObject go1 = Instantiate(this.bulletPre1, this.bulletTran.position, Quaternion.identity);
                    GM_L.restartAllBreaks.Add(go1);
                    Bullet b1 = go1.GetComponent<Bullet>();
                    b1.Initialize(ws1.curWea, v, false);

                    yield return new WaitForSeconds(this.shotInterval);
                }
            }
        }
        else
        {
            this.bulletPre0 = Resources.Load<GameObject>("Bullets/PlayerBulletPre" + ws0.curWea.weaponType);

            // lastUnitV is read for every shot, so turning during the burst changes the direction
            // of later bullets.
            MoveStrick ms = GameObject.Find("Canvas/MoveStrick").GetComponent<MoveStrick>();

            if (this.ws1 == null)
            {
                for (int i = 0; i < this.maxBulletNum; i++)
                {
                    v = ms.lastUnitV;

                    yield return new WaitForSeconds(this.shotInterval);

                    GameObject go = Instantiate(this.bulletPre0, this.bulletTran.position, Quaternion.identity);
                    GM_L.restartAllBreaks.Add(go);
                    Bullet b = go.GetComponent<Bullet>();

                    b.Initialize(ws0.curWea, v, false);
                }
            }
            else
            {
                this.bulletPre1 = Resources.Load<GameObject>("Bullets/PlayerBulletPre" + ws1.curWea.weaponType);

                for (int i = 0; i < this.maxBulletNum / 2; i++)
                {

                    v = ms.lastUnitV;

                    GameObject go = Instantiate(this.bulletPre0, this.bulletTran.position, Quaternion.identity);
                    GM_L.restartAllBreaks.Add(go);
                    Bullet b = go.GetComponent<Bullet>();
                    b.Initialize(ws0.curWea, v, false);

                    yield return new WaitForSeconds(this.shotInterval);

                    GameObject go1 = Instantiate(this.bulletPre1, this.bulletTran.position, Quaternion.identity);
                    GM_L.restartAllBreaks.Add(go1);
                    Bullet b1 = go1.GetComponent<Bullet>();
                    b1.Initialize(ws1.curWea, v, false);

                    yield return new WaitForSeconds(this.shotInterval);
                }
            }
        }
    }
}
