/*
 * Applies a negative OnPoison to the shooter, not the target, when one of its bullets lands, under
 * the "addHp" effect key. Start sets the amount to minus the weapon's skill level, e.g. level 2
 * gives -2.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 子弹技能，虚弱
/// </summary>
public class BulletSkill1 : MonoBehaviour
{
    /// <summary>
    /// Stays 0 on a bullet tagged neither way.
    /// </summary>
    private float damage;//虚弱减弱的数量
    private float time = 2;//持续时间
    private float rate = 0.1f;//减伤的速率
    private string effect = "addHp";//效果标记符用于区分效果

    private void Start()
    {
        if (transform.tag == "PlayerBullet")
        {
            Bullet b = transform.GetComponent<Bullet>();
            int level = b.wea.bulletSkillLevel;
            damage = -level;
        }
        else if (transform.tag == "EnemyBullet")
        {
            EnemyBullet eb = transform.GetComponent<EnemyBullet>();
            int level = eb.wea.bulletSkillLevel;
            damage = -level;
        }
    }

    /// <summary>
    /// 因为数值为负直接使用持续伤害，效果要一样
    /// </summary>
    /// <param name="c"></param>
    private void OnTriggerEnter2D(Collider2D c)
    {

        if (transform.tag == "EnemyBullet")
        {
            // The player must be hit and attackable, but the effect goes to the enemy that fired
            // the bullet.
            if (c.tag == "Player" && GM_L.canAttackPlayer)
            {
                EnemyBullet e = transform.GetComponent<EnemyBullet>();
                if (e.curEnemy == null)//如果虚弱的发起者不存在就不进行计算
                {
                    return;
                }
                // A repeat hit replaces the running effect and starts it again with time 2.
                if (e.curEnemy.curEffects.ContainsKey(effect))
                {
                    e.curEnemy.StopCoroutine(e.curEnemy.curEffects[effect]);
                    e.curEnemy.curEffects.Remove(effect);
                }
                e.curEnemy.curEffects.Add(effect, e.curEnemy.StartCoroutine(e.curEnemy.OnPoison(damage, time, rate, effect)));
            }
        }
        else
        {
            if(c.tag == "Enemy")
            {
                // Hitting an enemy applies the effect to GM_L.playerBase rather than to the struck
                // enemy.
                PlayersBase p = GM_L.playerBase;
                if (p.curEffects.ContainsKey(effect))
                {
                    p.StopCoroutine(p.curEffects[effect]);
                    p.curEffects.Remove(effect);
                }
                p.curEffects.Add(effect, p.StartCoroutine(p.OnPoison(damage, time, rate, effect)));
            }
        }
    }
}
