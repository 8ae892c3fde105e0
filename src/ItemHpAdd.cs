/*
 * The HP-upgrade card for the current character. Its price is read from GameInformation.HpPrices.
 * Each purchase adds addHp to that character's HP, raises the stored price by addPrice and
 * refreshes every buy button.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class ItemHpAdd : MonoBehaviour
{
	private Text priceText;
	private Text discription;
	public Button buy;
	public int price;
	private int addPrice = 10;
	private int addHp = 10;

	private void Start()
	{
		GM_MM.iha = this;

		buy = transform.Find("Buy").GetComponent<Button>();
		priceText = buy.transform.Find("Text").GetComponent<Text>();
		price = GameInformation.HpPrices[GameInformation.currentCharacter];
		priceText.text = price.ToString();

		discription = transform.Find("Description").GetComponent<Text>();
		discription.text = string.Format("当前血量：{0}\n\n血量升级", GameInformation.hps[GameInformation.currentCharacter]);

		GoldUpdate();
		buy.onClick.AddListener(OnBuy);
	}

	public void OnBuy()
	{
		// For example, with gold 100 and price 50: gold becomes 50, HP rises by 10 and the next
		// price becomes 60. Gold is not checked here; GoldUpdate disables the button when gold
		// falls short.
		GameInformation.gold -= price;
		GameInformation.hps[GameInformation.currentCharacter] += addHp;
		GM_MM.goldT.text = string.Format("金钱：{0}", GameInformation.gold);

		discription.text = string.Format("当前血量：{0}\n\n血量升级", GameInformation.hps[GameInformation.currentCharacter]);
		GameInformation.HpPrices[GameInformation.currentCharacter] += addPrice;
		price = GameInformation.HpPrices[GameInformation.currentCharacter];
		priceText.text = price.ToString();

		GM_MM.UpdateAllButtonIsCanBuy();
	}

	public void GoldUpdate()
	{
		// The button is enabled when gold equals the price exactly.
		if (GameInformation.gold >= price)
		{
			buy.interactable = true;
		}
		else
		{
			buy.interactable = false;
		}
	}
}
