using System;

/// <summary>
/// An unlocked level and its achievements; saved in the "id,isPass,isGun,isTime,isGetGem" form.
/// timeCount is the level's time limit in seconds, from Weapons.levelTime.
/// </summary>
public class LevelInfo : IAssigedWithString
{
    public int id;
    public bool isPass;
    public bool isGun;
    public bool isTime;
    public bool isGetGem;
    public int timeCount;

    public LevelInfo()
    {

    }

    public LevelInfo(int _id, bool _isPass, bool _isGun, bool _isTime, bool _isGetGem)
    {
        this.id = _id;
        this.isPass = _isPass;
        this.isGun = _isGun;
        this.isTime = _isTime;
        this.isGetGem = _isGetGem;
        this.timeCount = Weapons._weapons.levelTime[_id];
    }

    object IAssigedWithString.AssigedWithString(string tempString)
    {
        string[] tempStrings = tempString.Split(',');
        return new LevelInfo(int.Parse(tempStrings[0]), bool.Parse(tempStrings[1]), bool.Parse(tempStrings[2]),
            bool.Parse(tempStrings[3]), bool.Parse(tempStrings[4]));
    }

    public override string ToString()
    {
        return string.Format("{0},{1},{2},{3},{4}", id, isPass, isGun, isTime, isGetGem);
    }
}
