/*
 * Shared base for enemies: it registers each enemy, scales its health and damage, tracks the
 * player, and handles damage, status effects, shooting and death. Start does the setup and calls
 * Initialize itself only for level-created enemies, not summoned ones. Initialize caches the
 * weapon, player, animator and bullet prefab, then starts Life and Playerlife. Life refreshes
 * unitV and enemyDistanceToPlayer every frame for subclass coroutines and calls Die once hp drops
 * to zero. Die unregisters the enemy, may drop a reward, stops all coroutines and destroys the
 * object after a short delay.
 */
using System.Collections;

using System.Collections.Generic;

using UnityEngine;



public class EnemyBase : MonoBehaviour
{
	/// <summary>
	/// Unit vector from this enemy toward the player, refreshed each frame by Life.
	/// </summary>
	public Vector3 unitV;

    public float speed;

    public GameObject hpPre;

    public GameObject curHpGO;

    public HpDisplay hd;

    public float modelAngle;



    public int weaponId;

    public Weapon wea;



    public float hp;

    public float maxHp;

    /// <summary>
    /// Seconds before canAttack turns true again after CreateBullet.
    /// </summary>
    public float reduceRate;



    public Transform player;

    public PlayersBase playerBase;

    public Animator ani;

    public Transform bulletTran;

    public float enemyDistanceToPlayer;



    public GameObject bulletPre;



    public bool isDizzy;



    /// <summary>
    /// Effect coroutines keyed by effect name; OnAddSpeed and OnPoison remove their key when they
    /// end.
    /// </summary>
    public Dictionary<string, Coroutine> curEffects = new Dictionary<string, Coroutine>();



    public float damage;



    /// <summary>
    /// Set by the summoning AI7 before Initialize; Die casts it to AI7.
    /// </summary>
    public EnemyBase summomer;

    public bool canAttack = true;

    public float rayRadius = 0.2f;



    public AudioSource au;

    public int soundID;



    public virtual void Start()

    {

        au = gameObject.GetComponent<AudioSource>();		

        GameObject mapMark = Instantiate(CreateMap._CreateMap.mapTagEnemy, transform.position, Quaternion.identity);

        mapMark.transform.SetParent(transform);

        hpPre = Resources.Load<GameObject>("UI/HpPre");

        GM_L.enemys.Add(this);

        // Level-created enemies initialize here. The mode multiplier runs after Initialize, so
        // maxHp is reset to the scaled hp.
        if (GM_L.isNextTimeCreate && summomer == null)

        {

            Initialize();

            if(GM_L.levelType == LevelType.Endless)

            {

                hp *= GM_L.hpAdd;

                maxHp = hp;

                damage *= GM_L.hpAdd;

            }

            else if(GM_L.levelType == LevelType.Challenge)

            {

                hp *= ChallengePoint.hpMultiple;

                maxHp = hp;

                damage *= ChallengePoint.hpMultiple;

            }

        }

        // Summoned enemies were initialized by their summoner, skip the mode multiplier and get
        // half health. Example: hp 300 after Initialize becomes 150, which is also the new maxHp.
        if (summomer != null)

        {

            GM_L.restartAllBreaks.Add(gameObject);

            hp /= 2;

            maxHp = hp;

        }

    }



    public virtual void Initialize()

    {

        wea = Weapons._weapons[weaponId];

        maxHp = hp;

        player = GM_L.player;

        playerBase = GM_L.playerBase;

        ani = transform.GetComponent<Animator>();

        // The bullet prefab is picked from Resources by weapon type.
        bulletPre = Resources.Load<GameObject>("Bullets/EnemyBulletPre" + wea.weaponType);

        bulletTran = transform.Find("BulletTran").GetComponent<Transform>();



        if(GM_L.levelType == LevelType.Default || GM_L.levelType == LevelType.Challenge)

        {

            AddHpAccordingLevel();

        }

        StartCoroutine(Life());

        StartCoroutine(Playerlife());

    }



    public void AddHpAccordingLevel()

    {

        // Health grows by id/addHpBase and damage by half that rate. Example: hp 100, damage 20,
        // level id 5 and addHpBase 10 give hp 150 and damage 25.
        hp += hp * GM_Map.curLevelInfo.id / GM_L.addHpBase;

        maxHp = hp;

        damage += damage * GM_Map.curLevelInfo.id / GM_L.addHpBase / 2;

    }



    public virtual void ListenPlayerAttack()

    {

    }



    public virtual IEnumerator Life()

    {

        while (hp > 0)

        {

            yield return 0;



            unitV = (player.position - transform.position).normalized;

            enemyDistanceToPlayer = Vector2.Distance(transform.position, player.position);

        }

        // Reached once hp is zero or less.
        Die();

    }



    public virtual void Die()

