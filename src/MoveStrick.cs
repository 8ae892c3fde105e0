/*
 * Moves and turns the player from a joystick drag, at MoveStrick.speed units per second in the
 * stick's direction.
 */
using UnityEngine;
public class MoveStrick : MyJoyStrick {
	public Transform player;
	public Vector3 lastUnitV=Vector3.up;
	public static float speed=1;
	
	public override void Start () {
		base.Start();
	}
	void Update(){
		if(isDrag){
		// Unscaled time keeps movement independent of Time.timeScale.
		player.position+=(Vector3)unitV*speed*Time.unscaledDeltaTime;
		}
	}
	public override void OnDrag (UnityEngine.EventSystems.PointerEventData eventData)
	{
		base.OnDrag (eventData);
		player.eulerAngles=Universal.LookAt2D(unitV,GM_L.playerBase.modleAngle);
		lastUnitV=unitV;
	}
	public override void OnEndDrag (UnityEngine.EventSystems.PointerEventData eventData)
	{
		base.OnEndDrag (eventData);
	}
}
