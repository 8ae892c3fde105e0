/*
 * Drives the player's Animator from the movement stick's drag state and from health, and gives
 * both bullet sticks a reference to itself; OnFire sets the Fire trigger.
 */
using UnityEngine;

public class Player_Ani : PlayersBase
{
    protected Animator ani;

    // Use this for initialization
    public override void Start ()
    {
	    // Base Start must run first because it looks up the bs0 and bs1 used below.
	    base.Start();
        this.ani = this.transform.GetComponent<Animator>();

        bs0.player_Ani = this;
        bs1.player_Ani = this;
	}
	
	// Update is called once per frame
	void Update ()
    {
        if (ms.isDrag)
            ani.SetBool("Move", true);
        else
            ani.SetBool("Move", false);
	    if(hp<=0){
            ani.SetBool("Die", true);
        }
	}
    public virtual void OnFire(BulletStrick _bs)
    {
        this.ani.SetTrigger("Fire");
    }
}
