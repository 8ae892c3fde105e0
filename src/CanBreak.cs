/*
 * Base for destructible map objects: each hit lowers hp and shows a health bar that follows the
 * object, and at zero or below the object is destroyed, its Pathing.NoteArray cell is set to type
 * 0 and the static mapChange event fires.
 */
using System;
using UnityEngine;

public class CanBreak : MonoBehaviour
{
	public float hp;
	public float maxHp;
	public GameObject hpPre;
	public GameObject curHpGO;
	public HpDisplay hd;
	public static event EventHandler mapChange;

	public virtual void Start()
	{
		maxHp = hp;
		hpPre = Resources.Load<GameObject>("UI/HpPre");
	}

	public virtual void OnDamage(float tempDamage)
	{
		if (curHpGO == null) {
			hp -= tempDamage;
			curHpGO = Instantiate (hpPre);
			hd = curHpGO.GetComponent<HpDisplay> ();
			hd.Initialize (transform, maxHp);
			hd.StopAllCoroutines ();
			hd.StartCoroutine (hd.Follow (tempDamage));
		} else {
			hp -= tempDamage;
			hd.gameObject.SetActive (true);
			hd.StopAllCoroutines ();
			hd.StartCoroutine (hd.Follow (tempDamage));
		}
		if (hp <= 0f) {
			Destroy (gameObject);
			UpdateNoteArray ();
		}
	}

	public void UpdateNoteArray()
	{
		// World position to grid index, e.g. 1.28 past the map origin gives 1.28 / 0.64 = 2.
		int x = Mathf.RoundToInt ((transform.position.x - Grid.mapOrigin.x) / CreateMapManage.blockDiameter);
		int y = Mathf.RoundToInt ((transform.position.y - Grid.mapOrigin.y) / CreateMapManage.blockDiameter);
		Pathing.NoteArray [x, y].type = 0;
		if (mapChange != null) {
			mapChange (this, null);
		}
	}
}
