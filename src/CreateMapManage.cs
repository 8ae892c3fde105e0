using UnityEngine;

/// <summary>
/// Holds the prefab tables that CreateMap indexes with map codes. Each array must cover every code
/// used.
/// </summary>
public class CreateMapManage : MonoBehaviour
{
	public static CreateMapManage Singleton;
	/// <summary>
	/// Cell size in world units, shared by map layout and grid conversion.
	/// </summary>
	public const float blockDiameter = 0.64f;	//碰撞盒直径
	public GameObject[] blockPres;		//地图场景中的地形 [0]地面, [1]单位墙, [2]可破坏木墙体
	public GameObject[] playerPres;		//角色预设 [0]剑， [1]火炮， [2]激光
	public GameObject[] enemyPres;		//地图场景中的敌人预设
	public GameObject[] bosses;
	public GameObject[] items;
	public GameObject airWall;									//墙
	[HideInInspector]public int levelId;

	private void Awake()
	{
		Singleton = this;
		levelId = GM_Map.curLevelInfo.id;
	}
}
