using System.Collections.Generic;

/// <summary>
/// The weapon ids the endless mode awards, one list per tier of ten waves; an awarded weapon leaves
/// its tier.
/// </summary>
public static class EndlessRewardWeapon
{
    /// <summary>
    /// A new game fills the tiers; they are saved and loaded with the rest of GameInformation.
    /// </summary>
    public static List<int>[] arr = new List<int>[10];
}
