using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// 地图界面：the Map scene's controller. Canvas/Levels holds one button per level id, named by the
/// id; only unlocked levels show, each with the achievements it has.
/// </summary>
public class GM_Map : MonoBehaviour
{
	/// <summary>
	/// The level being played; the Level scene builds and scales by it.
	/// </summary>
	public static LevelInfo curLevelInfo;
	public static ChallengePoint curCha;
	/// <summary>
	/// 最后一关的id
	/// </summary>
	public static int maxNum = 16;

	private void Start()
	{
		// Challenge and endless levels read the level too; until one is chosen it is the newest.
		if (curLevelInfo == null)
		{
			curLevelInfo = GameInformation.levels[GameInformation.levels.Count - 1];
		}

		Transform levels = GameObject.Find("Canvas/Levels").transform;
		for (int i = 0; i < levels.childCount; i++)
		{
			Transform levelButton = levels.GetChild(i);
			LevelInfo info = GameInformation.levels.Find(tempLi => tempLi.id == int.Parse(levelButton.name));
			if (info == null)
			{
				levelButton.gameObject.SetActive(false);
				continue;
			}
			levelButton.Find("Pass").gameObject.SetActive(info.isPass);
			levelButton.Find("Time").gameObject.SetActive(info.isTime);
			levelButton.Find("Gun").gameObject.SetActive(info.isGun);
			levelButton.Find("Gem").gameObject.SetActive(info.isGetGem);
			levelButton.GetComponent<Button>().onClick.AddListener(delegate { OnLevel(info); });
		}

		GameObject.Find("Canvas/Back").GetComponent<Button>().onClick.AddListener(OnBack);

		if (GameInformation.isTutorial)
		{
			StartCoroutine(Tutorial.OnMouseClick(Tutorial.OnDialogMap0, 1));
		}
	}

	/// <summary>
	/// 进入普通关卡
	/// </summary>
	public void OnLevel(LevelInfo tempInfo)
	{
		SoundsManage._SoundsManage.OnLevel();
		curLevelInfo = tempInfo;
		GM_L.levelType = LevelType.Default;
		GM_L.difficultValue = tempInfo.id;
		SceneManager.LoadScene("Level");
	}

	public void OnBack()
	{
		SoundsManage._SoundsManage.OnButton();
		ButtonManage.OnMainMenu();
	}
}
