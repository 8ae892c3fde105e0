/*
 * Controls one on-screen weapon slot, Weapon0 or Weapon1, and keeps its BulletStrick's weapon and
 * bullet prefab in step with the slot's current weapon. Start picks the stick, partner slot and
 * carried weapon by this object's name, then hides the alternate slot buttons. Clicks alternate
 * between opening and closing those buttons, and closing reapplies the current weapon to the stick
 * through BulletPreChange.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class WeaponSelecting : MonoBehaviour, IPointerClickHandler
{
    private Text curBulletNum;

    public Slider cd;

    public BulletStrick bs;
    public Weapon curWea;
    public Image curIma;

    public WeaponSolt btn1, btn2;

    public int clickNum = 0;

    public WeaponSelecting otherWS;

    void Start()
    {
        GM_L.weaSelectings.Add(this);
        this.cd = transform.Find("SliderCD").GetComponent<Slider>();
        this.curIma = transform.Find("Current").GetComponent<Image>();
        // Weapon0 takes the first carried weapon, and Weapon1 is set up only when at least two
        // weapons are carried.
        if (this.transform.name == "Weapon0")
        {
            this.bs = GameObject.Find("Canvas/BulletStrick0").GetComponent<BulletStrick>();

            bs.ws = this;
            // transform.Find is used so the partner slot is found even if it is inactive.
            this.otherWS = GameObject.Find("Canvas").transform.Find("Weapon1").GetComponent<WeaponSelecting>();

            this.curWea = GM_L.bringWeas[0].wea;
            this.curIma.sprite = GM_L.bringWeas[0].ima.sprite;

            this.curBulletNum = GameObject.Find("Canvas/Weapon0/CurBulletNum").GetComponent<Text>();
            UpdateCurButtleNum();
        }
        else if(GM_L.bringWeas.Count > 1)
        {
            this.bs = GameObject.Find("Canvas/BulletStrick1").GetComponent<BulletStrick>();

            bs.ws = this;
            this.otherWS = GameObject.Find("Canvas").transform.Find("Weapon0").GetComponent<WeaponSelecting>();

            this.curWea = GM_L.bringWeas[1].wea;
            this.curIma.sprite = GM_L.bringWeas[1].ima.sprite;

            this.curBulletNum = GameObject.Find("Canvas/Weapon1/CurBulletNum").GetComponent<Text>();
            UpdateCurButtleNum();
        }

        btn1 = transform.Find("1").GetComponent<WeaponSolt>();
        btn2 = transform.Find("2").GetComponent<WeaponSolt>();
        HideSlot();
    }
    //-----------------
    #region 点击
    public void OnPointerClick(PointerEventData eventData)
    {
        this.clickNum++;
        // Closing the partner's buttons first keeps only one slot's choices open.
        if (this.otherWS.gameObject.activeInHierarchy)
        {
            this.otherWS.HideSlot();
        }

        // The first click opens the choices; the second plays the equip sound and closes them, and
        // HideSlot resets the count to 0.
        switch (this.clickNum)
        {
            case 1:
                DisPlaySlot();
                break;
            case 2:
                SoundsManage._SoundsManage.OnEquip();
                HideSlot();
                break;
        }
    }
    #endregion
    //-------------------
    #region 显示武器备选位置
    public void DisPlaySlot()
    {
        // Shows one alternate button per carried weapon beyond the current one: 1 weapon shows
        // none and 3 show both, while other counts change nothing.
        switch (GM_L.bringWeas.Count)
        {
            case 1:
                btn1.gameObject.SetActive(false);
                btn2.gameObject.SetActive(false);
                break;
            case 2:
                btn1.gameObject.SetActive(true);
                btn1.ChangeableSetting();
                btn2.gameObject.SetActive(false);
                break;
            case 3:
                btn1.gameObject.SetActive(true);
                btn1.ChangeableSetting();
                btn2.gameObject.SetActive(true);
                btn2.ChangeableSetting();
                break;
        }
    }
    #endregion
    #region 关闭显示
    public void HideSlot()
    {
        this.BulletPreChange(this.curWea);
        this.clickNum = 0;
        btn1.gameObject.SetActive(false);
        btn2.gameObject.SetActive(false);
    }
    #endregion
    //-----------------
    #region 更改UI状态
    public void UpdateCurButtleNum()
    {
        // Weapons with maxCapacity 0 or less show a blank count instead of a number.
        if (this.curWea.maxCapacity > 0)
        {
            this.curBulletNum.text = this.curWea.nowCapacity.ToString();

        }
        else
        {
            this.curBulletNum.text = string.Empty;

        }
    }
    #endregion
    //------------------
    #region 子弹更改
    public void BulletPreChange(Weapon tempWea)
    {
        this.bs.wea = this.curWea;
        // The prefab path ends with the weapon type, so weaponType 2 loads
        // Bullets/PlayerBulletPre2.
        this.bs.bulletPre = Resources.Load<GameObject>("Bullets/PlayerBulletPre" + this.bs.wea.weaponType);
    }
    #endregion
}
