using UnityEngine;

/// <summary>
/// One cell of the pathing grid: its centre in world space and whether it is blocked (1) or free (0).
/// </summary>
public class Note
{
    public Vector3 worldPos;
    public int type;

    public Note(Vector3 _worldPos, int _type)
    {
        this.worldPos = _worldPos;
        this.type = _type;
    }
}
