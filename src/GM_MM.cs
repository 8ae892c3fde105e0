/*
 * Drives the main menu. Awake loads the weapons and clears the static card lists. Start finds the
 * UI, shows gold and gems, builds knapsack, shop and gem-weapon cards, then restores the equipped
 * slots. The card components call back through the static members (CreateKnapItem,
 * UpdateAllButtonIsCanBuy, UpdateGem) to add cards and refresh buy buttons after a purchase.
 * Panels are switched by moving them between a shown and a hidden anchored position. OnMap leaves
 * for the map only if at least one slot holds a weapon.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class GM_MM : MonoBehaviour
{
	#region "系统面板：游戏设置确认、清空数据、退出游戏"
	public GameObject systemPanel;
	#endregion

	#region "面板显示转换：仓库、商店、生效宝石三个面板"
	/// <summary>
	/// The panel now shown, so the next switch moves only this one away.
	/// </summary>
	private RectTransform curPanel;
	private RectTransform panelKnap;
	private RectTransform panelShop;
	public RectTransform panelJewelry;
	#endregion

	#region "货币文本：卡片货币与宝石"
	public static Text goldT;
	public static Text jT;
	#endregion

	#region "面板切换：隐藏、显示坐标"
	private Vector2 showPos;
	private Vector2 hidePos;
	#endregion

	#region "卡片生成位置"
	private static Transform knapCont;
	private static Transform shopCont;
	private static Transform gemCont;
	#endregion

	#region "商店卡片数量上限"
	/// <summary>
	/// For example, with five shop weapons only the first three get cards; ItemPreShop.OnBuy adds
	/// the next one after a purchase.
	/// </summary>
	public static int maxShopNum = 3;
	#endregion

	#region "预设卡片集合"
	public static List<ItemPreKnap> ipkKnap = new List<ItemPreKnap>();
	public static List<ItemPreShop> ips = new List<ItemPreShop>();
	public static List<ItemPreGem> ipg = new List<ItemPreGem>();
	#endregion

	#region "装备武器槽位集合"
	public static EquipWea[] equipWeas;
	#endregion

	#region "升级预设卡片：血量、技能"
	public static ItemHpAdd iha;
	public static ItemSkillLevel isl;
	#endregion

	private void Awake()
	{
		//初始化武器
		Weapons.Initialized();

		//初始化预设卡片集合
		ipkKnap.Clear();
		// Cards add themselves to ips and ipg in Initialize, so leftovers from an earlier visit
		// are dropped here.
		ips.Clear();
		ipg.Clear();
	}

	/// <summary>
	/// 地图初始化：金钱数值、卡片货币数值、预设卡片的展示
	/// </summary>
	private void Start()
	{
		goldT = GameObject.Find("Canvas/InformationOfGold/Num").GetComponent<Text>();
		jT = GameObject.Find("Canvas/InformationOfJewelry/Num").GetComponent<Text>();
		goldT.text = string.Format("金钱：{0}", GameInformation.gold);
		jT.text = string.Format("宝石：{0}", GameInformation.gem);

		//初始化预设卡片的集合，防止跨场景加载预设出现残余
		ipkKnap.Clear();

		equipWeas = GameObject.Find("Canvas/PanelKnapsack/Weapons").GetComponentsInChildren<EquipWea>();
		panelKnap = GameObject.Find("Canvas/PanelKnapsack").GetComponent<RectTransform>();
		panelShop = GameObject.Find("Canvas/PanelShop").GetComponent<RectTransform>();
		curPanel = panelKnap;
		// The knapsack's start position becomes the shown spot and the shop's start position the
		// hidden spot for all three panels.
		showPos = panelKnap.anchoredPosition;
		hidePos = panelShop.anchoredPosition;
		knapCont = GameObject.Find("Canvas/PanelKnapsack/ViewPort/Contents").transform;
		shopCont = GameObject.Find("Canvas/PanelShop/ViewPort/Contents").transform;
		gemCont = GameObject.Find("Canvas/PanelJewelry/ViewPort/Contents").transform;

		// CreateItems has to run first, because InitializeEquiWea looks up the knapsack cards it
		// fills into ipkKnap.
		CreateItems();
		InitializeEquiWea();

		if (GameInformation.isTutorial)
		{
			StartCoroutine(Tutorial.OnMouseClick(Tutorial.OnDialogMM0, 3));
		}
	}

	/// <summary>
	/// 初始化各类预设卡片
	/// </summary>
	private void CreateItems()
	{
		int tempShopCount = 0;

		//仓库卡片预设
		foreach(Weapon wea in GameInformation.knapWeapons)
		{
			CreateKnapItem(wea);
		}

		//商店卡片预设
		foreach(int i in GameInformation.shopWeapons)
		{
			if(tempShopCount < maxShopNum)
			{
				tempShopCount++;
				CreateShopItem(i);
			}
			else
			{
				break;
			}
		}

		//生效宝石武器车卡片预设（非生效宝石类型）
		foreach(int i in GameInformation.gemWeapons)
		{
			CreateGemWeapon(i);
		}

		// This runs after the gem cards exist, so their buttons match the current gem count.
		UpdateGem();
	}

	/// <summary>
	/// 创建仓库卡片
	/// </summary>
	/// <param name="tempKnap"></param>
	public static void CreateKnapItem(Weapon tempKnap)
	{
		GameObject itemPre = Instantiate(Resources.Load<GameObject>("Prefabs/KnapItemPre"));
		itemPre.transform.SetParent(knapCont, false);

		ItemPreKnap item = itemPre.GetComponent<ItemPreKnap>();
		item.wea = tempKnap;
		item.Initialize();

		ipkKnap.Add(item);
	}

	/// <summary>
	/// 创建商店卡片
	/// </summary>
	/// <param name="tempID"></param>
	public static void CreateShopItem(int tempID)
	{
		GameObject itemPre = Instantiate(Resources.Load<GameObject>("Prefabs/ShopItemPre"));
		itemPre.transform.SetParent(shopCont, false);

		ItemPreShop item = itemPre.GetComponent<ItemPreShop>();
		item.wea = Weapons._weapons[tempID];
		item.Initialize();
	}

	/// <summary>
	/// 创建宝石武器车卡片
	/// </summary>
	/// <param name="tempID"></param>
	public static void CreateGemWeapon(int tempID)
	{
		GameObject itemPre = Instantiate(Resources.Load<GameObject>("Prefabs/GemWeaponPre"));
		itemPre.transform.SetParent(gemCont, false);

		ItemPreGemWeapon item = itemPre.GetComponent<ItemPreGemWeapon>();
		item.wea = Weapons._weapons[tempID];
		item.Initialize();
	}

	#region "切换面板：仓库、商店、生效宝石"
	public void OnKnapsack()
	{
		// The current panel is hidden before the requested one is shown, so choosing the panel
		// already in view leaves it shown.
		curPanel.anchoredPosition = hidePos;
		panelKnap.anchoredPosition = showPos;
		curPanel = panelKnap;
	}

	public void OnShop()
	{
		curPanel.anchoredPosition = hidePos;
		panelShop.anchoredPosition = showPos;
		curPanel = panelShop;
	}

	public void OnJewelry()
	{
		curPanel.anchoredPosition = hidePos;
		panelJewelry.anchoredPosition = showPos;
		curPanel = panelJewelry;
	}
	#endregion

	/// <summary>
	/// 初始化武器装备槽位：若之前装备过的武器仍在仓库卡片中则关闭本次重新装备的选项
	/// </summary>
	private void InitializeEquiWea()
	{
		// Slot i gets saved weapon i, so there must be no more saved weapons than slots. The first
		// knapsack card with the same id has its equip button disabled and bound to the slot.
		for (int i = 0; i < GameInformation.equiWeas.Count; i++)
		{
			equipWeas[i].OnInitialize(GameInformation.equiWeas[i]);
			foreach(ItemPreKnap ipk in ipkKnap)
			{
				if(ipk.wea.id == GameInformation.equiWeas[i].id)
				{
					equipWeas[i].btn = ipk.btnEquip;
					ipk.btnEquip.interactable = false;
					break;
				}
			}
		}
	}

	/// <summary>
	/// 按钮是否购买
	/// </summary>
	public static void UpdateAllButtonIsCanBuy()
	{
		foreach(ItemPreKnap ipk in ipkKnap)
		{
			ipk.GoldUpdate();
		}

		foreach(ItemPreShop shopItem in ips)
		{
			shopItem.GoldUpdate();
		}

		// This relies on ItemHpAdd and ItemSkillLevel having registered themselves in their Start.
		iha.GoldUpdate();
		isl.GoldUpdate();
	}

	public static void UpdateGem()
	{
		foreach(ItemPreGem gemItem in ipg)
		{
			// Gem weapons are enabled when gems reach their Price. For example, with 50 gems and a
			// price of 80 the button is disabled. A jewelry item already in effect (value 1) keeps
			// its disabled button.
			ItemPreJewelry ipj = gemItem as ItemPreJewelry;
			if(ipj == null)
			{
				if(GameInformation.gem < gemItem.Price)
				{
					gemItem.Buy.interactable = false;
				}
				else
				{
					gemItem.Buy.interactable = true;
				}
			}
			else
			{
				if(GameInformation.jewelrys[ipj.id] == 0)
				{
					if(GameInformation.gem < ipj.price)
					{
						ipj.buy.interactable = false;
					}
					else
					{
						ipj.buy.interactable = true;
					}
				}
			}
		}
	}

	public void OnSystem()
	{
		systemPanel.SetActive(true);
	}

	public void OnSystemClose()
	{
		systemPanel.SetActive(false);
	}

	/// <summary>
	/// 游戏设置确认：the sticks' layout as edited in the system panel becomes the saved one and the
	/// one the levels use.
	/// </summary>
	public void OnSystemConfirm()
	{
		SettingInfo si = SettingInfo.Singleton;
		// The three entries are built from bs0, bs1 and ms, each giving its anchored position, x
		// scale and image alpha.
		GameInformation.jsInfos = new JsInfo[]
		{
			new JsInfo(si.bs0.anchoredPosition, si.bs0.localScale.x, si.bs0I.color.a),
			new JsInfo(si.bs1.anchoredPosition, si.bs1.localScale.x, si.bs1I.color.a),
			new JsInfo(si.ms.anchoredPosition, si.ms.localScale.x, si.msI.color.a)
		};
		GameInformation.SetCurrentJsInfos();
		GameInformation.Save();
	}

	/// <summary>
	/// 清空数据：starts a new game and shows it.
	/// </summary>
	public void OnClearData()
	{
		GameInformation.NewGame();
		ButtonManage.OnMainMenu();
	}

	/// <summary>
	/// 退出游戏
	/// </summary>
	public void OnQuit()
	{
		GameInformation.Save();
		Application.Quit();
	}

	/// <summary>
	/// 关闭游戏时保存
	/// </summary>
	void OnApplicationQuit()
	{
		GameInformation.Save();
	}

	public void OnAdvertisement()
	{

	}

	public void OnMap()
	{
		// If no slot is filled, a tip prefab is shown instead of loading the map.
		int equPlateCounts = 0;
		foreach(EquipWea ew in equipWeas)
		{
			if(ew.wea != null)
			{
				equPlateCounts++;
			}
		}
		if (equPlateCounts > 0)
		{
			SceneManager.LoadScene("Map");
		}
		else
		{
			GameObject tipPre = Instantiate(Resources.Load<GameObject>("UI/TipPre"));
			Tip tip = tipPre.GetComponent<Tip>();
			tip.ChangeContent("\n你应该先装备一把武器。\n");
		}
	}
}
