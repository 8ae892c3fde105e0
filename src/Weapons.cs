/*
 * Weapon and player data are read from the "Jsons/WeaponsJson" text asset into the static _weapons
 * through JsonUtility. Initialized must run before indexing or before parsing a Weapon from text.
 * A Weapon's text form "id,nowCapacity" lets PlayerPrefsX save a weapon as its id and ammo count.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class Weapons
{
    public Weapon[] weapons;

    public Player[] players;

    public int[] levelTime;

    public static Weapons _weapons;
    public static void Initialized()
    {
        TextAsset textAsset= Resources.Load<TextAsset>("Jsons/WeaponsJson");
        _weapons= JsonUtility.FromJson< Weapons> (textAsset.text);
    }

    /// <summary>
    /// Indexes by array position, not by the weapon's id field.
    /// </summary>
    public Weapon this[int _index]
    {
        get
        {
            return weapons[_index];
        }
    }

}

[Serializable]
public class Player
{
    public int id;
    public int price;
    public int maxSkillLevel;
    public int skillUpPrice;
    public string description;

}

[Serializable]
public class Weapon : IAssigedWithString
{
    public int id;
    public string name;
    public string weaponType;

    public float damage;

    public float rate;

    public int penetrate;

    public float controlTime;

    public int maxCapacity;

    public string description;

    public int bulletPrice;

    public int price;

    public string bulletSkill;
    public int bulletSkillLevel;

    public int nowCapacity;


    object IAssigedWithString.AssigedWithString(string tempString)
    {
        string[] tempStrings = tempString.Split(',');
        int tempId = int.Parse(tempStrings[0]);
        // Returns the loaded table entry itself and sets its capacity, so two saved entries with
        // the same id become one object holding the last capacity.
        Weapon tempW = Weapons._weapons[tempId];
        tempW.nowCapacity = int.Parse(tempStrings[1]);
        return tempW;
    }

    public override string ToString()
    {
        // For example id 2 with 30 rounds gives "2,30".
        return string.Format("{0},{1}", id, nowCapacity);
    }
}
