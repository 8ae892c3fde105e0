/*
 * A door that breaks only when it and its linkDoor are both hit by player bullets within breakTime
 * of each other. Each hit restarts a 0.5 second window in ReadyBreak. During that window the door
 * destroys itself once its partner is hit or gone, and when the window ends isHit is cleared.
 */
using UnityEngine;
using System.Collections;

public class TwoBreakDoor : CanBreak {
    public int ID;
    public TwoBreakDoor linkDoor;
    public static bool isAppear = false;
    public bool isHit = false;
    public bool isLink = false;

    private float breakTime = 0.5f;

    public override void Start() {
        isAppear = true;
        GM_L.twoBreakDoors.Add(this);
    }
    /// <summary>
    /// Left empty, so damage passed through OnDamage has no effect on this door.
    /// </summary>
    public override void OnDamage(float tempDamage) {

    }
    private void OnTriggerEnter2D(Collider2D c) {
        if (c.tag == "PlayerBullet") {
            this.isHit = true;
            this.StopAllCoroutines();
            base.StartCoroutine(this.ReadyBreak());
        }
    }
    private IEnumerator ReadyBreak() {
        bool timeOver = false;
        base.StartCoroutine(Universal.ToCountDown(this.breakTime, delegate {
            timeOver = true;
        }));
        while (!timeOver) {
            yield return 0;
            if (this.linkDoor == null) {
                this.UpdateNoteArray();
                GM_L.twoBreakDoors.Remove(this);
                Destroy(this.gameObject);
            }else if (this.linkDoor.isHit) {
                this.UpdateNoteArray();
                GM_L.twoBreakDoors.Remove(this);
                Destroy(this.gameObject);
            }
        }
        this.isHit = false;
    }
}
