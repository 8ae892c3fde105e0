using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shortest paths over the grid that Grid.CreateGrid lays.
/// </summary>
public class Pathing
{
    public static Note[,] NoteArray;

    /// <summary>
    /// The cells from the one under tempFrom to the one under tempTo, both included, or null when
    /// no way leads there.
    /// </summary>
    /// <param name="isDiagonal">Chasers cut across diagonally (never past a blocked corner);
    /// walkers and path-following bullets keep to the four grid directions.</param>
    public static List<Note> GetPath(Vector3 tempFrom, Vector3 tempTo, bool isDiagonal = true)
    {
        int width = NoteArray.GetLength(0);
        int height = NoteArray.GetLength(1);
        int startX = ToCell(tempFrom.x - Grid.mapOrigin.x), startY = ToCell(tempFrom.y - Grid.mapOrigin.y);
        int endX = ToCell(tempTo.x - Grid.mapOrigin.x), endY = ToCell(tempTo.y - Grid.mapOrigin.y);
        if (!IsFree(startX, startY, width, height, true) || !IsFree(endX, endY, width, height, false))
        {
            return null;
        }
        // Breadth first, so every step, straight or diagonal, counts as one.
        int start = startX + startY * width;
        int end = endX + endY * width;
        var from = new Dictionary<int, int> { { start, start } };
        var open = new Queue<int>();
        open.Enqueue(start);
        while (open.Count > 0)
        {
            int cur = open.Dequeue();
            int x = cur % width, y = cur / width;
            if (cur == end)
            {
                var path = new List<Note>();
                for (int c = end; c != start; c = from[c])
                {
                    path.Add(NoteArray[c % width, c / width]);
                }
                path.Add(NoteArray[startX, startY]);
                path.Reverse();
                return path;
            }
            for (int dx = -1; dx <= 1; dx++)
            {
                for (int dy = -1; dy <= 1; dy++)
                {
                    bool isCorner = dx != 0 && dy != 0;
                    if ((dx == 0 && dy == 0) || (isCorner && !isDiagonal) || !IsFree(x + dx, y + dy, width, height, false)
                        || from.ContainsKey(x + dx + (y + dy) * width))
                    {
                        continue;
                    }
                    if (isCorner && (NoteArray[x + dx, y].type == 1 || NoteArray[x, y + dy].type == 1))
                    {
                        continue;
                    }
                    from[x + dx + (y + dy) * width] = cur;
                    open.Enqueue(x + dx + (y + dy) * width);
                }
            }
        }
        return null;
    }

    static int ToCell(float tempDistance)
    {
        return Mathf.RoundToInt(tempDistance / CreateMapManage.blockDiameter);
    }

    /// <summary>
    /// A mover may stand in a blocked cell (its own start), but no path enters one.
    /// </summary>
    static bool IsFree(int x, int y, int tempWidth, int tempHeight, bool tempIsStart)
    {
        return x >= 0 && y >= 0 && x < tempWidth && y < tempHeight && (tempIsStart || NoteArray[x, y].type != 1);
    }
}
