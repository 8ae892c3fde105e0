/*
 * A challenge-level button on the map scene. Start shows it only when GameInformation.challenges
 * has an entry at the index parsed from its object name, and takes that entry as its level. A
 * click records this button in GM_Map.curCha and marks the run as a Challenge at that level. It
 * then builds a changed copy of the level's map in the static mapArray and loads the Level scene.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class ChallengePoint : MonoBehaviour
{
	private Button b;
	public static float hpMultiple = 2f;

	//各挑战难度对应的地图集
	public static int[,] mapArray;

	// The map scene is built anew on each visit, so the defeats of each pending challenge are kept
	// by its level, whatever was played in between.
	static Dictionary<int, int> defeats = new Dictionary<int, int>();
	/// <summary>
	/// Both get and set are keyed by level, so buttons with the same level share one count; an
	/// unseen level reads as 0.
	/// </summary>
	public int num { get { defeats.TryGetValue(level, out int n); return n; } set { defeats[level] = value; } }
	public int id;
	public int level;

	private void Start()
	{
		b = transform.GetComponent<Button>();
		b.onClick.AddListener(OnButton);

		// The object's name must be an integer, or int.Parse throws.
		id = int.Parse(transform.name);

		if (GameInformation.challenges.Count > id)
		{
			level = GameInformation.challenges[id];
			gameObject.SetActive(true);
			if (GameInformation.isFirstChallenge)
			{
				GameInformation.isFirstChallenge = false;
				Tip.ShowTip("每过关一次普通地图或无尽地图，\n都有机会出现挑战关卡，\n挑战胜利有机会获得特殊武器，\n累计失败3次后关卡消失。\n");
			}
		}
		else
		{
			gameObject.SetActive(false);
		}
	}

	public void OnButton()
	{
		SoundsManage._SoundsManage.OnLevel();

		GM_Map.curCha = this;
		GM_L.difficultValue = level;

		//进入关卡后，再通过此变量区分是否是挑战关卡
		GM_L.levelType = LevelType.Challenge;

		//怪物血量倍增，敌人数量不变
		int[,] array = (int[,])MapArrays.Singleton.GetMap(level);
		mapArray = new int[array.GetLength(0), array.GetLength(1)]; //再进行精英怪的转换
		for (int i = 0; i < array.GetLength(0); i++)
		{
			for (int j = 0; j < array.GetLength(1); j++)
			{
				// Only values from -1 to -99 are shifted, for example -3 becomes -103. The map
				// returned by GetMap is left unchanged, because the writes go into the new array.
				if (array[i, j] < 0 && array[i, j] > -100)
				{
					mapArray[i, j] = array[i, j] - 100;
				}
				else
				{
					mapArray[i, j] = array[i, j];
				}
			}
		}
		SceneManager.LoadScene("Level");
	}
}
