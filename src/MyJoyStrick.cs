/*
 * On-screen joystick: Start caches the knob, background and parent canvas and applies a saved
 * layout chosen by the object's name. OnDrag turns the pointer into a canvas-local offset from the
 * background, moves the knob, pinning it to the rim past a threshold, and publishes unitV, angle,
 * isDrag and isOutRadius for derived classes and other readers; OnEndDrag recenters the knob and
 * clears them.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class MyJoyStrick : MonoBehaviour, IDragHandler, IEventSystemHandler, IEndDragHandler
{
	private RectTransform strick;	//控制点
	private RectTransform canvas;	//ui画布
	private RectTransform bgStrick;	//背景
	private float bgRadius;
	private Vector2 targetStrickpos;
	private Touch touch;
	private Vector2 uguiPos;
	public Vector2 unitV;	//单位向量
	protected float angle;	//相对于垂直线的偏移角度


	public bool isDrag;
	protected bool isOutRadius;
	protected RectTransform jsBg;
	protected Image jsBgI;
	protected Image sI;


	public virtual void Start()
	{
		this.strick = transform.Find("Strick").GetComponent<RectTransform>();
		this.canvas = transform.parent.GetComponent<RectTransform>();
		this.bgStrick = transform.GetComponent<RectTransform>();
		// Half the background width, the knob's maximum travel.
		this.bgRadius = bgStrick.sizeDelta.x / 2;

		this.jsBg = transform.GetComponent<RectTransform> ();
		this.jsBgI = transform.GetComponent<Image> ();
		this.sI = strick.GetComponent<Image> ();

		//更改摇杆位置
		if (transform.name == "BulletStrick0")
		{
			// Zero alpha is read as no saved layout, leaving the scene's own position, size and
			// colour.
			if(SettingInfo.currentBs0.alpha != 0f)
			{
				this.jsBg.anchoredPosition = SettingInfo.currentBs0.pos;
				this.jsBg.localScale = new Vector3 (SettingInfo.currentBs0.size, SettingInfo.currentBs0.size);
				Color jbgColor = jsBgI.color;
				jbgColor.a = SettingInfo.currentBs0.alpha;
				this.jsBgI.color = jbgColor;
			}
		}
		else if (transform.name == "BulletStrick1")
		{
			if(SettingInfo.currentBs1.alpha != 0f)
			{
				this.jsBg.anchoredPosition = SettingInfo.currentBs1.pos;
				this.jsBg.localScale = new Vector3 (SettingInfo.currentBs1.size, SettingInfo.currentBs1.size);
				Color jbgColor = jsBgI.color;
				jbgColor.a = SettingInfo.currentBs1.alpha;
				this.jsBgI.color = jbgColor;
			}
		}
		else if (transform.name == "MoveStrick")
		{
			if(SettingInfo.currentMs.alpha != 0f)
			{
				this.jsBg.anchoredPosition = SettingInfo.currentMs.pos;
				this.jsBg.localScale = new Vector3 (SettingInfo.currentMs.size, SettingInfo.currentMs.size);
				Color jbgColor = jsBgI.color;
				jbgColor.a = SettingInfo.currentMs.alpha;
				this.jsBgI.color = jbgColor;
			}
		}
	}

	public virtual void OnDrag(PointerEventData eventData)
	{
		isDrag = true;
		// The pointer's own position, which stays right when another finger lifts first.
		this.touch.position = eventData.position;	//获取触屏

		//将触点屏幕坐标转为画布内的局部坐标
		RectTransformUtility.ScreenPointToLocalPointInRectangle(canvas, touch.position, eventData.enterEventCamera, out uguiPos);
		targetStrickpos = uguiPos - bgStrick.anchoredPosition;	//计算与螺栓坐标的偏移值
		unitV = targetStrickpos.normalized;//计算单位向量（将向量化整为1）
		// The test is a square of half the radius per axis: with bgRadius 100, an offset of (60,
		// 0) snaps the knob to (100, 0), while (40, 40) is used as is.
		if(targetStrickpos.x > bgRadius / 2 || targetStrickpos.x < -bgRadius / 2 || 
			targetStrickpos.y > bgRadius / 2 || targetStrickpos.y < -bgRadius / 2)
		{
			strick.anchoredPosition = unitV * bgRadius;	//若触点偏移超出范围，则将螺栓移动到以螺杆为中心背景半径为半径的圆点上
			isOutRadius = true;
		}
		else
		{
			strick.anchoredPosition = targetStrickpos;	//若触点偏移在范围内，则将螺栓位置设置为与触点位置相同
			isOutRadius = false;
		}
		// Atan2(x, y) measures from straight up, clockwise: up gives 0, right 90, left -90.
		angle = Mathf.Atan2(strick.anchoredPosition.x, strick.anchoredPosition.y) * 180 / Mathf.PI;	//计算与上边界向量的夹矩（弧度），计算后再转为角度值。
	}

	public virtual void OnEndDrag(PointerEventData eventData)
	{
		isDrag = false;
		strick.anchoredPosition = Vector2.zero;	//结束拖买后将螺栓移回到中心
		unitV = Vector2.zero;//单位向量为零
		angle = 0f;
	}
}
