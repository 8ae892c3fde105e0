/*
 * One slot in a WeaponSelecting list. Clicking it swaps its weapon and sprite with the parent's
 * current ones, then hides the list and refreshes the bullet count. ChangeableSetting initializes
 * the slot once and locks it when it holds the weapon now chosen by the other selector.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class WeaponSolt : MonoBehaviour, IPointerClickHandler
{
	public Weapon wea;

	[HideInInspector]
	public Image ima;
	private WeaponSelecting parent;
	private Image imaBg;

	[HideInInspector]
	public bool isIni;

	/// <summary>
	/// 图标切换
	/// </summary>
	/// <param name="eventData"></param>
	public void OnPointerClick(PointerEventData eventData)
	{
		//音效
		#region
		SoundsManage._SoundsManage.OnEquip();
		#endregion

		// The parent's values are saved first so the two sides can trade places.
		Sprite tempImaspr = parent.curIma.sprite;
		Weapon curWea = parent.curWea;

		parent.curIma.sprite = ima.sprite;
		parent.curWea = wea;

		ima.sprite = tempImaspr;
		wea = curWea;

		parent.HideSlot();
		parent.UpdateCurButtleNum();
	}

	/// <summary>
	/// 当双选武器中有重复的武器时，进行封锁
	/// </summary>
	public void ChangeableSetting()
	{
		Initialize();

		// wea must be set before this check, which Initialize does for slots 1 and 2.
		if (wea.id == parent.otherWS.curWea.id)
		{
			ima.color = Color.red;
			imaBg.color = Color.gray;
			// With raycastTarget off, this Image no longer catches clicks, so OnPointerClick does
			// not fire through it.
			imaBg.raycastTarget = false;
		}
		else
		{
			ima.color = Color.white;
			imaBg.color = Color.white;
			imaBg.raycastTarget = true;
		}
	}

	/// <summary>
	/// 初始化
	/// </summary>
	public void Initialize()
	{
		// isIni makes the setup run only once.
		if (!isIni)
		{
			isIni = true;
			parent = transform.GetComponentInParent<WeaponSelecting>();
			ima = transform.Find("Image").GetComponent<Image>();
			imaBg = transform.GetComponent<Image>();

			//当前按下的武器列表为Weapon0，且所在槽位id为1
			if (parent.name == "Weapon0")
			{
				// Slot 1 of Weapon0 takes the second brought weapon; slot 1 of the other list
				// takes the first.
				if (transform.name == "1")
				{
					ima.sprite = GM_L.bringWeas[1].ima.sprite;
					wea = GM_L.bringWeas[1].wea;
				}
			}
			else
			{
				if (transform.name == "1")
				{
					ima.sprite = GM_L.bringWeas[0].ima.sprite;
					wea = GM_L.bringWeas[0].wea;
				}
			}

			//武器的携带数量额外增加到3个
			if (GM_L.bringWeas.Count == 3 && transform.name == "2")
			{
				ima.sprite = GM_L.bringWeas[2].ima.sprite;
				wea = GM_L.bringWeas[2].wea;
			}
		}
	}
}
