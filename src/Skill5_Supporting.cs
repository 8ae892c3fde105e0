/*
 * Runs a temporary turret for the given time. At most once every rate seconds, it looks for
 * enemies on layer 10 within radius and fires a NoWeaBullet with the given damage toward the
 * nearest one. When the time is up, it unregisters and destroys itself.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Skill5_Supporting : MonoBehaviour {
    public float radius = 4;

    private GameObject bulletPre;
    private float damage,rate;
    private int enemyMask = 1 <<10;
    private bool canAttack = true;

    public IEnumerator OnSkill(float tempSkillTime, float tempRate, float tempDamage)
    {
        this.damage = tempDamage;
        this.rate = tempRate;

        this.bulletPre = Resources.Load<GameObject>("Bullets/PlayerBulletPreNoWea");

        bool isSkill = true;
        this.StartCoroutine(Universal.ToCountDown(tempSkillTime, delegate {
            isSkill = false;
        }));

        while (isSkill)
        {
            yield return 0;
            if (this.canAttack)
            {
                this.canAttack = false;

                // The interval restarts even when no enemy is found, so the next search happens
                // rate seconds later.
                this.StartCoroutine(Universal.ToCountDown(this.rate, delegate {
                    this.canAttack = true;
                }));

                // A zero direction makes the circle cast act as an overlap test around this
                // object.
                RaycastHit2D[] rh2ds = Physics2D.CircleCastAll(this.transform.position,this.radius,Vector2.zero,Mathf.Infinity,this.enemyMask);

                if (rh2ds.Length == 0)
                    continue;

                List<Transform> transList = new List<Transform>();
                foreach (RaycastHit2D tempT in rh2ds)
                {
                    transList.Add(tempT.transform);
                }
                Transform nearest = Universal.GetTheNearest(transList.ToArray(),this.transform);
                GameObject go = Instantiate(this.bulletPre, this.transform.position, Quaternion.identity);

                GM_L.restartAllBreaks.Add(go);
                GM_L.playerBullets.Add(go);

                go.GetComponent<NoWeaBullet>().Initialize(this.damage,(nearest.position - this.transform.position).normalized);
            }
        }
        // Removed from the list before destruction, so restartAllBreaks holds no entry for the
        // destroyed object.
        GM_L.restartAllBreaks.Remove(this.gameObject);
        Destroy(this.gameObject);
    }
}
