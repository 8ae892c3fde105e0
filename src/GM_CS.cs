/*
 * Runs the character select screen. Start finds the UI by scene path, shows the saved current
 * character and binds the buttons. Next and last wrap around the player table and rebind the
 * confirm button. An owned character gets OnDetermine; an unowned one gets OnBuy with its price
 * shown, and the button is enabled only if gold covers it. Confirming saves the choice to
 * GameInformation and returns to the main menu.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Linq;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;

/// <summary>
/// 选角界面的脚本
/// </summary>
public class GM_CS : MonoBehaviour
{
    private Image playerIcon;//玩家头像
    private Text description;//人物描述
    private Button nextBtn;//下一个玩家
    private Button lastBtn;//上一个玩家
    private Button determineBtn;//确定
    private Button back;//返回键

    /// <summary>
    /// Label on the confirm button, switched between the confirm text and the price.
    /// </summary>
    private Text deterT;

    private int curPlayer;

    private void Start()
    {
        back = GameObject.Find("Canvas/Back").GetComponent<Button>();
        playerIcon = GameObject.Find("Canvas/PlayerIcon").GetComponent<Image>();
        description = GameObject.Find("Canvas/Description/Text").GetComponent<Text>();
        nextBtn = GameObject.Find("Canvas/ButtonNext").GetComponent<Button>();
        lastBtn = GameObject.Find("Canvas/ButtonLast").GetComponent<Button>();
        determineBtn = GameObject.Find("Canvas/Determine").GetComponent<Button>();
        deterT = GameObject.Find("Canvas/Determine/Text").GetComponent<Text>();

        // The starting character is bound to OnDetermine with no ownership or price check.
        curPlayer = GameInformation.currentCharacter;
        playerIcon.sprite = Resources.Load<Sprite>("PlayerIcons/" + curPlayer);
        description.text = Weapons._weapons.players[curPlayer].description;

        nextBtn.onClick.AddListener(OnNext);
        lastBtn.onClick.AddListener(OnLast);
        determineBtn.onClick.AddListener(OnDetermine);
        back.onClick.AddListener(OnBack);
    }

    /// <summary>
    /// 下一个玩家
    /// </summary>
    public void OnNext()
    {
        curPlayer += 1;
        // Wraps forward: with 4 characters, index 3 becomes 0.
        curPlayer = curPlayer % Weapons._weapons.players.Length;
        if (GameInformation.ownCharacters.Contains(curPlayer))
        {
            deterT.text = "确认";
            // Listeners are cleared before rebinding so the button never fires both confirm and
            // buy.
            determineBtn.onClick.RemoveAllListeners();
            determineBtn.onClick.AddListener(OnDetermine);
            determineBtn.interactable = true;
        }
        else
        {
            deterT.text = string.Format("购买：{0}",Weapons._weapons.players[curPlayer].price);
            determineBtn.onClick.RemoveAllListeners();
            determineBtn.onClick.AddListener(OnBuy);
            // Gold is checked only here while browsing; OnBuy does not check it again.
            if (GameInformation.gold >= Weapons._weapons.players[curPlayer].price)
            {
                determineBtn.interactable = true;
            }
            else
            {
                determineBtn.interactable = false;
            }
        }

        

        // Icon sprites are loaded by index from PlayerIcons, so their names must match table
        // positions.
        playerIcon.sprite = Resources.Load<Sprite>("PlayerIcons/" + curPlayer);
        description.text = Weapons._weapons.players[curPlayer].description;
    }

    /// <summary>
    /// 上一个玩家
    /// </summary>
    public void OnLast()
    {
        curPlayer -= 1;
        // GetUpperBound(0) is the last index, so with 4 characters index 0 wraps to 3.
        if (curPlayer < 0) curPlayer = Weapons._weapons.players.GetUpperBound(0);

        if (GameInformation.ownCharacters.Contains(curPlayer))
        {
            deterT.text = "确认";
            determineBtn.onClick.RemoveAllListeners();
            determineBtn.onClick.AddListener(OnDetermine);
            determineBtn.interactable = true;
        }
        else
        {
            deterT.text = string.Format("购买：{0}", Weapons._weapons.players[curPlayer].price);
            determineBtn.onClick.RemoveAllListeners();
            determineBtn.onClick.AddListener(OnBuy);
            if (GameInformation.gold >= Weapons._weapons.players[curPlayer].price)
            {
                determineBtn.interactable = true;
            }
            else
            {
                determineBtn.interactable = false;
            }
        }

        playerIcon.sprite = Resources.Load<Sprite>("PlayerIcons/" + curPlayer);
        description.text = Weapons._weapons.players[curPlayer].description;
    }

    /// <summary>
    /// 选好人物返回主界面
    /// </summary>
    public void OnDetermine()
    {
        SoundsManage._SoundsManage.OnButton();
        // Only confirming stores the browsed index; leaving through OnBack keeps the previous
        // choice.
        GameInformation.currentCharacter = curPlayer;
        ButtonManage.OnMainMenu();
    }

    public void OnBuy()
    {
        SoundsManage._SoundsManage.OnBuy();
        // Buying adds ownership, deducts the price and rebinds to confirm, but stays on this
        // screen until the player confirms.
        GameInformation.ownCharacters.Add(curPlayer);
        deterT.text = "确认";
        determineBtn.onClick.RemoveAllListeners();
        determineBtn.onClick.AddListener(OnDetermine);
        GameInformation.gold -= Weapons._weapons.players[curPlayer].price;
    }

    /// <summary>
    /// 返回
    /// </summary>
    public void OnBack()
    {
        SoundsManage._SoundsManage.OnButton();
        ButtonManage.OnMainMenu();
    }
}
