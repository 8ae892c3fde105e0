/*
 * Sets up the player at scene start and handles its health and timed effects. Start reads the
 * current character's starting health, keeps it as the maximum, publishes this object through
 * GM_L, and points the camera, movement stick and both bullet sticks at this transform. OnDamage
 * changes health and shows a floating health bar that is created on the first hit and reused
 * afterwards. OnPoison and OnAddSpeed run until a countdown callback clears their flag, then
 * remove their curEffects entry by the given key.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PlayersBase : MonoBehaviour
{
    public float modleAngle;
    public GameObject hpPre;
    public GameObject curHpGO;
    public HpDisplay hd;

    protected MoveStrick ms;
    protected BulletStrick bs0, bs1;
    protected CameraFollowing cf;

    public float hp;
    public float maxHp;
    public Dictionary<string, Coroutine> curEffects = new Dictionary<string, Coroutine>();

    public virtual void Start()
    {
        // maxHp is copied from this value below, so the player starts at full health.
        this.hp = GameInformation.hps[GameInformation.currentCharacter];
        this.hpPre = Resources.Load<GameObject>("UI/HpPre");
        this.maxHp = this.hp;

        GM_L.player = this.transform;
        GM_L.playerBase = this;

        this.cf = Camera.main.GetComponent<CameraFollowing>();
        this.cf.playerTrans = this.transform;

        this.ms = GameObject.Find("Canvas/MoveStrick").GetComponent<MoveStrick>();
        this.ms.player = this.gameObject.transform;

        this.bs0 = GameObject.Find("Canvas/BulletStrick0").GetComponent<BulletStrick>();
        bs0.bulletCreateTrans = this.transform.Find("BulletCreatePos").transform;
        // Found through transform.Find rather than GameObject.Find, which lets the second stick be
        // located even while it is inactive.
        this.bs1 = GameObject.Find("Canvas").transform.Find("BulletStrick1").GetComponent<BulletStrick>();
        bs1.bulletCreateTrans = this.transform.Find("BulletCreatePos").transform;
    }
    public virtual void OnDamage(float tempDamage)
    {
        if (this.curHpGO == null)
        {
            this.hp -= tempDamage;
            // Negative damage heals, and the clamp keeps health at or below maxHp: with maxHp 100,
            // hp 95 and damage -10, hp becomes 105 and is clamped to 100.
            if (this.hp > this.maxHp)
                this.hp = this.maxHp;

            this.curHpGO = Instantiate(this.hpPre);

            this.hd = this.curHpGO.GetComponent<HpDisplay>();

            this.hd.Initialize(this.transform, this.maxHp);
            // Stopping the bar's coroutines first leaves only one Follow running per hit.
            this.hd.StopAllCoroutines();
            this.hd.StartCoroutine(this.hd.Follow(tempDamage));
        }
        else
        {
            this.hp -= tempDamage;
            if (this.hp > this.maxHp)
                this.hp = this.maxHp;

            this.hd.gameObject.SetActive(true);
            this.hd.StopAllCoroutines();
            this.hd.StartCoroutine(this.hd.Follow(tempDamage));
        }

    }
	public IEnumerator OnPoison(float tempDamage, float tempTime, float tempRate, string tempEffect)
    {
        bool isSkill = true;
        this.StartCoroutine(Universal.ToCountDown(tempTime, delegate {
            isSkill = false;
        }));

        float tempT = tempRate;
        while (isSkill)
        {
            // Unscaled time keeps ticks at real-time rate even while Time.timeScale is lowered;
            // with tempRate 0.5, damage lands every half real second.
            tempT -= Time.unscaledDeltaTime;
            if (tempT <= 0)
            {
                tempT = tempRate;
                OnDamage(tempDamage);
            }
            yield return 0;
        }
        this.curEffects.Remove(tempEffect);
    }
    public virtual IEnumerator OnAddSpeed(float tempTime, float tempAddSpeed, string tempEffect)
    {
        bool isSkill = true;
        this.StartCoroutine(Universal.ToCountDown(tempTime, delegate {
            isSkill = false;
        }));

        // MoveStrick.speed is static, so overlapping boosts add up and each coroutine subtracts
        // only its own amount when it ends.
        MoveStrick.speed += tempAddSpeed;

        while (isSkill)
        {
            yield return 0;
        }
        MoveStrick.speed -= tempAddSpeed;
        this.curEffects.Remove(tempEffect);
    }
}
