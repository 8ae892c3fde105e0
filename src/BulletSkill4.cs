/*
 * Gives the shooter a temporary speed boost through OnAddSpeed for 3 s when one of its bullets
 * lands, under the "addSpeed" key. Unlike the poison skills, a boost that is already running is
 * left alone, not restarted.
 */
using UnityEngine;

/// <summary>
/// 子弹技能，为敌人或自己添加加速度效果
/// </summary>
public class BulletSkill4 : MonoBehaviour
{
	private float addSpeed;//增加的速度

	private float time = 3;//持续的时间

	private string effect = "addSpeed";//和其他区分的效果符号

	private void Start()
	{
		if (transform.tag == "PlayerBullet")
		{
			Bullet b = transform.GetComponent<Bullet>();//子弹类型
			// Example: a player at level 2 gets 0.3 + 0.2 = 0.5, while an enemy at level 2 gets 1
			// + 0.4 = 1.4.
			addSpeed = 0.3f + b.wea.bulletSkillLevel * 0.1f;//速度增加的大小
		}
		else if (transform.tag == "EnemyBullet")
		{
			EnemyBullet eb = transform.GetComponent<EnemyBullet>();
			addSpeed = 1 + eb.wea.bulletSkillLevel * 0.2f;//速度增加的大小
		}
	}

    /// <summary>
    /// 强行增加速度
    /// 效果是输入一个增加的速度然后停留一段时间然后返回
    /// </summary>
    /// <param name="c"></param>
	private void OnTriggerEnter2D(Collider2D c)
	{
		if (transform.tag == "EnemyBullet")
		{
			if (c.tag == "Player" && GM_L.canAttackPlayer)
			{
				EnemyBullet e = transform.GetComponent<EnemyBullet>();
				// If the enemy that fired is gone, nothing happens.
				if (e.curEnemy == null)
				{
					return;
				}
				if (!e.curEnemy.curEffects.ContainsKey(effect))
				{
					e.curEnemy.curEffects.Add(effect, e.curEnemy.StartCoroutine(e.curEnemy.OnAddSpeed(time, addSpeed, effect)));
				}
			}
		}
		else
		{
			if (c.tag == "Enemy")
			{
				// The boost goes to the player, not to the enemy that was hit.
				PlayersBase p = GM_L.playerBase;
				if (!p.curEffects.ContainsKey(effect))
				{
					p.curEffects.Add(effect, p.StartCoroutine(p.OnAddSpeed(time, addSpeed, effect)));
				}
			}
		}
	}
}
