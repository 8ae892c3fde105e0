/*
 * Builds a level from an int grid over several frames behind a loading bar, then starts play.
 * Start picks the grid by level type and launches two coroutines: CreatingMap places four boundary
 * walls and instantiates each cell's objects, raising process as it goes, while Progress moves the
 * bar one percent per frame toward process. When the bar hits 100 it raises MapCreatOver, calls
 * MapCreatedOver to register enemies and doors, start the mode's game-state coroutines, build the
 * path grid and show one-time tips, then hides the loading screen. mapArray is kept so
 * CreateRestartMap can respawn every object except floor and walls.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class CreateMap : MonoBehaviour
{
	public static CreateMap _CreateMap;		//创建地图

	/// <summary>
	/// Share of cells handled so far, 0 to 1; written by CreatingMap and chased by Progress.
	/// </summary>
	private float process;					//地图加载进度
	private Slider progressBar;				//进度条
	/// <summary>
	/// Whole percent shown on the bar; Progress finishes the load when it reaches 100.
	/// </summary>
	private uint nowProcess;
	private GameObject loadingBg;			//加载界面的黑底
	private Transform mapParent;			//游戏地图中用于承装可打破物体的父物体
	private Vector2 gridMapSize;			//栅格地图大小
	private bool isOver;					//进度条的进度值是否到达100%
	/// <summary>
	/// Counts cells, not instances, handled before CreatingMap yields a frame.
	/// </summary>
	private int createNumBack = 100;		//每帧加载物体的数量
	/// <summary>
	/// Indexed [row, column]; row 0 is the top of the map.
	/// </summary>
	public int[,] mapArray; 				//所加载地图的数值信息;
	public GameObject mapTagEnemy;			//地图内索引标志
	public GameObject mapTagPlayer;

	public event EventHandler MapCreatOver;		//地图创建完成时触发该事件

	private void Awake()
	{
		_CreateMap = this;
	}

	private void Start()
	{
		// The coroutine yields before its first read of progressBar, so the lookups below are done
		// by then.
		base.StartCoroutine(Progress());
		mapParent = GameObject.Find("MapParent").transform;
		loadingBg = GameObject.Find("LoadingBg");
		progressBar = GameObject.Find("ProgressBar").GetComponent<Slider>();
		progressBar.value = 0f;	//进度条设置为零

		// Free combat loads the grid from MapArrays by level id; the other modes pass a grid that
		// is already built.
		if (GM_L.levelType == LevelType.FreeCombat) {
			StartCoroutine (CreatingMap (CreateMapManage.Singleton.levelId));	
		} else if (GM_L.levelType == LevelType.Challenge) {
			StartCoroutine (CreatingMap (CreateMapManage.Singleton.levelId, ChallengePoint.mapArray));
		} else if (GM_L.levelType == LevelType.Endless) {
			StartCoroutine (CreatingMap (0, Endless.endlessMap));
		}
	}

	private IEnumerator Progress()
	{
		while (!isOver)
		{
			yield return 0;
			// The bar gains at most one percent per frame and waits when it catches up, so even an
			// instant load takes 100 frames; with process at 0.5 it stops at 50 until more cells
			// are made.
			if (this.progressBar.value < this.process)
			{
				this.nowProcess += 1u;
			}
			if (this.nowProcess == 100u)
			{
				// Subscribers are told first, then the level is started, then the loading cover is
				// hidden.
				MapCreatOver.Invoke (this, null);
				this.isOver = true;
				this.MapCreatedOver();
				this.loadingBg.SetActive(false);
			}
			this.progressBar.value = this.nowProcess / 100f;
		}
	}

	private IEnumerator CreatingMap(int levelId, int[,] tempMapArray = null)
	{
		int oneTimeCreate = 0;
		if (tempMapArray == null) {
			mapArray = (int[,])MapArrays.Singleton.GetMap (levelId);
		} else {
			mapArray = tempMapArray;
		}
		// Boundary walls sit on the outermost cell centres and span the grid; 0.32 is half of
		// blockDiameter, giving the middle. With 10 rows the left wall is at y = 9 × 0.32 = 2.88
		// and is 10 × 0.64 = 6.4 tall.
		GameObject goL = Instantiate (CreateMapManage.Singleton.airWall, new Vector3 (0f, mapArray.GetUpperBound (0) * 0.32f), Quaternion.identity);	//左
		goL.transform.localScale = new Vector3 (CreateMapManage.blockDiameter, mapArray.GetLength (0) * CreateMapManage.blockDiameter);
		GameObject goR = Instantiate (CreateMapManage.Singleton.airWall, new Vector3 (mapArray.GetUpperBound (1) * CreateMapManage.blockDiameter, mapArray.GetUpperBound (0) * 0.32f), Quaternion.identity);//右
		goR.transform.localScale = new Vector3 (CreateMapManage.blockDiameter, mapArray.GetLength (0) * CreateMapManage.blockDiameter);
		GameObject goU = Instantiate (CreateMapManage.Singleton.airWall, new Vector3 (mapArray.GetUpperBound (1) * 0.32f, mapArray.GetUpperBound (0) * CreateMapManage.blockDiameter), Quaternion.identity);	//上
		goU.transform.localScale = new Vector3 (mapArray.GetLength (1) * CreateMapManage.blockDiameter, CreateMapManage.blockDiameter);
		GameObject goD = Instantiate (CreateMapManage.Singleton.airWall, new Vector3 (mapArray.GetUpperBound (1) * 0.32f, 0f), Quaternion.identity);				//下
		goD.transform.localScale = new Vector3 (mapArray.GetLength (1) * CreateMapManage.blockDiameter, CreateMapManage.blockDiameter);

		gridMapSize = Grid.GetMapSize(mapArray);
		// Total cell count, the divisor that turns cells done into process.
		float mapSize = (float)mapArray.GetLength (0) * mapArray.GetLength (1);
		float createdNum = 0f;
		this.process = 0f;
		float topDistance = mapArray.GetUpperBound(0) * CreateMapManage.blockDiameter;
		for (int i = 0; i < this.mapArray.GetLength(0); i++)
		{
			for (int j = 0; j < this.mapArray.GetLength(1); j++)
			{
				// Column j sets x and row i counts down from the top; with 10 rows, row 0 is at y
				// 5.76 and row 9 at y 0, so the bottom-left cell sits at the origin.
				Vector3 pos = new Vector3(j * CreateMapManage.blockDiameter, topDistance - i * CreateMapManage.blockDiameter, 0f);
				int blockId = mapArray[i, j];
				createdNum += 1f;
				process = createdNum / mapSize;
				// Every cell but a wall, empty ones included, gets a floor tile under whatever
				// else it holds.
				if (blockId != 1)	//非墙体
				{
					GameObject instance = Instantiate (CreateMapManage.Singleton.blockPres [0], pos, Quaternion.identity);
					instance.transform.SetParent(this.mapParent, false);
				}
				if (blockId != 0)
				{
					// Ids pick the prefab by range: -1000 and below bosses, -999 to -100
					// incubators, -99 to -1 enemies, 1 to 99 blocks, 100 the player, 101 to 999
					// doors; ids of 1000 or more get only floor.
					if (blockId <= -1000)
					{
						//魂兽
						var go = Instantiate (CreateMapManage.Singleton.bosses[Mathf.Abs(blockId) - 1000], pos, Quaternion.identity);
						// For example -1002 spawns bosses[2]; spawned objects are recorded in
						// GM_L.restartAllBreaks.
						GM_L.restartAllBreaks.Add (go);
					}
					else if (blockId > -1000 && blockId <= -100)
					{
						//敌人孵化池
						var go = Instantiate (CreateMapManage.Singleton.items[0], pos, Quaternion.identity);
						GM_L.restartAllBreaks.Add (go);
						Incubator script = go.GetComponent<Incubator>();
						// The incubator keeps its id shifted by 100, so -103 becomes enemyId -3.
						script.enemyId = blockId + 100;
					}
					else if (blockId > -100 && blockId < 0)
					{
						//敌人
						var go = Instantiate (CreateMapManage.Singleton.enemyPres[Mathf.Abs(blockId) - 1], pos, Quaternion.identity);
						// For example -3 spawns enemyPres[2].
						GM_L.restartAllBreaks.Add (go);
					}
					else if (blockId > 0 && blockId < 100)
					{
						//障碍物
						GameObject instance = Instantiate (CreateMapManage.Singleton.blockPres[blockId], pos, Quaternion.identity);
						instance.transform.SetParent(this.mapParent, false);	//将存活的可毁坏物添加到MapParent下
						// Walls, id 1, stay out of the restart list and are never rebuilt by
						// CreateRestartMap, which skips id 1.
						if (blockId != 1)
						{
							GM_L.restartAllBreaks.Add (instance);	//重新开启关卡后不能是毁坏的物体存活
						}
					}
					else if (blockId == 100)
					{
						//角色
						var go = Instantiate(CreateMapManage.Singleton.playerPres[GameInformation.currentCharacter], pos, Quaternion.identity);
						// The player gets the mapTagPlayer marker as a child, so the marker moves
						// with it.
						GM_L.restartAllBreaks.Add (go);
						GameObject mapTag = Instantiate(mapTagPlayer, pos, Quaternion.identity);
						mapTag.transform.SetParent (go.transform);
					}
					else if (blockId > 100 && blockId < 1000)
					{
						//机关门
						GameObject go = Instantiate(CreateMapManage.Singleton.items[1], pos, Quaternion.identity);
						go.transform.SetParent(mapParent, false);
						//每两个相邻编号的机关门共用一个ID
						int id = (blockId-101)/2 + 1;
						go.GetComponent<TwoBreakDoor>().ID = id;
						go.GetComponentInChildren<TextMesh> ().text = id.ToString ();
						GM_L.restartAllBreaks.Add (go);
					}
				}
				// Empty cells count too, so a frame ends after every 100 cells.
				oneTimeCreate++;
				if (oneTimeCreate >= createNumBack)
				{
					oneTimeCreate = 0;
					yield return 0;
				}
			}
		}
		yield break;
	}

	//当加载地图完成
	public void MapCreatedOver()
	{
		// Enemies are registered and paired doors linked before the mode coroutines below are
		// started.
		GM_L.InitialEnemy();	//初始化敌人，将地图中的敌人添加到敌人列表中
		GM_L.LinkTwoBreakDoor ();

		// Each mode starts its own state check plus a second coroutine: ToTimeCount in free
		// combat, SelectWhichIncuCreateBullet with 1 or 3 in the other two.
		if (GM_L.levelType == LevelType.FreeCombat) {
			//逻辑模式
			base.StartCoroutine(GM_L.GameState());	//开启游戏状态判断胜利还是游戏结束状态并显示结果界面
			StartCoroutine (GM_L.ToTimeCount ());
		}  else if (GM_L.levelType == LevelType.Challenge) {
			//试炼模式
			StartCoroutine (GM_L.GameStateChallenge ());
			StartCoroutine (GM_L.SelectWhichIncuCreateBullet (1));
		} else if (GM_L.levelType == LevelType.Endless) {
			//绝境模式
			StartCoroutine (GM_L.GameStateEndless ());
			StartCoroutine (GM_L.SelectWhichIncuCreateBullet (3));
		}
		// Grid origin zero matches the bottom-left cell placed at world (0, 0).
		Grid.CreateGrid(Vector2.zero, gridMapSize, 8, CreateMapManage.blockDiameter);	//依据碰撞盒的大小计算网格地图的大小
		
		if(GameInformation.isTutorial)
		{
			StartCoroutine(Tutorial.OnMouseClick(Tutorial.OnDialogL0, 5));
		}

		// Each first-time tip pauses the game with timeScale 0, shows its text with an image 100
		// units above it, and its button closes the image and sets timeScale back to 1; clearing
		// the flag shows it once.
		if (GameInformation.isFirstTwoBreakDoor && TwoBreakDoor.isAppear) {
			//游戏边第一次出现机关门，暂停游戏
			Time.timeScale = 0f;
			var go = Tip.ShowTip ("出现机关门！\n注意中间的编号，同时击中两个编号相同的机关门才能消除它们。" +
				"\n榴弹炮的范围伤害不能同时激发多个机关门。\n考验同时控制两把武器能力的时候到了！");
			GameObject goImage = Instantiate(Resources.Load<GameObject>("UI/TwoBreakDoor")); 
			goImage.transform.SetParent (GameObject.Find ("Canvas").transform, false);
			goImage.GetComponent<RectTransform> ().anchoredPosition = go.GetComponent<RectTransform> ().anchoredPosition + new Vector2(0, 100);
			var button = go.GetComponentInChildren<Button> ();
			button.onClick.AddListener (delegate {
				Destroy(goImage);
				Time.timeScale = 1f;
			});
			GameInformation.isFirstTwoBreakDoor = false;
		}

		// Same one-time paused tip pattern, when AI2 appears.
		if (GameInformation.isFirstAI2 && AI2.isAppear) {
			Time.timeScale = 0f;
			var go = Tip.ShowTip ("出现守护者！\n守护者的盾牌能抵挡你的子弹，抵挡后他会晕眩一定时间。" +
				"\n榴弹炮的范围伤害能攻击到他!\n或者你可以在其晕眩的时间控制子弹攻击他的其他方向将其击杀！");
			GameObject goImage = Instantiate(Resources.Load<GameObject>("UI/AI2")); 
			goImage.transform.SetParent (GameObject.Find ("Canvas").transform, false);
			goImage.GetComponent<RectTransform> ().anchoredPosition = go.GetComponent<RectTransform> ().anchoredPosition + new Vector2(0, 100);
			var button = go.GetComponentInChildren<Button> ();
			button.onClick.AddListener (delegate {
				Destroy(goImage);
				Time.timeScale = 1f;
			});
			GameInformation.isFirstAI2 = false;
		}

		// Same pattern when AI7 appears.
		if (GameInformation.isFirstAI7 && AI7.isAppear) {
			Time.timeScale = 0f;
			var go = Tip.ShowTip ("出现召唤师！\n召唤者在子弹靠近时会闪现到其他地方，其闪现有一定冷却时间。\n可以在该期间攻击他");
			GameObject goImage = Instantiate(Resources.Load<GameObject>("UI/AI7")); 
			goImage.transform.SetParent (GameObject.Find ("Canvas").transform, false);
			goImage.GetComponent<RectTransform> ().anchoredPosition = go.GetComponent<RectTransform> ().anchoredPosition + new Vector2(0, 100);
			var button = go.GetComponentInChildren<Button> ();
			button.onClick.AddListener (delegate {
				Destroy(goImage);
				Time.timeScale = 1f;
			});
			GameInformation.isFirstAI7 = false;
		}

		// Level 5 runs a tutorial dialog coroutine rather than a paused tip.
		if (GM_Map.curLevelInfo.id == 5 && GameInformation.isHowToUseTwoWeapon) {
			StartCoroutine (Tutorial.OnMouseClick (Tutorial.OnHowToUseTwoWeapon, 4));
		}

		// Levels 1, 2 and 3 each show their own one-time tip chosen by level id rather than by
		// which objects appear.
		if (GM_Map.curLevelInfo.id == 1 && GameInformation.isFirstWood) {
			Time.timeScale = 0f;
			var go = Tip.ShowTip ("木制障碍物可以被穿透，当武器的穿透够高时可以攻击到木制障碍物后面的敌人。" +
				"\n其中门容易破坏，可击坏门打开一条道路。");
			GameObject goImage = Instantiate(Resources.Load<GameObject>("UI/WoodPre")); 
			goImage.transform.SetParent (GameObject.Find ("Canvas").transform, false);
			goImage.GetComponent<RectTransform> ().anchoredPosition = go.GetComponent<RectTransform> ().anchoredPosition + new Vector2(0, 100);
			var button = go.GetComponentInChildren<Button> ();
			button.onClick.AddListener (delegate {
				Destroy(goImage);
				Time.timeScale = 1f;
			});
			GameInformation.isFirstWood = false;
		}

		if (GM_Map.curLevelInfo.id == 2 && GameInformation.isFirstTrap) {
			Time.timeScale = 0f;
			var go = Tip.ShowTip ("小心陷阱！\n当陷阱激发时在其上方将会受到伤害。");
			GameObject goImage = Instantiate(Resources.Load<GameObject>("UI/Trap")); 
			goImage.transform.SetParent (GameObject.Find ("Canvas").transform, false);
			goImage.GetComponent<RectTransform> ().anchoredPosition = go.GetComponent<RectTransform> ().anchoredPosition + new Vector2(0, 100);
			var button = go.GetComponentInChildren<Button> ();
			button.onClick.AddListener (delegate {
				Destroy(goImage);
				Time.timeScale = 1f;
			});
			GameInformation.isFirstTrap = false;
		}

		if (GM_Map.curLevelInfo.id == 3 && GameInformation.isFirstBomb) {
			Time.timeScale = 0f;
			var go = Tip.ShowTip ("\n炸弹桶能对两个格子内的角色造成大量的伤害，注意远离它！" +
				"\n你也可以通过它对墙后的敌人造成伤害。\n");
			GameObject goImage = Instantiate(Resources.Load<GameObject>("UI/Bomb")); 
			goImage.transform.SetParent (GameObject.Find ("Canvas").transform, false);
			goImage.GetComponent<RectTransform> ().anchoredPosition = go.GetComponent<RectTransform> ().anchoredPosition + new Vector2(0, 100);
			var button = go.GetComponentInChildren<Button> ();
			button.onClick.AddListener (delegate {
				Destroy(goImage);
				Time.timeScale = 1f;
			});
			GameInformation.isFirstBomb = false;
		}
	}
	//逻辑模式关卡重新开始
	public void CreateRestartMap()
	{
		// Respawns the level from the stored mapArray in a single frame, with no floor, boundary
		// walls or progress bar, so it relies on the floor and walls from the first build.
		float topDistance = mapArray.GetUpperBound(0) * CreateMapManage.blockDiameter;
		for (int i = 0; i < this.mapArray.GetLength(0); i++)
		{
			for (int j = 0; j < this.mapArray.GetLength(1); j++)
			{
				Vector3 pos = new Vector3(j * CreateMapManage.blockDiameter, topDistance - i * CreateMapManage.blockDiameter, 0f);
				int blockId = mapArray[i, j];
				// Empty cells and walls are skipped; the id ranges match CreatingMap.
				if (blockId != 0 && blockId != 1)
				{
					if (blockId <= -1000)
					{
						//魂兽
						var go = Instantiate (CreateMapManage.Singleton.bosses[Mathf.Abs(blockId) - 1000], pos, Quaternion.identity);
						GM_L.restartAllBreaks.Add (go);
					}
					else if (blockId > -1000 && blockId <= -100)
					{
						//敌人孵化池
						var go = Instantiate (CreateMapManage.Singleton.items[0], pos, Quaternion.identity);
						GM_L.restartAllBreaks.Add (go);
						Incubator script = go.GetComponent<Incubator>();
						script.enemyId = blockId + 100;
					}
					else if (blockId > -100 && blockId < 0)
					{
						//敌人
						var go = Instantiate (CreateMapManage.Singleton.enemyPres[Mathf.Abs(blockId) - 1], pos, Quaternion.identity);
						GM_L.restartAllBreaks.Add (go);
					}
					else if (blockId > 0 && blockId < 100)
					{
						//障碍物
						GameObject instance = Instantiate (CreateMapManage.Singleton.blockPres[blockId], pos, Quaternion.identity);
						instance.transform.SetParent(this.mapParent, false);	//将存活的可毁坏物添加到MapParent下
						// Every block here goes to the restart list, since id 1 was already
						// filtered out.
						GM_L.restartAllBreaks.Add (instance);
					}
					else if (blockId == 100)
					{
						//角色
						var go = Instantiate(CreateMapManage.Singleton.playerPres[GameInformation.currentCharacter], pos, Quaternion.identity);
						GM_L.restartAllBreaks.Add (go);
						GameObject mapTag = Instantiate(mapTagPlayer, pos, Quaternion.identity);
						mapTag.transform.SetParent (go.transform);
					}
					else if (blockId > 100 && blockId < 1000)
					{
						//机关门
						GameObject go = Instantiate(CreateMapManage.Singleton.items[1], pos, Quaternion.identity);
						go.transform.SetParent(mapParent, false);
						//每两个相邻编号的机关门共用一个ID
						int id = (blockId-101)/2 + 1;
						go.GetComponent<TwoBreakDoor>().ID = id;
						go.GetComponentInChildren<TextMesh> ().text = id.ToString ();
						GM_L.restartAllBreaks.Add (go);
					}
				}
			}
		}
	}
}
