/*
 * Turns a joystick drag into firing and steering a bullet. The first drag past the stick radius in
 * a hold spends ammo, starts the fire-rate and control-time countdowns, spawns the bullet and
 * takes its Bullet component. Update then steers that bullet from the stick each frame until the
 * drag ends or control time runs out. After that the bullet gets its last direction and flies on
 * its own, and canShoot, canControl and isRate together gate the next shot.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;
//子弹ui
public class BulletStrick : MyJoyStrick {
	public WeaponSelecting ws;
	public Weapon wea;
	public GameObject bulletPre;
	public Transform bulletCreateTrans;
	public Vector2 bulletCreatePos;
	public GameObject bulletInstance;
	public float initialAngle;
	public Vector2 lastUnitV;
	public float speed=0.02f;
	public float cantControlSpeed=0.04f;
	public Bullet b;
	public bool isRate=true;
	public bool canShoot=true;
	public bool canControl=true;
	public Coroutine controlCor;
	public Player_Ani player_Ani;
	public AudioClip[] sounds;
	public AudioSource au;
	/// <summary>
	/// Set on the first outside-radius drag event and cleared in OnEndDrag, so one hold fires at
	/// most one bullet.
	/// </summary>
	bool isHold=false;
	public override void Start () {
		base.Start();
	}
	void Update(){
		if(bulletCreateTrans!=null)
		{
		bulletCreatePos=bulletCreateTrans.position;}
		if(bulletInstance!=null){
			if(canControl)
			{
				canShoot=false;
				if(isDrag){
					bulletInstance.transform.eulerAngles=new Vector3(0,0,initialAngle-angle);
					// The bullet moves a fixed speed per frame; the step is not scaled by frame
					// time.
					bulletInstance.transform.position+=(Vector3)unitV*speed;
					lastUnitV=unitV;
				}else{
					// Releasing the stick ends control; on the next frame the else branch
					// re-enables shooting and passes lastUnitV to the bullet.
					canControl=false;
				}
			}else{
				canShoot=true;
				b.lastUnitV=lastUnitV;
				b.canControl=false;
			}
		}
	}
	public override void OnDrag (PointerEventData eventData)
	{
			base.OnDrag (eventData);
			if(isOutRadius&&!isHold)
			{
				isHold=true;
				// A negative maxCapacity lets the weapon fire even with an empty magazine.
				if(wea.nowCapacity>0||wea.maxCapacity<0)
				{	
					if(canShoot&&isRate)
					{
						// With this jewelry slot set, no ammo is spent when IsPossible(0.4f)
						// returns true.
						if(GameInformation.jewelrys[2] == 1){
							if(!Universal.IsPossible(0.4f)){
								wea.nowCapacity-=1;
							}
						}else{
							wea.nowCapacity-=1;
						}
						
						ws.UpdateCurButtleNum();
						TellAllEnemyPlayerAttack();
						canControl=true;
						isRate=false;
						canShoot=false;
						StartCoroutine(Universal.ToCountDown(wea.rate,ws.cd,()=>{isRate=true;}));
						try {
							// Cancels the previous shot's control countdown, so it cannot call
							// BulletSetting and cut the new bullet's control short.
							StopCoroutine(controlCor);
						}
						catch {}
						controlCor=StartCoroutine(Universal.ToCountDown(wea.controlTime,BulletSetting));
						player_Ani.OnFire(this);
						//创建子弹
						bulletInstance=Instantiate(bulletPre,bulletCreatePos,
						Quaternion.identity);
						au=gameObject.GetComponent<AudioSource>();
						if(wea.weaponType == Weapons._weapons[0].weaponType){
							au.clip=sounds[0];
						}else if(wea.weaponType == Weapons._weapons[1].weaponType){
							au.clip=sounds[1];
						}else if(wea.weaponType == Weapons._weapons[2].weaponType){
							au.clip=sounds[2];
						}
						au.Play();
						if(wea.bulletSkill!="null"){
							var type=Type.GetType(wea.bulletSkill);
							bulletInstance.AddComponent(type);
						}
						GM_L.playerBullets.Add(bulletInstance);
						GM_L.restartAllBreaks.Add(bulletInstance);
						// Releases the previous bullet with its last direction before b is pointed
						// at the new one.
						if(b!=null){
							b.lastUnitV=lastUnitV;
							b.canControl=false;
						}
						b=bulletInstance.GetComponent<Bullet>();
						b.bStrick=this;b.wea=wea;
						initialAngle=bulletInstance.transform.eulerAngles.z;
					}
				}
			}
	}
	public override void OnEndDrag (PointerEventData eventData)
	{
		isHold=false;
		base.OnEndDrag (eventData);
	}
	public void BulletSetting(){
		canControl=false;
		if(b!=null){
		b.lastUnitV=lastUnitV;
		b.canControl=false;}
		canShoot=true;
	}
	void TellAllEnemyPlayerAttack(){
		foreach (var tempEb in GM_L.enemys)
		{
			tempEb.ListenPlayerAttack();
		}
	}
}
