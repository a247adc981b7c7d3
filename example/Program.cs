// The host of the game: it does Unity's part and no more. It loads the scene, runs the frames, takes a
// player's commands from standard input, one a line, and prints the screen as text after each.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;
using UnityEngine;

static class Program
{
    /// <summary>Frames run after each command: 0.1 s, short enough that the key's highlight still shows.</summary>
    const int Settle = 5;
    const string Usage = "commands: tap NAME, drag PIECE|hammer|bomb ROW COL, key escape|home, click [X Y], wait SECONDS";
    static Scene scene;

    static void Main()
    {
        Console.OutputEncoding = Encoding.UTF8;
        scene = Scene.Load();
        string url = Environment.GetEnvironmentVariable("HEX_GAMES_URL");
        if (!string.IsNullOrEmpty(url))
        {
            // As the scene's loader would: ask for the pay style before the player's first touch.
            Coroutine request = Global.instance.StartCoroutine(Global.instance.RequestURL(url));
            for (int i = 0; i < 10000 && !request.isDone; i++)
            {
                EngineLoop.Frame();
                Thread.Sleep(1);
            }
        }
        Run(Settle);
        Print();
        string line;
        while (!Application.isQuitting && (line = Console.ReadLine()) != null)
        {
            Console.WriteLine("> " + line);
            try
            {
                Command(line.Split(' ', StringSplitOptions.RemoveEmptyEntries));
            }
            catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException)
            {
                Console.WriteLine(Usage);
            }
            Run(Settle);
            Print();
        }
        Application.Quit();
        foreach (string logged in EngineLoop.Log) Console.WriteLine("log: " + logged);
        Console.WriteLine("the game quits");
    }

    static void Run(int frames)
    {
        for (int i = 0; i < frames && !Application.isQuitting; i++) EngineLoop.Frame();
    }

    static void Command(string[] w)
    {
        if (w.Length == 0) return;
        switch (w[0])
        {
            case "tap": Tap(w[1]); break;
            case "drag": Drag(w[1], int.Parse(w[2]), int.Parse(w[3])); break;
            case "key" when w[1] == "escape": Input.PressKey(KeyCode.Escape); break;
            case "key" when w[1] == "home":
                EngineLoop.Broadcast("OnApplicationPause", true, true);
                Run(1);
                EngineLoop.Broadcast("OnApplicationPause", false, true);
                break;
            case "click": Click(w); break;
            case "wait": Run((int)Math.Round(float.Parse(w[1], CultureInfo.InvariantCulture) / EngineLoop.Step)); break;
            default: Console.WriteLine(Usage); break;
        }
    }

    static bool Visible(Component c)
    {
        Vector3 at = c.transform.position;
        return c.gameObject.activeInHierarchy && c.transform.lossyScale.x > 0.5f && Math.Abs(at.x) <= 360 && Math.Abs(at.y) <= 640;
    }

    /// <summary>The full-screen board in front of that depth, whose collider takes the touch in the game.</summary>
    static GameObject Blocker(Component c)
    {
        return new[] { scene.protectBoard, scene.startUI }.FirstOrDefault(b => b.activeInHierarchy && b.transform.position.z < c.transform.position.z);
    }

    static void Tap(string name)
    {
        tk2dUIItem button = scene.buttons.Where(b => b.name == name && Visible(b)).OrderBy(b => b.transform.position.z).FirstOrDefault();
        if (button == null)
            Console.WriteLine(name + ": no such button in view, nothing happens");
        else if (Blocker(button) != null)
            Console.WriteLine(name + " is behind " + Blocker(button).name + ", nothing happens");
        else
            button.SimulateClick();
    }

    /// <summary>A touch at a point reaches the nearest visible button whose BoxCollider holds it, else it is a bare touch.</summary>
    static void Click(string[] w)
    {
        Vector2 at = w.Length > 2 ? new Vector2(float.Parse(w[1], CultureInfo.InvariantCulture), float.Parse(w[2], CultureInfo.InvariantCulture)) : Vector2.zero;
        tk2dUIItem button = w.Length < 3 ? null : scene.buttons.Where(b => Visible(b) && Blocker(b) == null && b.GetComponent<BoxCollider>().Holds(at))
            .OrderBy(b => b.transform.position.z).FirstOrDefault();
        if (button == null)
            Input.Touch();
        else
        {
            Console.WriteLine("the touch reaches " + button.name);
            button.SimulateClick();
        }
    }

    /// <summary>Presses the piece or tool, moves the pointer until its head icon lies over the cell, and releases.</summary>
    static void Drag(string what, int row, int col)
    {
        tk2dUIDragItem item = what == "hammer" ? scene.hammer : what == "bomb" ? scene.bomb : (tk2dUIDragItem)scene.pieces[int.Parse(what)];
        Transform head = item is Hammer tool ? tool.Icon.transform : item.transform.Cast<Transform>().First(t => t.GetComponent<Icon>().head);
        Grid cell = Grid.OutIndex(row, col) ? null : Grid.Grids[row, col];
        if (cell == null) { Console.WriteLine("no cell [" + row + "," + col + "]"); return; }
        if (!Visible(item)) { Console.WriteLine(what + " is not in view, nothing happens"); return; }
        if (Blocker(item) != null) { Console.WriteLine(what + " is behind " + Blocker(item).name + ", nothing happens"); return; }
        Vector2 at = item.transform.position;
        scene.pointer.Press(item.uiItem, at);
        for (int i = 0; i < 200; i++)
        {
            EngineLoop.Frame();
            Vector2 off = (Vector2)cell.transform.position - (Vector2)head.position;
            at = at + off;
            scene.pointer.Move(at);
            if (i > 10 && Vector2.Distance(off, Vector2.zero) < 0.5f) break;
        }
        EngineLoop.Frame();
        scene.pointer.Release();
    }

    static void Print()
    {
        StringBuilder o = new StringBuilder();
        o.AppendLine("---- " + EngineLoop.Time.ToString("0.00", CultureInfo.InvariantCulture) + " s ----");
        Control c = scene.control;
        if (!scene.startUI.activeSelf)
        {
            o.AppendLine("score " + c.ScoreInfo.text + "  best " + c.MaxScoreInfo.text + "  level " + c.LevelInfo.text + "  target " + c.TargetScoreInfo.text
                + "  coins " + c.MoneyInfo.text + "  bar " + (int)(c.JinDun.ClipRect.width * 100) + "%" + (c.ShanShan.color.a > 0.1f ? "  WARNING FLASH" : ""));
            o.AppendLine("items: bomb " + Count(c.ItemCout1) + "  hammer " + Count(c.ItemCout2) + "  key " + Count(c.ItemCout3) + "  wand " + Count(c.ItemCout4));
            Board(o);
            for (int i = 0; i < 3; i++) Piece(o, i);
            o.AppendLine("tools: " + string.Join(" ", new Hammer[] { scene.hammer, scene.bomb }.Where(Visible).Select(h => h.name)));
        }
        foreach (GameObject panel in scene.panels.Where(p => Visible(p.transform) && (p.name != "Game" || !scene.startUI.activeSelf)))
        {
            IEnumerable<string> texts = panel.name == "Game" ? new string[0] : Below(panel.transform).Select(t => t.GetComponent<TextMesh>())
                .Where(t => t != null && t.gameObject.activeInHierarchy && t.text != "").Select(t => t.text);
            IEnumerable<string> buttons = scene.buttons.Where(b => Visible(b) && Below(panel.transform).Contains(b.transform)).Select(b => b.name);
            o.AppendLine("[" + panel.name + "] " + string.Join(" | ", texts) + "  buttons: " + string.Join(" ", buttons));
        }
        foreach (TextMesh t in UnityEngine.Object.FindObjectsOfType(typeof(TextMesh)))
            if (t.name == "TiShi(Clone)" || t.name == "TAG(Clone)") o.AppendLine((t.name == "TAG(Clone)" ? "points: +" : "message: ") + t.text);
        o.AppendLine("sounds: " + string.Join(" ", EngineLoop.Sounds) + "  (music volume " + c.BAS.volume + ")");
        foreach (string line in EngineLoop.Log) o.AppendLine("log: " + line);
        EngineLoop.Sounds.Clear();
        EngineLoop.Log.Clear();
        Console.Write(o);
    }

    static string Count(TextMesh t) { return t.gameObject.activeSelf ? t.text : "0"; }

    static IEnumerable<Transform> Below(Transform t)
    {
        return new[] { t }.Concat(t.Cast<Transform>().SelectMany(Below));
    }

    /// <summary>Rows by column: . empty, o where the dragged piece would go, * highlight, ~ clearing, - disabled; a letter is a colour, lower case when disabled.</summary>
    static void Board(StringBuilder o)
    {
        int rows = Grid.Grids.GetLength(0), cols = Grid.Grids.GetLength(1);
        o.AppendLine("board  . empty  o would fill  * highlight  ~ clearing  - disabled  R B P G Y V colours");
        o.AppendLine("    " + string.Concat(Enumerable.Range(0, cols).Select(x => x < 10 ? ' ' : (char)('0' + x / 10))));
        o.AppendLine("    " + string.Concat(Enumerable.Range(0, cols).Select(x => (char)('0' + x % 10))));
        for (int r = 0; r < rows; r++)
        {
            o.Append(r.ToString().PadLeft(2) + "  ");
            for (int x = 0; x < cols; x++) o.Append(Grid.Grids[r, x] == null ? ' ' : Cell(Grid.Grids[r, x]));
            o.AppendLine();
        }
    }

    static char Cell(Grid g)
    {
        string sprite = g.GetComponent<tk2dSlicedSprite>().spriteName;
        char ch = !g.empty ? "?RBPGYV"[(int)g.colorType] : sprite == "hex_back_2" ? '.' : sprite == "hex_back_4" ? 'o' : sprite == "hex_bloom" ? '*' : '~';
        return g.enable ? ch : ch == '.' ? '-' : char.ToLower(ch);
    }

    /// <summary>The piece's cells by row and column offset from its head, @.</summary>
    static void Piece(StringBuilder o, int i)
    {
        Plan p = scene.pieces[i];
        List<(int x, int y)> cells = new List<(int x, int y)> { (0, 0) };
        for (int j = 1; j < p.node.GetLength(0); j++) cells.Add((p.node[j, 0], p.node[j, 1]));
        Global.HexColor color = p.transform.Cast<Transform>().First(t => t.GetComponent<Icon>().head).GetComponent<Icon>().colorType;
        o.AppendLine("piece " + i + " (" + color + ", @ is the head):");
        for (int x = cells.Min(e => e.x); x <= cells.Max(e => e.x); x++)
        {
            o.Append("    ");
            for (int y = cells.Min(e => e.y); y <= cells.Max(e => e.y); y++)
                o.Append(x == 0 && y == 0 ? '@' : cells.Contains((x, y)) ? color.ToString()[0] : ' ');
            o.AppendLine();
        }
    }
}