    {

        if (summomer != null)

        {

            ((AI7)summomer).summomList.Remove(this.gameObject);

            GM_L.restartAllBreaks.Remove(gameObject);

        }



        // With jewelrys[1] equal to 1 the reward drop chance is 40 percent; otherwise it is 20.
        if (GameInformation.jewelrys[1] == 1)

        {

            if (Universal.IsPossible(0.4f))

            {

                GameObject go = Instantiate(GM_L.rewardBulletPre, transform.position, Quaternion.identity);

                GM_L.restartAllBreaks.Add(go);

            }

        }

        else

        {

            if (Universal.IsPossible(0.2f))

            {

                GameObject go = Instantiate(GM_L.rewardBulletPre, transform.position, Quaternion.identity);

                GM_L.restartAllBreaks.Add(go);

            }

        }



        // Stops Life, Playerlife and any subclass coroutines started on this object.
        StopAllCoroutines();

        GM_L.killEnemyNum++;



        ani.SetBool("Move", false);

        ani.SetBool("Die", true);

        GM_L.enemys.Remove(this);

        // The collider goes at once so nothing hits the corpse; the object follows after 0.5
        // seconds while the Die animation plays.
        Destroy(GetComponent<Collider2D>());

        Destroy(gameObject, 0.5f);

    }



    public virtual IEnumerator Playerlife()

    {

        while (hp > 0)

        {

            yield return 0;

            if (playerBase.hp <= 0)

            {

                // When the player dies, every coroutine on this enemy stops, Life included, so it
                // freezes in place.
                StopAllCoroutines();

            }

        }



    }



    public virtual IEnumerator OnAddSpeed(float tempTime, float tempAddSpeed, string tempEffect)

    {

        bool isSkill = true;

        StartCoroutine(Universal.ToCountDown(tempTime, () => { isSkill = false; }));

        speed += tempAddSpeed;

        while (isSkill)

        {

            yield return 0;

        }

        // Subtracts exactly the amount it added, so overlapping boosts each undo only their own
        // part.
        speed -= tempAddSpeed;

        curEffects.Remove(tempEffect);

    }



    public virtual IEnumerator OnDizzy(float tempTime)

    {

        // Does nothing in the base beyond waiting a frame; subclasses override it.
        yield return 0;

    }



    public IEnumerator OnPoison(float tempDamage, float tempTime, float tempRate, string tempEffect)

    {

        bool isSkill = true;

        StartCoroutine(Universal.ToCountDown(tempTime, () => { isSkill = false; }));

        float tempT = tempRate;

        while (isSkill)

        {

            // Uses unscaled time, so ticks keep a real-time rate when the time scale changes; the
            // first tick comes only after tempRate has passed.
            tempT -= Time.unscaledDeltaTime;

            if (tempT <= 0)

            {

                tempT = tempRate;

                OnDamage(tempDamage);

            }

            yield return 0;

        }

        curEffects.Remove(tempEffect);



    }



    /// <summary>
    /// Negative damage heals, capped at maxHp. The first hit creates the health bar; later hits
    /// reactivate it and restart its Follow coroutine.
    /// </summary>
    public virtual void OnDamage(float tempDamage)

    {

        if (curHpGO == null)

        {

            hp -= tempDamage;

            if (hp > maxHp)

            {

                hp = maxHp;

            }

            curHpGO = Instantiate(hpPre);

            hd = curHpGO.GetComponent<HpDisplay>();

            hd.Initialize(transform, maxHp);

            hd.StopAllCoroutines();

            hd.StartCoroutine(hd.Follow(tempDamage));

        }

        else

        {

            hp -= tempDamage;

            if (hp > maxHp)

            {

                hp = maxHp;

            }

            hd.gameObject.SetActive(true);

            hd.StopAllCoroutines();

            hd.StartCoroutine(hd.Follow(tempDamage));

        }

    }



    public void CreateBullet(bool tempCanControl, Vector2 tempLastV, bool tempCanContinuousAttack = false, List<Note> tempNoteList = null, float tempAddControlTime = 0)

    {

        ani.SetTrigger("Fire");

        canAttack = false;

        if (!tempCanContinuousAttack)

        {

            // With continuous attack, canAttack stays false here and is left for the caller to
            // restore.
            StartCoroutine(Universal.ToCountDown(reduceRate, () => { canAttack = true; }));

        }

        GameObject go = Instantiate(bulletPre, bulletTran.position, Quaternion.identity);

        GM_L.restartAllBreaks.Add(go);



        // bulletSkill names a component type, resolved by reflection and added to the bullet,
        // unless it is the string "null".
        if (wea.bulletSkill != "null")

        {

            System.Type s = System.Type.GetType(wea.bulletSkill);

            go.AddComponent(s);

        }



        EnemyBullet eb = go.GetComponent<EnemyBullet>();

        // Unity's == reports a destroyed enemy as null, and then the bullet is left uninitialized.
        if(this == null)

        {

            print("null");

            return;

        }

        eb.Initialize(wea, tempLastV, player.transform, this, soundID);

        // Controlled bullets receive the note list and the extra control time.
        if (tempCanControl)

        {

            eb.StartCoroutine(eb.OnControl(tempNoteList, tempAddControlTime));

        }

        else

        {

            eb.StartCoroutine(eb.OutControl());

        }

    }

}
