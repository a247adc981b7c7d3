// The host, doing Unity's part: it loads the scene, runs the frames, takes the player's commands, one a
// line, and prints the screen as text after each.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using UnityEngine;

static class Program
{
    const string Usage = "commands: tap NAME, drag PIECE ROW COL, key escape|home, click [X Y], wait SECONDS";
    static Scene scene;

    static void Main()
    {
        scene = Scene.Load();
        string url = Environment.GetEnvironmentVariable("HEX_GAMES_URL");
        if (!string.IsNullOrEmpty(url))
        {
            // As the loader would, before the first touch.
            Coroutine request = Global.instance.StartCoroutine(Global.instance.RequestURL(url));
            for (; !request.isDone; Thread.Sleep(1)) EngineLoop.Frame();
        }
        for (string line = ""; line != null; line = Application.isQuitting ? null : Console.ReadLine())
        {
            if (line != "") Console.WriteLine("> " + line);
            try
            {
                Command(line.Split(' ', StringSplitOptions.RemoveEmptyEntries));
            }
            catch (SystemException)
            {
                Console.WriteLine(Usage);
            }
            Run(0.1f); // short enough that the key's highlight still shows
            Print();
        }
        Application.Quit();
        Console.WriteLine(string.Concat(EngineLoop.Log.Select(l => "log: " + l + "\n")) + "the game quits");
    }

    static void Run(float seconds)
    {
        for (int i = (int)Math.Round(seconds / EngineLoop.Step); i > 0 && !Application.isQuitting; i--) EngineLoop.Frame();
    }

    static float Number(string s) => float.Parse(s, CultureInfo.InvariantCulture);

    static void Command(string[] w)
    {
        switch (w.FirstOrDefault())
        {
            case null: break;
            case "tap": Tap(w[1]); break;
            case "drag": Drag(w[1], int.Parse(w[2]), int.Parse(w[3])); break;
            case "key" when w[1] == "escape": Input.PressKey(KeyCode.Escape); break;
            case "key" when w[1] == "home":
                EngineLoop.Broadcast("OnApplicationPause", true, true);
                EngineLoop.Frame();
                EngineLoop.Broadcast("OnApplicationPause", false, true);
                break;
            case "click": Click(w.Length > 2 ? new Vector2(Number(w[1]), Number(w[2])) : (Vector2?)null); break;
            case "wait": Run(Number(w[1])); break;
            default: Console.WriteLine(Usage); break;
        }
    }

    static bool Visible(Component c)
    {
        Vector3 at = c.transform.position;
        return c.gameObject.activeInHierarchy && c.transform.lossyScale.x > 0.5f && Math.Abs(at.x) <= 360 && Math.Abs(at.y) <= 640;
    }

    // A full-screen board in front takes the touch.
    static GameObject Blocker(Component c) =>
        new[] { scene.protectBoard, scene.startUI }.FirstOrDefault(b => b.activeInHierarchy && b.transform.position.z < c.transform.position.z);

    static bool Reached(Component c, string what)
    {
        string why = !Visible(c) ? " is not in view" : Blocker(c) != null ? " is behind " + Blocker(c).name : null;
        if (why != null) Console.WriteLine(what + why + ", nothing happens");
        return why == null;
    }

    static void Tap(string name)
    {
        tk2dUIItem button = scene.buttons.Where(b => b.name == name).OrderBy(b => Visible(b) ? b.transform.position.z : 1e9f).FirstOrDefault();
        if (button == null) Console.WriteLine("no button " + name);
        else if (Reached(button, name)) button.SimulateClick();
    }

    // Reaches the nearest visible button whose BoxCollider holds the point, else it is a bare touch.
    static void Click(Vector2? at)
    {
        tk2dUIItem button = at == null ? null : scene.buttons.Where(b => Visible(b) && Blocker(b) == null && b.GetComponent<BoxCollider>().Holds(at.Value))
            .OrderBy(b => b.transform.position.z).FirstOrDefault();
        if (button == null) Input.Touch();
        else
        {
            Console.WriteLine("the touch reaches " + button.name);
            button.SimulateClick();
        }
    }

    // Moves the pointer until the head icon lies over the cell.
    static void Drag(string what, int row, int col)
    {
        tk2dUIDragItem item = what == "hammer" ? scene.hammer : what == "bomb" ? scene.bomb : (tk2dUIDragItem)scene.pieces[int.Parse(what)];
        Transform head = item is Hammer tool ? tool.Icon.transform : Head((Plan)item).transform;
        Grid cell = Grid.OutIndex(row, col) ? null : Grid.Grids[row, col];
        if (cell == null) Console.WriteLine("no cell [" + row + "," + col + "]");
        if (cell == null || !Reached(item, what)) return;
        Vector2 at = item.transform.position;
        scene.pointer.Press(item.uiItem, at);
        for (int i = 0; i < 200; i++)
        {
            EngineLoop.Frame();
            Vector2 off = (Vector2)cell.transform.position - (Vector2)head.position;
            scene.pointer.Move(at = at + off);
            if (i > 10 && Vector2.Distance(off, Vector2.zero) < 0.5f) break;
        }
        EngineLoop.Frame();
        scene.pointer.Release();
    }

