/*
 * The skill-upgrade card for the current character. The price is (level - 1) * skillUpPrice +
 * 2000; for example, level 3 with a step of 500 costs 3000. At the character's maxSkillLevel the
 * button is disabled and the label shows the top-level text.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class ItemSkillLevel : MonoBehaviour
{

	private Text priceText;
	private Text discription;
	public Button buy;
	public int price;
	private int addPrice;

	private void Start()
	{
		addPrice = Weapons._weapons.players[GameInformation.currentCharacter].skillUpPrice;
		GM_MM.isl = this;

		buy = transform.Find("Buy").GetComponent<Button>();
		priceText = buy.transform.Find("Text").GetComponent<Text>();
		price = (GameInformation.skillLevels[GameInformation.currentCharacter] - 1) * addPrice + 2000;
		priceText.text = price.ToString();

		discription = transform.Find("Description").GetComponent<Text>();
		discription.text = string.Format("当前技能等级：{0}\n\n技能升级", GameInformation.skillLevels[GameInformation.currentCharacter]);

		GoldUpdate();
		buy.onClick.AddListener(OnBuy);
	}

	public void OnBuy()
	{
		GameInformation.gold -= price;
		++GameInformation.skillLevels[GameInformation.currentCharacter];
		GM_MM.goldT.text = string.Format("金钱：{0}", GameInformation.gold);

		discription.text = string.Format("当前技能等级：{0}\n\n技能升级", GameInformation.skillLevels[GameInformation.currentCharacter]);
		// The new price label can be overwritten by the max-level text when
		// UpdateAllButtonIsCanBuy calls GoldUpdate below.
		price = (GameInformation.skillLevels[GameInformation.currentCharacter] - 1) * addPrice + 2000;
		priceText.text = price.ToString();

		GM_MM.UpdateAllButtonIsCanBuy();
	}

	public void GoldUpdate()
	{
		// The level check comes before the gold check, so a maxed skill stays disabled however
		// much gold is held.
		if (GameInformation.skillLevels[GameInformation.currentCharacter] >= Weapons._weapons.players[GameInformation.currentCharacter].maxSkillLevel)
		{
			priceText.text = "最高等级";
			buy.interactable = false;
		}
		else if (GameInformation.gold >= price)
		{
			buy.interactable = true;
		}
		else
		{
			buy.interactable = false;
		}
	}
}
