/*
 * Replaces the single Fire trigger with FireLeft or FireRight, chosen by the name of the stick
 * passed in; any other name sets no trigger.
 */
using UnityEngine;

public class Player0_Ani : Player_Ani
{
    public override void OnFire(BulletStrick _bs)
    {
        if (_bs.transform.name == "BulletStrick0")
        {
            this.ani.SetTrigger("FireLeft");
        }
        else if (_bs.transform.name == "BulletStrick1")
        {
            this.ani.SetTrigger("FireRight");
        }
    }

}
