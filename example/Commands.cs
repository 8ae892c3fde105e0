/*
 * Runs one typed command line and replies with a line of text: it finds target objects by walking
 * a slash-separated path of names from the scene roots, sends input through StandIn, and with show
 * lists what is on screen and the actors. Find and Pick resolve paths, and Segment builds the same
 * "Name[n]" form while listing, so any path that show prints can be typed back into click, drag or
 * release. After each click, drag, release and key, Frames advances two StandIn steps, while wait
 * advances by its own duration. Numbers are read and printed in the invariant culture, rounded to
 * two places.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The typed commands: click PATH, drag PATH X Y, release PATH, key space, wait SECONDS, show.
/// A PATH runs from a scene root through children (inactive ones too); "Name[n]" picks the n-th
/// (0-based) of the siblings sharing that name.
/// </summary>
public static class Commands
{
    public const string Help = "commands: click PATH | drag PATH X Y | release PATH | key space | wait SECONDS | show";

    public static GameObject Find(string path)
    {
        // An empty path finds nothing, but the check covers only the whole string, so "a//b" still
        // searches for an empty name in its middle step.
        if (string.IsNullOrEmpty(path))
        {
            return null;
        }
        string[] parts = path.Split('/');
        // The first segment is matched among the roots only and each later one among the children
        // of the previous match; the walk stops with null at the first segment that matches
        // nothing.
        GameObject cur = Pick(new List<GameObject>(StandIn.Roots), parts[0]);
        for (int i = 1; i < parts.Length && cur != null; i++)
        {
            cur = Pick(Children(cur), parts[i]);
        }
        return cur;
    }

    public static string Run(string line)
    {
        // A null line counts as empty, and runs of spaces collapse, so "click  Canvas/Menu" equals
        // "click Canvas/Menu"; a name holding two spaces in a row cannot be reached.
        string[] w = (line ?? "").Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0)
        {
            return "";
        }
        // Everything after the command word, rejoined with single spaces; it is empty when only
        // the command was typed, and Find then returns null.
        string rest = string.Join(" ", w, 1, w.Length - 1);
        switch (w[0])
        {
            case "click":
            {
                GameObject go = Find(rest);
                if (go == null) return "no object at " + rest;
                // The reply depends on the boolean StandIn.Click returns; a missing object was
                // already answered above.
                bool taken = StandIn.Click(go);
                Frames();
                return taken ? "clicked " + rest : rest + " did not take the click";
            }
            case "drag":
            {
                float x, y;
                // Both of the last two words must parse as numbers, and the path is everything
                // between them and the command, so a path may contain spaces: "drag
                // Canvas/MoveStrick 50 -20" gives path Canvas/MoveStrick, x 50, y -20.
                if (w.Length < 4 || !Number(w[w.Length - 2], out x) || !Number(w[w.Length - 1], out y))
                    return "usage: drag PATH X Y";
                string path = string.Join(" ", w, 1, w.Length - 3);
                GameObject go = Find(path);
                if (go == null) return "no object at " + path;
                // Read before the drag and the frames, so the reply describes the object as it was
                // when the command came in; the drag is sent even when the object is inactive.
                bool active = go.activeInHierarchy;
                StandIn.Drag(go, new Vector2(x, y));
                Frames();
                return active ? string.Format("dragged {0} by ({1}, {2})", path, F(x), F(y)) : path + " is not active";
            }
            case "release":
            {
                GameObject go = Find(rest);
                if (go == null) return "no object at " + rest;
                bool active = go.activeInHierarchy;
                StandIn.Release(go);
                Frames();
                return active ? "released " + rest : rest + " is not active";
            }
            case "key":
                if (rest != "space") return "unknown key: " + rest;
                // Press, one second of StandIn.Run, release, then the usual two frames.
                StandIn.HoldKey(KeyCode.Space, true);
                StandIn.Run(1);
                StandIn.HoldKey(KeyCode.Space, false);
                Frames();
                return "held space for 1 s";
            case "wait":
            {
                float s;
                // Exactly one argument of zero or more: "wait 0.5" runs half a second, while "wait
                // -1" or a bare "wait" prints the usage line.
                if (w.Length != 2 || !Number(w[1], out s) || s < 0) return "usage: wait SECONDS";
                StandIn.Run(s);
                return "waited " + F(s) + " s";
            }
            case "show":
                return Show();
            default:
                // Command words are case-sensitive, so "Click" lands here.
                return "unknown command: " + w[0] + " (" + Help + ")";
        }
    }

    /// <summary>What a player would see: texts, buttons, sticks and sliders on screen, then the player, the enemies,
    /// the bullets in flight and the ammo pickups.</summary>
    public static string Show()
    {
        StringBuilder sb = new StringBuilder();
        sb.Append("scene ").Append(StandIn.SceneName);
        // The scale is printed only when it differs from 1; a scale of 0.5 adds " (time scale
        // 0.5)".
        if (Time.timeScale != 1)
        {
            sb.Append(" (time scale ").Append(F(Time.timeScale)).Append(")");
        }
        List<string> actors = new List<string>();
        List<string> world = new List<string>();
        foreach (GameObject root in new List<GameObject>(StandIn.Roots))
        {
            // Each root gets the same Name[n] segment that the first step of Find resolves, so the
            // printed paths can be typed back.
            ShowTree(root, Segment(root, new List<GameObject>(StandIn.Roots)), sb, actors, world);
        }
        // Interface lines were written into sb during the walk; the player lines follow, then
        // enemies, bullets and pickups in the order they were met.
        actors.AddRange(world);
        foreach (string a in actors)
        {
            sb.Append('\n').Append(a);
        }
        return sb.ToString();
    }

    static void ShowTree(GameObject go, string path, StringBuilder sb, List<string> players, List<string> world)
    {
        // Returning here also skips every child, so nothing under an inactive object is listed,
        // unlike Find, which walks inactive objects.
        if (!go.activeInHierarchy)
        {
            return;
        }
        RectTransform rt = go.GetComponent<RectTransform>();
        // Interface lines need a RectTransform whose canvas position is on screen; the children
        // are still visited when their parent is off screen.
        if (rt != null && OnScreen(StandIn.CanvasPosition(rt)))
        {
            Text t = go.GetComponent<Text>();
            if (t != null && !string.IsNullOrEmpty(t.text) && t.text.Trim().Length > 0)
            {
                sb.Append("\ntext ").Append(path).Append(": ").Append(OneLine(t.text));
            }
            Button b = go.GetComponent<Button>();
            if (b != null)
            {
                // A Button takes precedence over other click handlers, so an object gets at most
                // one of the button and clickable lines.
                sb.Append("\nbutton ").Append(path).Append(b.interactable ? " (pressable)" : " (locked)");
            }
            else if (go.GetComponent<IPointerClickHandler>() != null)
            {
                Image im = go.GetComponent<Image>();
                // A clickable object without an Image counts as pressable; with one, it is locked
                // when raycastTarget is off.
                bool on = im == null || im.raycastTarget;
                sb.Append("\nclickable ").Append(path).Append(on ? "" : " (locked)");
            }
            // Sliders are excluded here and listed only as sliders.
            if (go.GetComponent<IDragHandler>() != null && go.GetComponent<Slider>() == null)
            {
                sb.Append("\nstick ").Append(path).Append(" at ").Append(Pos(StandIn.CanvasPosition(rt)));
            }
            Slider s = go.GetComponent<Slider>();
            if (s != null)
            {
                sb.Append("\nslider ").Append(path).Append(": ").Append(F(s.value)).Append('/').Append(F(s.maxValue));
            }
        }
        // The branches are exclusive and tested in this order, so an object gets at most one actor
        // line; bullets and pickups are matched by component alone, with no tag check.
        if (go.tag == "Player" && go.GetComponent<PlayersBase>() != null)
        {
            PlayersBase p = go.GetComponent<PlayersBase>();
            players.Add(string.Format("player {0} at {1} hp {2}/{3}", path, Pos(go.transform.position), F(p.hp), F(p.maxHp)));
        }
        else if (go.tag == "Enemy" && go.GetComponent<EnemyBase>() != null)
        {
            EnemyBase e = go.GetComponent<EnemyBase>();
            world.Add(string.Format("enemy {0} at {1} hp {2}/{3}", path, Pos(go.transform.position), F(e.hp), F(e.maxHp)));
        }
        else if (go.GetComponent<Bullet>() != null || go.GetComponent<EnemyBullet>() != null)
        {
            world.Add(string.Format("bullet {0} at {1}", path, Pos(go.transform.position)));
        }
        else if (go.GetComponent<RewardBullet>() != null)
        {
            world.Add(string.Format("pickup {0} at {1}", path, Pos(go.transform.position)));
        }
        List<GameObject> kids = Children(go);
        foreach (GameObject kid in kids)
        {
            // Each child's segment is counted against the same sibling list that Pick searches.
            ShowTree(kid, path + "/" + Segment(kid, kids), sb, players, world);
        }
    }

    static void Frames()
    {
        StandIn.Step();
        StandIn.Step();
    }

    static List<GameObject> Children(GameObject go)
    {
        List<GameObject> kids = new List<GameObject>();
        // GetChild includes inactive children, which is how Find reaches hidden panels.
        for (int i = 0; i < go.transform.childCount; i++)
        {
            kids.Add(go.transform.GetChild(i).gameObject);
        }
        return kids;
    }

    static GameObject Pick(List<GameObject> list, string segment)
    {
        string name = segment;
        int n = 0;
        // The last '[' is used, so "a[b][1]" gives the name "a[b]" and index 1.
        int open = segment.LastIndexOf('[');
        // An index is read only when the segment ends in ']' and the bracket is not its first
        // character: "Wall[2]" gives Wall and 2, while "[2]" or "Wall[x]" is taken whole as a name
        // with index 0.
        if (segment.EndsWith("]") && open > 0 && int.TryParse(segment.Substring(open + 1, segment.Length - open - 2), out n))
        {
            name = segment.Substring(0, open);
        }
        else
        {
            n = 0;
        }
        // Counts down over same-named entries in list order; an index past the last match, or a
        // negative one such as "Wall[-1]", never reaches zero and gives null.
        foreach (GameObject go in list)
        {
            if (go.name == name)
            {
                if (n == 0) return go;
                n--;
            }
        }
        return null;
    }

    /// <summary>The object's name, with [n] when siblings share it.</summary>
    static string Segment(GameObject go, List<GameObject> siblings)
    {
        // With three siblings named Wall and go the second of them, index ends at 1 and count at
        // 3, giving "Wall[1]"; a unique name gets no suffix.
        int index = 0, count = 0;
        foreach (GameObject s in siblings)
        {
            if (s.name == go.name)
            {
                if (s == go) index = count;
                count++;
            }
        }
        return count > 1 ? go.name + "[" + index + "]" : go.name;
    }

    static string OneLine(string text)
    {
        // Empty lines are dropped, so "Gold\n\n10" becomes "Gold / 10"; a '\r' stays in the text.
        return string.Join(" / ", text.Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries)).Trim();
    }

    static bool OnScreen(Vector2 p)
    {
        // Half of a 1280x720 screen centred on the origin, edges included: (640, 360) is on screen
        // and (641, 0) is not.
        return Math.Abs(p.x) <= 640 && Math.Abs(p.y) <= 360;
    }

    static bool Number(string s, out float f)
    {
        // With the invariant culture, '.' is the decimal point whatever the machine's locale, and
        // the Float style accepts a sign and an exponent such as 1e-1.
        return float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out f);
    }

    static string F(float f)
    {
        // Math.Round rounds halves to even by default, so 0.125 prints 0.12, 3.14159 prints 3.14
        // and 2.0 prints 2.
        return Math.Round(f, 2).ToString(CultureInfo.InvariantCulture);
    }

    static string Pos(Vector3 p)
    {
        // Only x and y; z is dropped.
        return "(" + F(p.x) + ", " + F(p.y) + ")";
    }
}
