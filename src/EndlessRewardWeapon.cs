using System.Collections.Generic;

/// <summary>
/// The weapon ids the endless mode awards, one list per tier of ten waves; an awarded weapon leaves
/// its tier.
/// </summary>
public static class EndlessRewardWeapon
{
    public static List<int>[] arr = new List<int>[]
    {
        new List<int> { 8 }, new List<int> { 8 }, new List<int> { 8 }, new List<int> { 8 }, new List<int> { 8 },
        new List<int> { 9 }, new List<int> { 9 }, new List<int> { 9 }, new List<int> { 9 }, new List<int> { 9 }
    };
}
