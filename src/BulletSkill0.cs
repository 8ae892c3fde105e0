/*
 * Poisons whatever a bullet hits, with a strength equal to the weapon's skill level. Start reads
 * that level from the Bullet or EnemyBullet on the same object. The trigger handler then starts
 * OnPoison on the target, keyed by "poison" in its curEffects, so one target never runs two
 * poisons at once.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 子弹技能，诅咒
/// </summary>
public class BulletSkill0 : MonoBehaviour
{
    private float time = 3;//诅咒的时间
    private float damage = 1;//诅咒的数量
    private float rate = 0.1f;//伤害的速率
    private string effect = "poison";//诅咒的字符串效果

    private void Start()
    {
        // A bullet tagged neither way keeps the default damage of 1; otherwise damage equals the
        // skill level, e.g. level 3 gives 3.
        if (transform.tag == "PlayerBullet")
        {
            Bullet b = transform.GetComponent<Bullet>();
            int level = b.wea.bulletSkillLevel;//技能等级
            damage = level;
        }
        else if (transform.tag == "EnemyBullet")
        {
            EnemyBullet eb = transform.GetComponent<EnemyBullet>();
            int level = eb.wea.bulletSkillLevel;
            damage = level;
        }
    }

    /// <summary>
    /// 诅咒对玩家/敌人造成伤害
    /// </summary>
    /// <param name="c"></param>
    private void OnTriggerEnter2D(Collider2D c)
    {
        if (transform.tag == "EnemyBullet")
        {
            if (c.tag == "Player" && GM_L.canAttackPlayer)
            {
                PlayersBase p = c.GetComponent<PlayersBase>();
                // A repeat hit stops the running coroutine and starts a fresh one, so the poison
                // restarts rather than stacks.
                if (p.curEffects.ContainsKey(effect))//如果已经有这种状态就先停止前一个效果
                {
                    p.StopCoroutine(p.curEffects[effect]);
                    p.curEffects.Remove(effect);
                }
                p.curEffects.Add(effect, p.StartCoroutine(p.OnPoison(damage, time, rate, effect)));//添加诅咒效果
            }
        }
        else
        {
            // Any bullet not tagged EnemyBullet, including an untagged one, takes this branch.
            if (c.tag == "Enemy")
            {
                EnemyBase p = c.GetComponent<EnemyBase>();
                if (p.curEffects.ContainsKey(effect))//如果已经有这种状态就先停止前一个效果
                {
                    p.StopCoroutine(p.curEffects[effect]);
                    p.curEffects.Remove(effect);
                }
                p.curEffects.Add(effect, p.StartCoroutine(p.OnPoison(damage, time, rate, effect)));//添加诅咒效果
            }
        }
    }
}
