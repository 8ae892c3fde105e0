/*
 * Alternates a trap between four idle seconds and two attack seconds. OnState polls each frame,
 * and isStartTime keeps each phase to a single countdown; the countdown callback flips isAttack
 * and clears isStartTime, which starts the next phase. The collider is enabled only while
 * attacking. During that time, triggers damage enemies and breakable objects, and damage the
 * player while GM_L.canAttackPlayer is true.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Spikeweed : MonoBehaviour {
    /// <summary>
    /// Starts false, so the first phase is idle.
    /// </summary>
    private bool isAttack = false;
    private bool isStartTime = false;

    private Collider2D c2d;
    private Animator ani;

    private float attackTime = 2;
    private float idleTime = 4;
    private float damage = 10;

    private void Start() {
        this.ani = this.transform.GetComponent<Animator>();
        this.c2d = this.transform.GetComponent<Collider2D>();
        base.StartCoroutine(this.OnState());
    }
    private IEnumerator OnState() {
        while (true) {
            yield return 0;
            if (this.isAttack) {
                if (!this.isStartTime) {
                    this.isStartTime = true;
                    base.StartCoroutine(Universal.ToCountDown(this.attackTime, delegate {
                        this.isAttack = false;
                        this.isStartTime = false;
                    }));
                    this.c2d.enabled = true;
                    // The red sprite and the Attack animation mark the active phase, and the idle
                    // branch restores white.
                    SpriteRenderer sr = this.transform.GetComponent<SpriteRenderer>();
                    sr.color = Color.red;
                    ani.SetBool("Attack",true);
                }
            } else {
                if (!this.isStartTime) {
                    this.isStartTime = true;
                    base.StartCoroutine(Universal.ToCountDown(this.idleTime, delegate {
                        this.isAttack = true;
                        this.isStartTime = false;
                    }));
                    this.c2d.enabled = false;
                    SpriteRenderer sr = this.transform.GetComponent<SpriteRenderer>();
                    sr.color = Color.white;
                    ani.SetBool("Attack",false);
                }
            }
        }
    }
    private void OnTriggerEnter2D(Collider2D c) {
        if (c.tag == "Enemy") {
            c.GetComponent<EnemyBase>().OnDamage(this.damage);
        }
        // Each tag is checked on its own, so a Player-tagged collider is damaged only while
        // attacks on the player are allowed.
        if (c.tag == "Player" && GM_L.canAttackPlayer) {
            c.GetComponent<PlayersBase>().OnDamage(this.damage);
        }
        if (c.tag == "CanBreak") {
            c.GetComponent<CanBreak>().OnDamage(this.damage);
        }
    }
}
