/*
 * Weapon cards for the main menu. ItemPre fills the shared icon and stat texts from wea. The
 * subclasses add a buy or equip action: gem-weapon cards, knapsack cards and shop cards.
 * ItemPreJewelry is a separate gem item that shares the ItemPreGem interface, so GM_MM.UpdateGem
 * can treat both gem kinds alike. Buying a weapon removes it from its shop or gem list, adds it to
 * knapWeapons, creates a knapsack card through GM_MM, takes the currency, refreshes the buttons
 * and destroys the bought card.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ItemPre : MonoBehaviour
{
	//基础卡片的数据类型
	[HideInInspector]
	public Weapon wea;
	[HideInInspector]
	public Image weaIcon;
	[HideInInspector]
	public Text weaName;
	[HideInInspector]
	public Text weaRate;
	[HideInInspector]
	public Text weaDamage;
	[HideInInspector]
	public Text weaPenetrate;
	[HideInInspector]
	public Text weaCapacity;
	[HideInInspector]
	public Text weaControlTime;
	[HideInInspector]
	public Text weaType;
	[HideInInspector]
	public Text weaDescription;

	/// <summary>
	/// wea must be set before this call. The capacity text is left to the subclasses. The
	/// description is replaced only when bulletSkillLevel is above 0; otherwise the prefab's text
	/// stays.
	/// </summary>
	public virtual void Initialize()
	{
		weaIcon = transform.Find("Icon").GetComponent<Image>();
		weaName = transform.Find("Name").GetComponent<Text>();
		weaRate = transform.Find("Rate").GetComponent<Text>();
		weaDamage = transform.Find("Damage").GetComponent<Text>();
		weaPenetrate = transform.Find("Penetrate").GetComponent<Text>();
		weaCapacity = transform.Find("Capacity").GetComponent<Text>();
		weaControlTime = transform.Find("ControlTime").GetComponent<Text>();
		weaType = transform.Find("Type").GetComponent<Text>();
		weaDescription = transform.Find("DescriptionBG/Description").GetComponent<Text>();

		weaIcon.sprite = Resources.Load<Sprite>("Icons/" + wea.id.ToString());
		weaName.text = wea.name;
		weaRate.text = "射速:" + wea.rate + "秒";
		weaDamage.text = "伤害:" + wea.damage;
		weaPenetrate.text = "穿透:" + wea.penetrate;
		weaControlTime.text = "控制时间:" + wea.controlTime + "秒";
		weaType.text = "类型:" + wea.weaponType;
		if (wea.bulletSkillLevel > 0) {
			weaDescription.text = string.Format("技能等级：{0}\n{1}", wea.bulletSkillLevel, wea.description);
		}
	}
}

public class ItemPreGemWeapon : ItemPre, ItemPreGem
{
	public Button buy;
	private Text price;

	public Button Buy
	{
		get
		{
			return buy;
		}
	}

	public int Price
	{
		get
		{
			// This parses the buy label, which Initialize set to wea.price.
			return int.Parse(price.text);
		}
	}

	public override void Initialize()
	{
		buy = transform.Find("Buy").GetComponent<Button>();
		base.Initialize();
		weaCapacity.text = string.Format("子弹:{0}/{1}", 0, wea.maxCapacity);
		// A negative maxCapacity is shown as unlimited bullets.
		if (wea.maxCapacity < 0)
		{
			weaCapacity.text = string.Format("无限子弹");
		}
		buy.onClick.AddListener(OnBuy);
		price = buy.GetComponentInChildren<Text>();
		price.text = wea.price.ToString();
		GM_MM.ipg.Add(this);
	}

	public void OnBuy()
	{
		SoundsManage._SoundsManage.OnBuy();

		// The card leaves ipg before UpdateGem runs, so the card about to be destroyed is not
		// refreshed.
		GM_MM.ipg.Remove(this);
		GameInformation.gemWeapons.Remove(wea.id);
		GameInformation.knapWeapons.Add(wea);
		GM_MM.CreateKnapItem(wea);
		// Gems are not checked here; UpdateGem disables the button when gems fall short.
		GameInformation.gem -= wea.price;
		GM_MM.jT.text = string.Format("宝石：{0}", GameInformation.gem);
		GM_MM.UpdateGem();

		Destroy(gameObject);
	}
}

public class ItemPreJewelry : MonoBehaviour, ItemPreGem
{
	public int id;
	public int price;
	public Button buy;
	private Text buyT;

	public int Price
	{
		get
		{
			return price;
		}
	}

	public Button Buy
	{
		get
		{
			return buy;
		}
	}

	private void Start()
	{
		// The item registers itself for UpdateGem. A jewelrys value of 1 means it is already in
		// effect, so the button starts disabled.
		GM_MM.ipg.Add(this);
		buy = transform.Find("Buy").GetComponent<Button>();
		buyT = buy.transform.GetComponentInChildren<Text>();
		buy.onClick.AddListener(OnBuy);
		if (GameInformation.jewelrys[id] == 1)
		{
			buy.interactable = false;
			buyT.text = "已生效";
		}
		else
		{
			buy.interactable = true;
			buyT.text = price.ToString();
		}
	}

	public void OnBuy()
	{
		// The item can be bought once, since the button stays disabled afterwards.
		GameInformation.jewelrys[id] = 1;
		GameInformation.gem -= price;
		GM_MM.jT.text = string.Format("宝石：{0}", GameInformation.gem);
		GM_MM.UpdateGem();
		buy.interactable = false;
		buyT.text = "已生效";
	}
}

/// <summary>
/// 仓库卡片
/// </summary>
public class ItemPreKnap : ItemPre
{
	public Button btnEquip;
	public Button btnBullet;

	/// <summary>
	/// 初始化仓库中装备的卡片：数据传输、按钮监听
	/// </summary>
	public override void Initialize()
	{
		btnBullet = transform.Find("BtnBullet").GetComponent<Button>();
		base.Initialize();
		weaCapacity.text = string.Format("子弹:{0}/{1}", wea.nowCapacity, wea.maxCapacity);
		
		btnEquip = transform.Find("BtnEquip").GetComponent<Button>();
		btnEquip.onClick.AddListener(OnEquip);
		btnBullet.onClick.AddListener(OnBullet);
		GoldUpdate();

		// Weapons with unlimited bullets hide the bullet button.
		if(wea.maxCapacity < 0)
		{
			weaCapacity.text = string.Format("无限子弹");
			btnBullet.gameObject.SetActive(false);
		}
		else
		{
			Text txt = btnBullet.transform.Find("Text").GetComponent<Text>();
			txt.text = string.Format("子弹：{0}", wea.bulletPrice);
		}
	}

	/// <summary>
	/// 仓库购买子弹
	/// </summary>
	public void OnBullet()
	{
		#region "音效"
		SoundsManage._SoundsManage.OnBuy();
		#endregion

		// For example, with 3/5 bullets, a bullet price of 20 and gold 100, the result is 4/5
		// bullets and gold 80.
		GameInformation.gold -= wea.bulletPrice;
		GM_MM.goldT.text = string.Format("金钱：{0}", GameInformation.gold);
		++wea.nowCapacity;
		weaCapacity.text = string.Format("子弹:{0}/{1}", wea.nowCapacity, wea.maxCapacity);
		GM_MM.UpdateAllButtonIsCanBuy();
		GoldUpdate();
	}

	/// <summary>
	/// 判断当前持有的卡片币够不够购买，不够则按钮无法点击
	/// </summary>
	public void GoldUpdate()
	{
		// The bullet button is enabled only when the bullet is affordable and the weapon is not
		// full.
		if(GameInformation.gold >= wea.bulletPrice && wea.nowCapacity < wea.maxCapacity)
		{
			btnBullet.interactable = true;
		}
		else
		{
			btnBullet.interactable = false;
		}
	}

	/// <summary>
	/// 装备武器入口
	/// </summary>
	public void OnEquip()
	{
		#region "音效"
		SoundsManage._SoundsManage.OnEquip();
		#endregion

		// The weapon goes into the first empty slot; when every slot is full, nothing happens.
		foreach (EquipWea ew in GM_MM.equipWeas)
		{
			if (ew.wea == null)
			{
				GameInformation.equiWeas.Add(wea);
				ew.OnEquip(wea, weaIcon, btnEquip);
				btnEquip.interactable = false;
				break;
			}
		}
	}
}

/// <summary>
/// 商店购买武器卡片
/// </summary>
public class ItemPreShop : ItemPre
{
	public Button buy;
	private Text price;

	/// <summary>
	/// 初始化商店武器卡片：数据传输、注册监听
	/// </summary>
	public override void Initialize()
	{
		buy = transform.Find("Buy").GetComponent<Button>();
		base.Initialize();
		weaCapacity.text = string.Format("子弹:{0}/{1}", 0, wea.maxCapacity);
		if(wea.maxCapacity < 0)
		{
			weaCapacity.text = string.Format("无限子弹");
		}
		buy.onClick.AddListener(OnBuy);
		price = buy.GetComponentInChildren<Text>();
		price.text = wea.price.ToString();
		// Registering in ips lets UpdateAllButtonIsCanBuy refresh this card.
		GM_MM.ips.Add(this);
		GoldUpdate();
	}

	/// <summary>
	/// 卡片币足够时，点击"购买"将卡片购入仓库
	/// </summary>
	public void OnBuy()
	{
		#region "音效"
		SoundsManage._SoundsManage.OnBuy();
		#endregion

		// The card leaves ips before the refresh below, so the destroyed card is not updated.
		GM_MM.ips.Remove(this);
		GameInformation.shopWeapons.Remove(wea.id);
		GameInformation.knapWeapons.Add(wea);
		GM_MM.CreateKnapItem(wea);
		GameInformation.gold -= wea.price;
		GM_MM.goldT.text = string.Format("金钱：{0}", GameInformation.gold);

		//购买后，展示出下一个商店武器
		if (GameInformation.shopWeapons.Count >= GM_MM.maxShopNum)
		{
			if(GameInformation.shopWeapons.Count == 1)
			{
				GM_MM.CreateShopItem(GameInformation.shopWeapons[0]);
			}
			else
			{
				GM_MM.CreateShopItem(GameInformation.shopWeapons[GM_MM.maxShopNum - 1]);
			}
		}

		GM_MM.UpdateAllButtonIsCanBuy();

		Destroy(gameObject);
	}

	/// <summary>
	/// 判断当前持有的卡片币是否足够购买
	/// </summary>
	public void GoldUpdate()
	{
		if(GameInformation.gold >= wea.price)
		{
			buy.interactable = true;
		}
		else
		{
			buy.interactable = false;
		}
	}
}
