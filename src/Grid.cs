using UnityEngine;

/// <summary>
/// Lays the pathing grid over the built map: cell [x, y] sits x cells right of and y cells above
/// mapOrigin, and is blocked where a collider of the given layer stands on it.
/// </summary>
public class Grid
{
    public static Vector2 mapOrigin;

    /// <summary>
    /// Columns by rows.
    /// </summary>
    public static Vector2 GetMapSize(int[,] tempMap)
    {
        return new Vector2(tempMap.GetLength(1), tempMap.GetLength(0));
    }

    /// <summary>
    /// Fills Pathing.NoteArray. The player shares the wall layer, so it never blocks a cell.
    /// </summary>
    public static void CreateGrid(Vector2 tempOrigin, Vector2 tempSize, int tempLayer, float tempCellSize)
    {
        mapOrigin = tempOrigin;
        int width = (int)tempSize.x;
        int height = (int)tempSize.y;
        Pathing.NoteArray = new Note[width, height];
        for (int x = 0; x < width; x++)
        {
            for (int y = 0; y < height; y++)
            {
                Vector2 pos = tempOrigin + new Vector2(x * tempCellSize, y * tempCellSize);
                int type = 0;
                foreach (var hit in Physics2D.CircleCastAll(pos, tempCellSize / 4, Vector2.zero, 0, 1 << tempLayer))
                {
                    if (hit.transform.tag != "Player")
                    {
                        type = 1;
                    }
                }
                Pathing.NoteArray[x, y] = new Note(pos, type);
            }
        }
    }
}
