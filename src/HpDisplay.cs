/*
 * Shows a health slider on the UI canvas that tracks a world transform. Initialize attaches it and
 * sets its range, and each Follow call subtracts damage and keeps the bar 0.3 units below the
 * target for two seconds before hiding it.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
//血条跟随组件
public class HpDisplay : MonoBehaviour {
    private Transform hpPos;
    private Slider hpS;
    private RectTransform hpR;
    private RectTransform canvas;
	// Use this for initialization
	public void Initialize (Transform tempHpPos,float tempMaxHp) {
        canvas=GameObject.Find("Canvas").GetComponent<RectTransform>();
        transform.SetParent(GameObject.Find("Canvas").transform,false);
        // The first sibling is drawn first, so the bar sits behind other canvas UI.
        transform.GetComponent<RectTransform>().SetAsFirstSibling();
        hpPos=tempHpPos;
        hpS=transform.GetComponent<Slider>();
        hpS.maxValue=tempMaxHp;
        hpS.value=hpS.maxValue;
        hpR=transform.GetComponent<RectTransform>();
	}
    public IEnumerator Follow(float tempDamage)
    {
        bool isDisPlayer=true;
        hpS.value-=tempDamage;
        StartCoroutine(Universal.ToCountDown(2,()=>{
            isDisPlayer=false;
        }));
        //血条随目标移动
        while (isDisPlayer)
        {
            if(hpPos!=null&&hpS.value>0){
                Vector3 vs=Camera.main.WorldToScreenPoint(hpPos.position-new Vector3(0,0.3f));
                Vector2 outUguiPos;
                RectTransformUtility.ScreenPointToLocalPointInRectangle(canvas,vs,Camera.main,out outUguiPos);
                hpR.anchoredPosition=outUguiPos;
            }else{
                // The bar is destroyed once its target is gone or its value reaches zero.
                Destroy(gameObject);
            }
            yield return 0;
        }
        gameObject.SetActive(false);
    }
}
