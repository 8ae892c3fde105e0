using UnityEngine;

/// <summary>
/// Ammo pickup dropped by enemies and put out by incubators: the player touching it gets one bullet
/// for each carried weapon with limited ammo, up to its capacity.
/// </summary>
public class RewardBullet : MonoBehaviour
{
    /// <summary>
    /// The incubator that put this out, if any; it makes more once one is picked up.
    /// </summary>
    public Incubator incu;

    void OnTriggerEnter2D(Collider2D c)
    {
        if (c.tag != "Player")
        {
            return;
        }
        // A negative maxCapacity is unlimited ammo, which this comparison also leaves alone.
        foreach (var tempEW in GM_L.bringWeas)
        {
            if (tempEW.wea.nowCapacity < tempEW.wea.maxCapacity)
            {
                tempEW.wea.nowCapacity++;
            }
        }
        foreach (var tempWS in GM_L.weaSelectings)
        {
            tempWS.UpdateCurButtleNum();
        }
        if (incu != null)
        {
            incu.isHave = false;
        }
        GM_L.restartAllBreaks.Remove(gameObject);
        Destroy(gameObject);
    }
}
