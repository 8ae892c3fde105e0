/*
 * Makes a player bullet bounce from enemy to enemy. Start sets the bounce budget to the weapon's
 * penetrate value and the range to 3 plus the skill level, then starts a coroutine that moves the
 * bullet along lastV while it holds steering. Each enemy hit spends one bounce, picks the nearest
 * other enemy in range, and claims controlRight so Bullet.Update stops moving the bullet.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 子弹技能，弹射
/// </summary>
public class BulletSkill2 : MonoBehaviour
{
	private Bullet b;
	private float maxBounceDis = 3f;//最大弹射距离
	public int bounceNum;//弹射次数
	public Transform nearest;//最近的敌人
	public Vector3 lastV;//弹射方向向量

	private void Start()
	{
		if (transform.tag == "PlayerBullet")
		{
			b = transform.GetComponent<Bullet>();//获取子弹数据
			maxBounceDis += b.wea.bulletSkillLevel;//最大移动距离增加
			bounceNum = b.wea.penetrate;//最大弹射次数为子弹贯穿次数
			StartCoroutine(OnSkill());//技能实现
		}
	}

    /// <summary>
    /// 侧重于控制部分
    /// </summary>
    /// <returns></returns>
	IEnumerator OnSkill()
	{
		// The loop ends when the budget reaches zero, after which this component no longer moves
		// the bullet.
		while (bounceNum > 0)//当弹射次数大于0这个协程一直检测
		{
			yield return 0;
			if (!b.canControl && b.controlRight == "BulletSkill2")
			{
				transform.eulerAngles = Universal.LookAt2D(lastV, b.modelAngle);//子弹转向运动方向
				transform.position += lastV * b.cantControlSpeed * Time.deltaTime;
			}
		}
	}

    /// <summary>
    /// 侧重于弹射部分
    /// </summary>
    /// <param name="c"></param>
	private void OnTriggerEnter2D(Collider2D c)
	{
		if (transform.tag == "EnemyBullet")
		{
			return;
		}
		if (c.tag == "Enemy")
		{
			bounceNum--;
			nearest = null;//上次跳过的敌人为空，选择下一个弹射敌人
			float dis = 10;
			EnemyBase enemies = c.GetComponent<EnemyBase>();
			// The list is a copy, so removing the struck enemy leaves GM_L.enemys intact.
			List<EnemyBase> restEnemies = new List<EnemyBase>(GM_L.enemys.ToArray());//怪物列表
			restEnemies.Remove(enemies);//因为子弹撞击到现在的一个敌人所以将这个敌人剔除出剩余列表

            if(restEnemies.Count == 0)
            {
                return;
            }

            // The nearest remaining enemy inside maxBounceDis becomes the target.
            float tempDis = maxBounceDis;
			foreach (EnemyBase eb in restEnemies)//从剩余的敌人中搜索最近的位置
			{
				// Distance is measured from the struck enemy, but the new heading is taken from
				// the bullet's own position. Example: level 1 gives range 4; with enemies at 2.5
				// and 3.5, the one at 2.5 is picked.
				dis = Vector2.Distance(c.transform.position, eb.transform.position);
				if (dis < maxBounceDis && dis < tempDis)
				{
					nearest = eb.transform;
					tempDis = dis;
				}
			}
			if (nearest != null && tempDis < maxBounceDis)//如果当前有下一个飞行的目标位置，且小子弹最大移动距离
			{
				lastV = (nearest.position - transform.position).normalized;
				b.controlRight = "BulletSkill2";//该子弹方向的控制权有技能决定
			}
		}
	}
}
