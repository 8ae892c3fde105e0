/*
 * Holds a level's shared state in static fields and drives each match. Awake resets that state and
 * saves or restores ammo, and the map-created event sizes the minimap. One of three coroutines
 * (single level, endless waves or challenge) polls each frame until the enemy list empties or the
 * player's hp reaches zero, then shows the win or defeat panel and pays out gold and unlocks.
 * Spawned objects that a restart must clear go into restartAllBreaks, and OnReStart destroys them,
 * re-runs Awake and rebuilds the map.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
public class GM_L : MonoBehaviour {
    public static GM_L _GM_L;
    public static List<EnemyBase> enemys = new List<EnemyBase>();
    public static bool canAttackPlayer=true;//怪物是否能攻击玩家
    public static bool isRebound=false;//玩家子弹是否反弹
    public static List<GameObject> playerBullets=new List<GameObject>();
    public GameObject settingPanel;
    //---------------------------------------------------
    public static GameObject rewardBulletPre;
    public static List<WeaponSelecting> weaSelectings=new List<WeaponSelecting>();
    //---------------------------------------------------
    public static bool isGameOver=false;
    //---------------------------------------------------
    public static Text timeCountT;
    public static bool isTimeOver=false;
    public static GameObject winPenal;//胜利界面面板
    public static GameObject defeatPenal;//失败界面面板
    //---------------------------------------------------
    public static List<Incubator> incubators=new List<Incubator>();
    public static int difficultValue;
    public static float addHpBase=10;
    public static LevelType levelType;
    public static int killEnemyNum=0;
    /// <summary>
    /// Cleared in Awake; the wave coroutines set it after each spawned wave, and while it stays set
    /// they skip InitialEnemy and the hp scaling.
    /// </summary>
    public static bool isNextTimeCreate = false;
    public static float hpAdd;
    //---------------------------------------------------
    public static Transform player;
    public static PlayersBase playerBase;
    public static List<EquipWea> bringWeas;
    public static List<TwoBreakDoor> twoBreakDoors=new List<TwoBreakDoor>();
    public Camera miniMapCamera;
    public RectTransform miniMapMask;
    /// <summary>
    /// Ammo per brought weapon, saved on the first Awake and written back on each restart; indices
    /// match bringWeas.
    /// </summary>
    public int[] restartBulletNum;
    /// <summary>
    /// Every spawned object that OnReStart must destroy; spawners add to it as they create objects.
    /// </summary>
    public static List<GameObject> restartAllBreaks=new List<GameObject>();
    public AudioClip[] sounds;
    public GameObject soundsPlayer;
    public AudioSource au;
    /// <summary>
    /// Fits the minimap to the map's larger side: with 20 rows and 30 columns the upper bounds are
    /// 19 and 29, so the size becomes 29*0.32=9.28 and the mask becomes 150 wide by 150*20/30=100
    /// high.
    /// </summary>
    void _CreateMap_MapCreatOver(object sender,System.EventArgs e){
        miniMapCamera.transform.position = new Vector3(((CreateMap)sender).mapArray.GetUpperBound(1) * 0.32f, ((CreateMap)sender).mapArray.GetUpperBound(0) * 0.32f);
        if(((CreateMap)sender).mapArray.GetUpperBound(0)>=((CreateMap)sender).mapArray.GetUpperBound(1))
        {
            miniMapCamera.orthographicSize=((CreateMap)sender).mapArray.GetUpperBound(0) * 0.32f;
            miniMapMask.sizeDelta=new Vector2(150f*((CreateMap)sender).mapArray.GetLength(1)/((CreateMap)sender).mapArray.GetLength(0),150);
        }else{
            miniMapCamera.orthographicSize=((CreateMap)sender).mapArray.GetUpperBound(1) * 0.32f;
            miniMapMask.sizeDelta=new Vector2(150,150f*((CreateMap)sender).mapArray.GetLength(0)/((CreateMap)sender).mapArray.GetLength(1));
        }
        au.clip = sounds[8];
        au.Play();
    }
    void OnDestroy(){
        // Unsubscribes what Start subscribed, so the map creator no longer calls into this
        // destroyed object.
        CreateMap._CreateMap.MapCreatOver-=_CreateMap_MapCreatOver;
    }

	// Use this for initialization
	void Awake () {
        // Also called by OnReStart, so every static below is reset here rather than left to field
        // initializers, which run only once per type.
        _GM_L=this;
        au = gameObject.GetComponent<AudioSource>();
        TwoBreakDoor.isAppear=false;
        AI2.isAppear=false;
        isNextTimeCreate=false;
        isRebound=false;
        canAttackPlayer=true;
        Time.timeScale=1;
        MoveStrick.speed=1;
        twoBreakDoors.Clear();
        playerBullets.Clear();
        incubators.Clear();
        restartAllBreaks.Clear();
        rewardBulletPre=Resources.Load<GameObject>("Prefabs/RewardBulletPre");
        killEnemyNum=0;
        isTimeOver=false;
        isGameOver=false;
        timeCountT=GameObject.Find("Canvas/TimeCount").GetComponent<Text>();
        winPenal=Resources.Load<GameObject>("UI/WinPanelPre");
        defeatPenal=Resources.Load<GameObject>("UI/DefeatPanelPre");
        enemys.Clear();
        bringWeas=new List<EquipWea>();
        var weaUIOne=GameObject.Find("Canvas").transform.Find("Weapon1").gameObject;
        var weaSkillUIOne=GameObject.Find("Canvas").transform.Find("BulletStrick1").gameObject;
        foreach (var tempEW in GM_MM.equipWeas )
        {
            if(tempEW.wea!=null){
            bringWeas.Add(tempEW);}
        }
        // With a single weapon, the second weapon button and its bullet stick are hidden.
        if(bringWeas.Count==1){
            weaUIOne.SetActive(false);
            weaSkillUIOne.SetActive(false);}
        // An empty array means a fresh load, so each weapon's ammo is saved; otherwise this is a
        // restart, and the saved counts are restored and pushed to the weapon UI.
        if(restartBulletNum.Length==0){
        weaSelectings.Clear();
        restartBulletNum=new int[bringWeas.Count];
        for (var i = 0; i < restartBulletNum.Length; i++)
        {
            restartBulletNum[i]=bringWeas[i].wea.nowCapacity;
        }}else{
            for (var i = 0; i < restartBulletNum.Length; i++)
            {
                bringWeas[i].wea.nowCapacity=restartBulletNum[i];
            }
            foreach (var tempWS in weaSelectings)
            {
                tempWS.UpdateCurButtleNum();
            }
        }
	}
    void Start(){
        CreateMap._CreateMap.MapCreatOver+=_CreateMap_MapCreatOver;
    }
    //开始无尽模式计数
    public static IEnumerator GameStateEndless()
    {
        // Bosses spawn where the player stands when the coroutine starts.
        var bossPos=player.position;
        int time=0;
        hpAdd=1;
        float perTimeAddNum=0.2f;//每波血量增加
        var incrs=new List<Incubator>();
        // Polls once per frame; a new wave starts only after every enemy is gone.
        while (playerBase.hp>0)
        {
            yield return 0;
            if(enemys.Count==0){
                timeCountT.text=string.Format("第{0}波",time+1);
                // False only when time ends in 9: waves 10, 20 and so on use all incubators, spawn
                // a random boss and raise hpAdd by 0.2. Other waves use the first 8+2*(time%10)
                // incubators, e.g. time=3 gives 14, and the wave before a boss wave needs 24, so
                // the list must hold that many.
                if(time/10==(time+1)/10){
                    incrs=new List<Incubator>(incubators.GetRange(0,8+time%10*2));
                }else{
                    incrs=new List<Incubator>(incubators);
                    hpAdd+=perTimeAddNum;
                    var go=Instantiate(CreateMapManage.Singleton.bosses[Random.Range(0,CreateMapManage.Singleton.bosses.Length)],bossPos,Quaternion.identity);
                    restartAllBreaks.Add(go);
                }
                yield return  new WaitForSeconds(5);
                foreach (var tempI in incrs)
                {
                    tempI.CreateEnemy(true);
                }
                // Skipped once isNextTimeCreate has been set at the end of an earlier wave.
                if(!isNextTimeCreate){
                        InitialEnemy();
                    foreach (var tempEb in enemys)
                    {
                            tempEb.hp=tempEb.hp*hpAdd;
                            tempEb.maxHp=tempEb.hp;
                            tempEb.damage*=hpAdd;
                    }
                }
                time++;
                isNextTimeCreate=true;
            }
            
        }
        isGameOver=true;
        playerBase.StopAllCoroutines();
        var win=Instantiate(winPenal);
        win.transform.SetParent(GameObject.Find("Canvas").transform,false);
        // Reward tier: 37 waves give floor 3, capped at 9 from 100 waves on.
        int floor=0;
        if(time>=100){
            floor=9;
        }else{
            floor=time/10;
        }
        float pro=0;
        if(GameInformation.jewelrys[3] == 1){
            pro=0.25f;
        }else{
            pro=0.1f;
        }
        // Grants the first weapon left in this tier's list with a 10% chance, or 25% with jewelry
        // slot 3 set, and removes it so it is not given twice.
        if(Universal.IsPossible(pro)&&EndlessRewardWeapon.arr[floor].Count>0){
            var weaponImage=win.transform.Find("WinPanel/RewardWeapon").GetComponent<Image>();
            weaponImage.gameObject.SetActive(true);
            weaponImage.sprite=Resources.Load<Sprite>("Icons/"+EndlessRewardWeapon.arr[floor][0]);
            GameInformation.knapWeapons.Add(Weapons._weapons[EndlessRewardWeapon.arr[floor][0]]);
            EndlessRewardWeapon.arr[floor].Remove(EndlessRewardWeapon.arr[floor][0]);
        }
        var goldW=win.transform.Find("WinPanel/RewardGold").GetComponent<Text>();
        float goldNum=0;
        if(GameInformation.jewelrys[0] == 1){
            // E.g. 12 kills at floor 3 give 50*12+30=630 gold, or 1230 with jewelry slot 0 set.
            goldNum=100*killEnemyNum+floor*10;
        }else{
            goldNum=50*killEnemyNum+floor*10;
        }
        GameInformation.gold+=goldNum;
        goldW.text=string.Format("获取金钱：{0}",goldNum);
        
    }
    //进入挑战
    public static IEnumerator GameStateChallenge()
    {
        // Counts waves spawned by this loop; the challenge is won when the enemies are gone after
        // two of them.
        int time=0;
        while (playerBase.hp>0)
        {
            yield return 0;
            if(enemys.Count==0){
                if(time>=2){
                    // Winning removes this challenge and resets its failure count.
                    GameInformation.challenges.Remove(GM_Map.curCha.level);
                    GM_Map.curCha.num=0;
                    isGameOver=true;
                    playerBase.StopAllCoroutines();
                    var win=Instantiate(winPenal);
                    win.transform.SetParent(GameObject.Find("Canvas").transform,false);
                    var goldW=win.transform.Find("WinPanel/RewardGold").GetComponent<Text>();
                    float goldNum=0;
                    
                    if(GameInformation.jewelrys[0] == 1){
                        goldNum=100*killEnemyNum+difficultValue*15;
                    }else{
                        goldNum=50*killEnemyNum+difficultValue*10;
                    }
                    GameInformation.gold+=goldNum;
                    goldW.text=string.Format("获取金钱：{0}",goldNum);
                    if(GameInformation.RandomRewardWeapons.Count!=0){
                        float pro=0;
                        if(GameInformation.jewelrys[3] == 1){
                            pro=0.25f;
                        }else{
                            pro=0.1f;
                        }
                        if(Universal.IsPossible(pro)){
                            var weaponImage=win.transform.Find("WinPanel/RewardWeapon").GetComponent<Image>();
                            weaponImage.gameObject.SetActive(true);
                            weaponImage.sprite=Resources.Load<Sprite>("Icons/"+GameInformation.RandomRewardWeapons[0]);
                            GameInformation.knapWeapons.Add(Weapons._weapons[GameInformation.RandomRewardWeapons[0]]);
                            GameInformation.RandomRewardWeapons.Remove(GameInformation.RandomRewardWeapons[0]);
                        }
                    }
                    yield break;
                }
                else{
                    yield return new WaitForSeconds(2);
                    foreach (var tempI in incubators)
                    {
                        tempI.CreateEnemy(false);
                    }
                    yield return 0;
                    if(!isNextTimeCreate){
                    InitialEnemy();
                    
                    foreach (var tempEb in enemys)
                    {
                            // Challenge enemies are scaled by ChallengePoint.hpMultiple; unlike
                            // endless mode, damage is left unchanged.
                            tempEb.hp=tempEb.hp*ChallengePoint.hpMultiple;
                            tempEb.maxHp=tempEb.hp;
                    }
                    }
                    time++;
                    isNextTimeCreate=true;
                }
            }
            
        }
        // Reached only when the player's hp drops to zero: each defeat counts against the
        // challenge, and the third removes it.
        GM_Map.curCha.num++;
        if(GM_Map.curCha.num==3){
            GameInformation.challenges.Remove(GM_Map.curCha.level);
            GM_Map.curCha.num=0;
        }
        isGameOver=true;
        playerBase.StopAllCoroutines();
        var defeat=Instantiate(defeatPenal);
        defeat.transform.SetParent(GameObject.Find("Canvas").transform,false);
        var goldD=defeat.transform.Find("DefeatPanel/RewardGold").GetComponent<Text>();
        // Defeat pays 50 gold per kill, with no jewelry bonus.
        float goldDefeat=50*killEnemyNum;
        GameInformation.gold+=goldDefeat;
        goldD.text=string.Format("获取金钱：{0}",goldDefeat);
    }
    //判断通关或失败
    public static IEnumerator GameState()
    {
        // Single-level mode wins as soon as the enemy list is empty on a polled frame.
        while (playerBase.hp>0)
        {
            yield return 0;
            if(enemys.Count==0){
                isGameOver=true;
                playerBase.StopAllCoroutines();
                var win=Instantiate(winPenal);
                win.transform.SetParent(GameObject.Find("Canvas").transform,false);
                var goldW=win.transform.Find("WinPanel/RewardGold").GetComponent<Text>();
                var gem=win.transform.Find("WinPanel/RewardGem").GetComponent<Text>();
                float goldNum=0;
                if(GameInformation.jewelrys[0] == 1){
                    goldNum=100*killEnemyNum+difficultValue*15;
                }else{
                    goldNum=50*killEnemyNum+difficultValue*10;
                }
                
                GameInformation.gold+=goldNum;
                goldW.text=string.Format("获取金钱：{0}",goldNum);
                // Counts brought weapons whose type differs from weapon 0's; isGun is set only
                // when all of them share that type.
                var noGunNum=0;
                foreach (var tempEW in bringWeas)
                {
                    if(tempEW.wea.weaponType!=Weapons._weapons[0].weaponType){
                        noGunNum++;
                    }
                }
                if(noGunNum==0){
                    GM_Map.curLevelInfo.isGun=true;
                }
                GM_Map.curLevelInfo.isPass=true;
                // The next level is unlocked only if no level with that id exists yet and the id
                // is within GM_Map.maxNum.
                bool canOpen=true;
                 foreach (var tempLi in GameInformation.levels)
                {
                    if(tempLi.id==GM_Map.curLevelInfo.id+1){
                        canOpen=false;
                    }
                }
                if(canOpen&&GM_Map.curLevelInfo.id+1<=GM_Map.maxNum){
                    GameInformation.levels.Add(new LevelInfo(GM_Map.curLevelInfo.id+1,false,false,false,false));
                }
                // isTimeOver is still false here if the countdown had not run out, because
                // ToTimeCount sets it only after its loop ends on a later frame.
                if(!isTimeOver)
                {
                    GM_Map.curLevelInfo.isTime=true;
                }
                // The 80-gem bonus is paid once per level, when both the time and weapon
                // conditions are met.
                if(!GM_Map.curLevelInfo.isGetGem&&GM_Map.curLevelInfo.isTime&&GM_Map.curLevelInfo.isGun)
                {
                    gem.gameObject.SetActive(true);
                    GM_Map.curLevelInfo.isGetGem=true;
                    gem.text=string.Format("获取宝石：{0}",80);
                    GameInformation.gem+=80;
                }else{
                    gem.gameObject.SetActive(false);
                }
                if(GameInformation.levels.Count>6&&Universal.IsPossible(0.3f)&&GameInformation.challenges.Count<3)
                {
                    // Random.Range with int bounds excludes the maximum, so r is 1 or 2 and the
                    // added challenge is one of the last two levels by index.
                    var r=Random.Range(1,3);
                    GameInformation.challenges.Add(GameInformation.levels.Count-r);
                }
                if(GameInformation.levels.Count>15&&!GameInformation.isEndlessOpen){
                    GameInformation.isEndlessOpen=true;
                }
                yield break;
            }
        }
        isGameOver=true;
        playerBase.StopAllCoroutines();
        var defeat=Instantiate(defeatPenal);
        defeat.transform.SetParent(GameObject.Find("Canvas").transform,false);
        var goldD=defeat.transform.Find("DefeatPanel/RewardGold").GetComponent<Text>();
        float goldDefeat=50*killEnemyNum;
        GameInformation.gold+=goldDefeat;
        goldD.text=string.Format("获取金钱：{0}",goldDefeat);
    }
    //建立双向闯门的链接
    public static void LinkTwoBreakDoor()
    {
        // Pairs doors with equal ID: an unlinked door links to the first other door with the same
        // ID, and both are marked so the outer loop skips the partner.
        foreach (var tempTBD in twoBreakDoors)
        {
            if(!tempTBD.isLink){
                int tempId=tempTBD.ID;
                foreach (var tempTBD1 in twoBreakDoors)
                {
                    if(tempTBD1.ID==tempId&&tempTBD1!=tempTBD){
                        tempTBD1.linkDoor=tempTBD;
                        tempTBD.linkDoor=tempTBD1;
                        tempTBD1.isLink=true;
                        tempTBD.isLink=true;
                        break;
                    }
                }
            }
        }
    }
    //初始化敌人的各种参数
    public static void InitialEnemy(){
        foreach (var tempEb in enemys)
        {
            tempEb.Initialize();
        }
    }
    //倒计时
    public static IEnumerator ToTimeCount(){
        // Counts down one per second from the level's time limit and plays the countdown sound for
        // the last ten; game over stops it early. Either way isTimeOver is set when the loop ends.
        int tempT=GM_Map.curLevelInfo.timeCount;
        timeCountT.text=tempT.ToString();
        while (tempT>0&&!isGameOver)
        {
            tempT--;
            timeCountT.text=tempT.ToString();
            if(tempT<=10){
                SoundsManage._SoundsManage.OnCountDown();
            }
            yield return new WaitForSeconds(1);
        }
        isTimeOver=true;
        timeCountT.gameObject.SetActive(false);
    }
    //孵蛋机产生子弹
    public static IEnumerator SelectWhichIncuCreateBullet(int tempNum){
        // Each of tempNum tries picks a random incubator; if it is busy, the first free one in
        // list order is used, and if none is free that try starts nothing.
        yield return 0;
        for (var i = 0; i < tempNum; i++)
        {
            var r=Random.Range(0,incubators.Count);
            if(!incubators[r].isHave){
                incubators[r].StartCoroutine(incubators[r].CreateBullet());
            }else{
                foreach (var tempI in incubators)
                {
                    if(!tempI.isHave){
                        tempI.StartCoroutine(tempI.CreateBullet());
                        break;
                    }
                }
            }
        }
    }
    public void OnMenu(){
        SoundsManage._SoundsManage.OnButton();
        settingPanel.SetActive(true);
        // Pausing sets timeScale to 0; OnResume and Awake set it back to 1.
        Time.timeScale=0;
    }
    public void OnResume(){
        SoundsManage._SoundsManage.OnButton();
        settingPanel.SetActive(false);
        Time.timeScale=1;
    }
    public void OnReStart(){
        SoundsManage._SoundsManage.OnButton();
        settingPanel.SetActive(false);
        // Order matters: coroutines stop first so no old wave or timer spawns into the new map.
        // Registered objects are destroyed next, then Awake resets the statics and restores ammo,
        // and only then is the map rebuilt.
        StopAllCoroutines();
        CreateMap._CreateMap.StopAllCoroutines();
        foreach (var tempGo in restartAllBreaks)
        {
            Destroy(tempGo);
        }
        Awake();
        StartCoroutine(CreateMapOver());
    }
    IEnumerator CreateMapOver(){
        CreateMap._CreateMap.CreateRestartMap();
        // Waits one frame between rebuilding the map and raising the map-created event; by then the
        // old player and its cooldown are gone.
        yield return 0;
        Skill.InitializedSkill();
        CreateMap._CreateMap.MapCreatedOver();
    }
}
