/*
 * Explosive map object: once damage drops its hit points to zero or below, it spawns the BombBoom
 * prefab and deals its damage to enemies and, when GM_L.canAttackPlayer allows, the player within
 * a circle around it.
 */
using System;
using UnityEngine;

public class Bomb : CanBreak
{
	/// <summary>
	/// 1.28 is two CreateMapManage.blockDiameter cells of 0.64, which is the reach of the blast.
	/// </summary>
	private float radius = 1.28f;
	private int enemyMask = 1 << 10;	//敌人层
	public float damage = 50f;
	public float boomDis = 2f;

	public override void OnDamage(float tempDamage)
	{
		base.OnDamage(tempDamage);
		if(hp <= 0f)
		{
			Instantiate(Resources.Load("Prefabs/BombBoom"), transform.position, Quaternion.identity);
			// The GM_L.enemys loop skips the enemies that the enemy layer hits, so none is damaged twice.
			var hits = Physics2D.CircleCastAll (transform.position, radius, Vector2.zero, float.PositiveInfinity, enemyMask);
			foreach (var hit in hits) {
				hit.transform.GetComponent<EnemyBase> ().OnDamage (damage);
			}

			if (Vector2.Distance (GM_L.player.position, transform.position) <= radius) {
				if (GM_L.canAttackPlayer) {
					GM_L.playerBase.OnDamage (damage);
				}
			}

			foreach (var x in GM_L.enemys) {
				if (x != null && Vector2.Distance (x.transform.position, transform.position) <= radius && !Array.Exists (hits, hit => hit.transform == x.transform)) {
					x.OnDamage (damage);
				}
			}
		}
	}
}
