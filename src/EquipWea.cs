/*
 * A weapon slot in the knapsack panel. OnEquip fills it from a knapsack card and keeps that card's
 * equip button. Clicking a filled slot unequips the weapon, turns that button back on and clears
 * the icon.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class EquipWea : MonoBehaviour, IPointerClickHandler
{
	public Image ima;
	public Button btn;
	public Weapon wea;

	private void Awake()
	{
		wea = null;
		ima = GetComponent<Image>();
	}

	public void OnInitialize(Weapon tempWea)
	{
		wea = tempWea;
		if(wea == null)
		{
			return;
		}
		ima.sprite = Resources.Load<Sprite>("Icons/" + tempWea.id);
		ima.color = Color.white;
	}

	/// <summary>
	/// An empty slot ignores clicks. btn must already be set, either by OnEquip or by
	/// GM_MM.InitializeEquiWea.
	/// </summary>
	public void OnPointerClick(PointerEventData eventData)
	{
		if(wea != null)
		{
			GameInformation.equiWeas.Remove(wea);
			wea = null;
			btn.interactable = true;
			ima.color = Color.clear;
		}
	}

	public void OnEquip(Weapon _wea, Image _icon, Button _btn)
	{
		wea = _wea;
		ima.sprite = _icon.sprite;
		btn = _btn;
		ima.color = Color.white;
	}
}