    static Icon Head(Plan p) => p.transform.Cast<Transform>().Select(t => t.GetComponent<Icon>()).First(i => i.head);

    static void Print()
    {
        Control c = scene.control;
        List<string> o = new List<string> { "---- " + EngineLoop.Time.ToString("0.00", CultureInfo.InvariantCulture) + " s ----" };
        if (!scene.startUI.activeSelf)
        {
            o.Add("score " + c.ScoreInfo.text + "  best " + c.MaxScoreInfo.text + "  level " + c.LevelInfo.text + "  target " + c.TargetScoreInfo.text
                + "  coins " + c.MoneyInfo.text + "  bar " + (int)(c.JinDun.ClipRect.width * 100) + "%" + (c.ShanShan.color.a > 0.1f ? "  WARNING FLASH" : ""));
            string[] counts = new[] { c.ItemCout1, c.ItemCout2, c.ItemCout3, c.ItemCout4 }.Select(t => t.gameObject.activeSelf ? t.text : "0").ToArray();
            o.Add("items: bomb " + counts[0] + "  hammer " + counts[1] + "  key " + counts[2] + "  wand " + counts[3]);
            Board(o);
            for (int i = 0; i < 3; i++) Piece(o, i);
            o.Add("tools: " + string.Join(" ", new[] { scene.hammer, scene.bomb }.Where(Visible).Select(h => h.name)));
        }
        foreach (GameObject panel in scene.panels.Where(p => Visible(p.transform) && (p.name != "Game" || !scene.startUI.activeSelf)))
        {
            List<Transform> below = Below(panel.transform).ToList();
            o.Add("[" + panel.name + "] " + string.Join(" | ", below.Select(t => t.GetComponent<TextMesh>())
                .Where(t => t != null && panel.name != "Game" && t.gameObject.activeInHierarchy && t.text != "").Select(t => t.text))
                + "  buttons: " + string.Join(" ", scene.buttons.Where(b => Visible(b) && below.Contains(b.transform)).Select(b => b.name)));
        }
        foreach (TextMesh t in UnityEngine.Object.FindObjectsOfType(typeof(TextMesh)))
            if (t.name == "TiShi(Clone)" || t.name == "TAG(Clone)") o.Add((t.name == "TAG(Clone)" ? "points: +" : "message: ") + t.text);
        o.Add("sounds: " + string.Join(" ", EngineLoop.Sounds) + "  (music volume " + c.BAS.volume + ")");
        o.AddRange(EngineLoop.Log.Select(l => "log: " + l));
        EngineLoop.Sounds.Clear();
        EngineLoop.Log.Clear();
        Console.WriteLine(string.Join("\n", o));
    }

    static IEnumerable<Transform> Below(Transform t) => new[] { t }.Concat(t.Cast<Transform>().SelectMany(Below));

    static void Board(List<string> o)
    {
        int cols = Grid.Grids.GetLength(1);
        o.Add("board: . empty, o would fill, * highlight, ~ clearing, - disabled, a colour's letter (lower case when disabled)");
        o.Add("    " + string.Concat(Enumerable.Range(0, cols).Select(x => x < 10 ? ' ' : (char)('0' + x / 10))));
        o.Add("    " + string.Concat(Enumerable.Range(0, cols).Select(x => (char)('0' + x % 10))));
        for (int r = 0; r < Grid.Grids.GetLength(0); r++)
            o.Add(r.ToString().PadLeft(2) + "  " + string.Concat(Enumerable.Range(0, cols).Select(x => Cell(Grid.Grids[r, x]))));
    }

    static char Cell(Grid g)
    {
        if (g == null) return ' ';
        string sprite = g.GetComponent<tk2dSlicedSprite>().spriteName;
        char ch = !g.empty ? "?RBPGYV"[(int)g.colorType] : sprite == "hex_back_2" ? '.' : sprite == "hex_back_4" ? 'o' : sprite == "hex_bloom" ? '*' : '~';
        return g.enable ? ch : ch == '.' ? '-' : char.ToLower(ch);
    }

    static void Piece(List<string> o, int i)
    {
        Plan p = scene.pieces[i];
        var cells = Enumerable.Range(0, p.node.GetLength(0)).Select(j => j == 0 ? (x: 0, y: 0) : (x: p.node[j, 0], y: p.node[j, 1])).ToList();
        Global.HexColor color = Head(p).colorType;
        o.Add("piece " + i + " (" + color + ", @ is the head):");
        for (int x = cells.Min(e => e.x); x <= cells.Max(e => e.x); x++)
            o.Add("    " + string.Concat(Enumerable.Range(cells.Min(e => e.y), cells.Max(e => e.y) - cells.Min(e => e.y) + 1)
                .Select(y => x == 0 && y == 0 ? '@' : cells.Contains((x, y)) ? color.ToString()[0] : ' ')));
    }
}
