using UnityEngine.UI;

/// <summary>
/// A card of the gem panel: gem weapons and jewelry, priced in gems.
/// </summary>
public interface ItemPreGem
{
    int Price { get; }
    Button Buy { get; }
}
