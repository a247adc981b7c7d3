/*
 * Runs one draggable piece of up to four cells for a board whose rows shorten away from the middle
 * row and whose columns step by two. Awake builds four Icon children and registers the piece in
 * the shared Plans list. Reflash (or SetPlan) picks a shape and lays the icons out. During a drag,
 * OnDrag tests the fit on every input update and sets full. OnEndDrag then either fills the cells,
 * clears full lines through Dredge and deals a new shape, or sends the icons back. EnableCount and
 * ShowPlace scan every registered piece against Grid.Empty to count or show legal placements.
 */
using UnityEngine;
using System.Collections.Generic;

public class Plan : tk2dUIDragItem
{
    /// <summary>
    /// Each Awake appends to this list. EnableCount and ShowPlace walk it in that order, so the
    /// earliest-registered piece that fits is the one ShowPlace shows.
    /// </summary>
    public static List<Plan> Plans = new List<Plan>();

    public GameObject ICON;

    /// <summary>
    /// Inclusive index ranges that Dredge scans. beg0..end0 are row indices stepped by 1.
    /// beg1..end1 and beg2..end2 are diagonal numbers stepped by 2, so their parity decides which
    /// diagonals are visited.
    /// </summary>
    public int beg0;
    public int end0;
    public int beg1;
    public int end1;
    public int beg2;
    public int end2;


    /// <summary>
    /// One row per cell as {row offset, column offset}. Row 0 only centres the layout. Rows 1 and
    /// up are offsets from the head cell's X and Y, so placement checks start at index 1.
    /// </summary>
    public int[,] node;

    Vector3 Dev;
    Vector3[] startPosition = new Vector3[4];
    Vector3[] endPosition = new Vector3[4];
    /// <summary>
    /// Target scale that Update eases toward: 0.7 at rest and 1.2 while dragged.
    /// </summary>
    Vector3 Sca = new Vector3(0.7f, 0.7f, 1f);
    Icon[] Icons;

    /// <summary>
    /// True for a one-cell shape. It lets EnableCount and ShowPlace skip the offset check.
    /// </summary>
    bool only = false;
    /// <summary>
    /// Result of the last fit test in OnDrag. OnEndDrag reads it to decide whether to place the
    /// piece.
    /// </summary>
    bool full = false;
    bool drag = false;

    void Awake()
    {
        uiItem.OnDown += OnBeginDrag;
        uiItem.OnRelease += OnEndDrag;
        Plans.Add(this);

        // Icon.W and Icon.H are static, so every Plan's Awake overwrites the same values from the
        // ICON template's world scale. Every piece's layout uses them.
        Icon.W = ICON.transform.lossyScale.x * 59f * 0.55f * 1.5f;
        Icon.H = ICON.transform.lossyScale.y * 64f * 0.55f * 1.2f;

        Icons = new Icon[4];
        for (int i = 0; i < 4; i++)
        {
            Icons[i] = ((GameObject)Instantiate(ICON)).GetComponent<Icon>();
            Icons[i].transform.SetParent(this.transform, false);
            Icons[i].plan = this;
        }
        // The head icon is the one Collide probes with a physics point test, and the one whose
        // position is used for the score popup.
        Icons[0].head = true;

        // Random.value lies in 0..1, so the upward vector has a length between 4 and 6. This gives
        // each piece a slightly different motion.
        transform.root.gameObject.AddComponent<Anim>().Fluctuate(Vector2.up * (4f + Random.value * 2f));
    }
    void Start()
    {
        // While Control.pass is set, Reflash deals a shape without running the placement count.
        // The first deal therefore cannot end the game or raise the warning.
        Control.pass = true;
        Reflash();
        Control.pass = false;
    }
    void Update()
    {
        // Outside a drag, the piece drifts back to its local origin by 10% of the remaining
        // distance each frame. That is how a rejected piece returns home.
        if (!drag)
        {
            transform.localPosition = Vector3.Lerp(transform.localPosition, Vector3.zero, 0.1f);
        }
        // Only the icons the current shape uses are moved. node must already be set, which Start
        // guarantees through Reflash.
        for (int j = 0; j < node.GetLength(0); j++)
        {
            Icons[j].transform.localPosition = Vector3.Lerp(Icons[j].transform.localPosition, endPosition[j], 0.3f);
        }
        transform.localScale = Vector3.Lerp(transform.localScale, Sca, 0.1f);
    }

    /// <summary>
    /// Maps a shape number to its offset table. Numbers 0..23 give four cells and 24..28 give
    /// three. Any other number gives a one-cell table of zeros.
    /// </summary>
    static int[,] GetPlanType(int n)
    {
        switch (n)
        {
            case 0:
                return new int[4, 2] { { -2, -2 }, { 0, 2 }, { 1, 1 }, { 2, 2 } };
            case 1:
                return new int[4, 2] { { -2, -2 }, { 1, 1 }, { 2, 0 }, { 2, 2 } };
            case 2:
                return new int[4, 2] { { -2, 2 }, { 1, -3 }, { 1, -1 }, { 2, -2 } };
            case 3:
                return new int[4, 2] { { -2, 2 }, { 1, -1 }, { 1, 1 }, { 2, -2 } };
            case 4:
                return new int[4, 2] { { -2, -2 }, { 0, 2 }, { 1, 1 }, { 2, 0 } };
            case 5:
                return new int[4, 2] { { -2, 2 }, { 1, -1 }, { 2, -2 }, { 2, 0 } };
            case 6:
                return new int[4, 2] { { -1, -2 }, { 1, -1 }, { 1, 1 }, { 1, 3 } };
            case 7:
                return new int[4, 2] { { -1, 2 }, { 1, -3 }, { 1, -1 }, { 1, 1 } };
            case 8:
                return new int[4, 2] { { -1, -4 }, { 0, +2 }, { 0, 4 }, { 1, 1 } };
            case 9:
                return new int[4, 2] { { -1, -4 }, { 0, +2 }, { 0, 4 }, { 1, 3 } };
            case 10:
                return new int[4, 2] { { -2, -2 }, { 1, -1 }, { 1, 1 }, { 2, 2 } };
            case 11:
                return new int[4, 2] { { -2, -2 }, { 1, 1 }, { 1, 3 }, { 2, 2 } };
            case 12:
                return new int[4, 2] { { -1, -2 }, { 0, 2 }, { 1, -1 }, { 1, 3 } };
            case 13:
                return new int[4, 2] { { -1, -4 }, { 0, 4 }, { 1, 1 }, { 1, 3 } };
            case 14:
                return new int[4, 2] { { -2, 0 }, { 1, -1 }, { 2, 0 }, { 2, 2 } };
            case 15:
                return new int[4, 2] { { -2, -4 }, { 0, 2 }, { 1, 3 }, { 2, 2 } };
            case 16:
                return new int[4, 2] { { -2, 0 }, { 0, 2 }, { 1, -1 }, { 2, 0 } };
            case 17:
                return new int[4, 2] { { -2, 0 }, { 1, 1 }, { 2, -2 }, { 2, 0 } };
            case 18:
                return new int[4, 2] { { -1, -3 }, { 0, 2 }, { 1, 1 }, { 1, 3 } };
            case 19:
                return new int[4, 2] { { -1, -1 }, { 0, 2 }, { 1, -1 }, { 1, 1 } };
            case 20:
                return new int[4, 2] { { -2, 0 }, { 1, -1 }, { 1, 1 }, { 2, 0 } };
            case 21:
                return new int[4, 2] { { 0, -6 }, { 0, 2 }, { 0, 4 }, { 0, 6 } };
            case 22:
                return new int[4, 2] { { -3, -3 }, { 1, 1 }, { 2, 2 }, { 3, 3 } };
            case 23:
                return new int[4, 2] { { -3, 3 }, { 1, -1 }, { 2, -2 }, { 3, -3 } };
            case 24:
                return new int[3, 2] { { 0, -4 }, { 0, 2 }, { 0, 4 } };
            case 25:
                return new int[3, 2] { { -2, -2 }, { 1, 1 }, { 2, 2 } };
            case 26:
                return new int[3, 2] { { 2, -2 }, { -1, 1 }, { -2, 2 } };
            case 27:
                return new int[3, 2] { { -1, 0 }, { 1, -1 }, { 1, 1 } };
            case 28:
                return new int[3, 2] { { -1, -2 }, { 0, 2 }, { 1, 1 } };
            default:
                return new int[1, 2];
        }
    }

    public void SetPlan(int n)
    {
        for (int j = 1; j < 4; j++)
        {
            Icons[j].gameObject.SetActive(true);
        }
        // Random.Range with int arguments excludes the upper bound. This picks one of the six
        // colours after None, and all icons share it.
        Global.HexColor color = Global.HexColor.None + Random.Range(1, 7);
        for (int i = 0; i < 4; i++)
        {
            Icons[i].SetColor(color);
        }
        node = GetPlanType(n);
        // Icons beyond the shape's cell count are hidden. The earlier loop re-enables them, so a
        // shape with more cells shows them again.
        for (int j = node.GetLength(0); j < 4; j++)
        {
            Icons[j].gameObject.SetActive(false);
        }

        // Row 0 is halved and its column quartered to centre the shape. Later cells step one
        // Icon.H per row and half an Icon.W per column, because columns are doubled. For shape 24
        // ({0,-4},{0,2},{0,4}) the head sits at -W, and the others sit at -W+W = 0 and -W+2W = +W,
        // which centres the three icons.
        Vector3 head = Vector3.down * node[0, 0] * 0.5f * Icon.H + Vector3.right * 0.5f * node[0, 1] * 0.5f * Icon.W;
        startPosition[0] = head;
        for (int j = 1; j < node.GetLength(0); j++)
        {
            startPosition[j] = head + Vector3.down * node[j, 0] * Icon.H + Vector3.right * 0.5f * node[j, 1] * Icon.W;
        }
        for (int j = 0; j < node.GetLength(0); j++)
        {
            endPosition[j] = startPosition[j];
        }
    }
    /// <summary>
    /// Same layout work as SetPlan, with a random shape and the only flag reset and set. It then
    /// checks whether any piece still fits.
    /// </summary>
    public void Reflash()
    {
        only = false;
        for (int j = 1; j < 4; j++)
        {
            Icons[j].gameObject.SetActive(true);
        }
        Global.HexColor color = Global.HexColor.None + Random.Range(1, 7);
        for (int i = 0; i < 4; i++)
        {
            Icons[i].SetColor(color);
        }
        node = GetPlanType(Global.GetRandomInt());
        if (node.GetLength(0) == 1)
        {
            only = true;
        }
        for (int j = node.GetLength(0); j < 4; j++)
        {
            Icons[j].gameObject.SetActive(false);
        }

        Vector3 head = Vector3.down * node[0, 0] * 0.5f * Icon.H + Vector3.right * 0.5f * node[0, 1] * 0.5f * Icon.W;
        startPosition[0] = head;
        for (int j = 1; j < node.GetLength(0); j++)
        {
            startPosition[j] = head + Vector3.down * node[j, 0] * Icon.H + Vector3.right * 0.5f * node[j, 1] * Icon.W;
        }
        for (int j = 0; j < node.GetLength(0); j++)
        {
            endPosition[j] = startPosition[j];
        }

        // Control.isChange also suppresses the check. A count of zero ends the game. A count of
        // exactly one starts the Control.WeiXian routine.
        if (!Control.pass && !Control.isChange)
        {
            int enableCount = EnableCount();
            if (enableCount < 1)
            {
                Control.GameOver();
            }
            else if (enableCount < 2)
            {
                TIMER.Do(Control.WeiXian());
            }
        }
    }
    /// <summary>
    /// Counts one per empty anchor cell where a piece's other cells all land on existing empty
    /// cells, summed over all pieces. A one-cell piece adds at most 1, however many cells are
    /// empty.
    /// </summary>
    public static int EnableCount()
    {
        int count = 0;
        foreach (Plan p in Plans)
        {
            if (p.only)
            {
                if (Grid.Empty.Count > 0)
                {
                    count++;
                }
            }
            else
            {
                foreach (Grid g in Grid.Empty)
                {
                    bool isEnable = true;
                    for (int j = 1; j < p.node.GetLength(0); j++)
                    {
                        int a = g.X + p.node[j, 0];
                        int b = g.Y + p.node[j, 1];
                        // Rejects offsets past either array bound, holes in the board array and
                        // occupied cells. Any one of these makes the anchor fail.
                        if (a < 0 || a > Grid.Grids.GetLength(0) - 1 || b < 0 || b > Grid.Grids.GetLength(1) - 1 || Grid.Grids[a, b] == null || !Grid.Grids[a, b].empty)
                        {
                            isEnable = false;
                            break;
                        }
                    }
                    if (isEnable)
                    {
                        count++;
                    }
                }
            }
        }
        return count;
    }
    /// <summary>
    /// Shows the first legal placement found, through Grid.TimeFill, and returns at once. If
    /// nothing fits, nothing is shown.
    /// </summary>
    public static void ShowPlace()
    {
        foreach (Plan p in Plans)
        {
            if (p.only)
            {
                if (Grid.Empty.Count > 0)
                {
                    Grid.TimeFill(new Grid[] { Grid.Empty[0] });
                    return;
                }
            }
            else
            {
                // One array is reused across anchors. A failed anchor leaves stale entries behind,
                // but they are overwritten before a passing anchor is handed to TimeFill.
                Grid[] grids = new Grid[p.node.GetLength(0)];
                foreach (Grid g in Grid.Empty)
                {
                    bool isEnable = true;
                    grids[0] = g;
                    for (int j = 1; j < p.node.GetLength(0); j++)
                    {
                        int a = g.X + p.node[j, 0];
                        int b = g.Y + p.node[j, 1];
                        if (a < 0 || a > Grid.Grids.GetLength(0) - 1 || b < 0 || b > Grid.Grids.GetLength(1) - 1 || Grid.Grids[a, b] == null || !Grid.Grids[a, b].empty)
                        {
                            isEnable = false;
                            break;
                        }
                        grids[j] = Grid.Grids[a, b];
                    }
                    if (isEnable)
                    {
                        Grid.TimeFill(grids);
                        return;
                    }
                }
            }
        }
    }
    /// <summary>
    /// Finds every fully occupied line in three directions and schedules its sound and bomb effect.
    /// cleared is shared by all three scans, so numbering and the 0.2 s stagger continue across
    /// directions. All collected cells go to Grid.RemoveAll in a single call at the end.
    /// </summary>
    void Dredge()
    {
        List<Grid> list = new List<Grid>();
        Global.HexColor color = Global.HexColor.None;
        bool sameColor = true;
        int count = 0;
        int i = 0;
        int cleared = 0;
        int length = 0;
        Grid[] grids = null;
        for (int x = beg0; x <= end0; x++)
        {
            count = 0;
            // A row's length shrinks by its distance from the middle row. For a board 9 high, row
            // x=2 has i=2 and a length of 7 cells, at columns 2, 4, …, 14.
            i = Mathf.Abs(Grid.Grids.GetLength(0) / 2 - x);
            length = Grid.Grids.GetLength(0) - i;
            grids = new Grid[length];
            sameColor = true;
            // The reference colour is taken from the row's first cell before emptiness is checked.
            // An empty first cell leaves count below length, so the colour result is discarded in
            // that case.
            color = Grid.Grids[x, i].colorType;
            for (int y = 0, a = i; y < length; y++, a += 2)
            {
                if (a >= 0 && a <= Grid.Grids.GetLength(1) - 1)
                {
                    if (Grid.Grids[x, a] != null && !Grid.Grids[x, a].empty)
                    {
                        grids[count++] = Grid.Grids[x, a];
                        if (Grid.Grids[x, a].colorType != color)
                        {
                            sameColor = false;
                        }
                    }
                }
            }
            // A line is cleared only when every one of its cells is occupied.
            if (count == length)
            {
                list.AddRange(grids);
                // cleared counts the lines cleared so far. Each one gets its own sound step and a
                // 0.2 s stagger.
                TIMER.Do(Control.PlayAudio(Global.AudioType.row1 + cleared), 0.2f * cleared);
                if (sameColor)
                {
                    TIMER.Do(Control.PlayAudio(Global.AudioType.unbelievable), 0.2f * cleared);
                    TIMER.Do(Grid.BombSC(grids), 0.2f * (cleared++));
                }
                else
                {
					// For lines of mixed colour, the first line also plays good. The third line
					// plays great one step late: with three lines, row sounds fall at 0, 0.2 and
					// 0.4 s, and great falls at 0.6 s.
					if (cleared == 0)
					{
						TIMER.Do (Control.PlayAudio (Global.AudioType.good), 0.2f * cleared);
					}else if(cleared == 2)
					{
						TIMER.Do (Control.PlayAudio (Global.AudioType.great), 0.2f * (cleared + 1));
					}
                    TIMER.Do(Grid.Bomb(grids), 0.2f * (cleared++));
                }
            }
        }
        // Diagonals run down-right, one row and one column per step. On a board of 9 rows by 17
        // columns the centre number is 8-4 = 4. n=4 runs 9 cells from (0,4). n=0 gives i=2 and
        // runs 7 cells from (2,2) to (8,8).
        for (int n = beg1; n <= end1; n += 2)
        {
            count = 0;
            i = Mathf.Abs(n - (Grid.Grids.GetLength(1) / 2 - Grid.Grids.GetLength(0) / 2)) / 2;
            length = Grid.Grids.GetLength(0) - i;
            grids = new Grid[length];
            // Diagonals to the right of centre start on row 0 rather than row i. With 9 by 17, n=8
            // runs 7 cells from (0,8) to (6,14).
            if (n > (Grid.Grids.GetLength(1) / 2 - Grid.Grids.GetLength(0) / 2)) { i = 0; }
            sameColor = true;
            color = Grid.Grids[i, (n + i)].colorType;
            for (int x = 0, y = i, a = (n + i); x < length; x++, y++, a++)
            {
                if (y >= 0 && y <= Grid.Grids.GetLength(0) - 1)
                {
                    if (a >= 0 && a <= Grid.Grids.GetLength(1) - 1)
                    {
                        if (Grid.Grids[y, a] != null && !Grid.Grids[y, a].empty)
                        {
                            grids[count++] = Grid.Grids[y, a];
                            if (Grid.Grids[y, a].colorType != color)
                            {
                                sameColor = false;
                            }
                        }
                    }
                }
            }
            if (count == length)
            {
                list.AddRange(grids);
                TIMER.Do(Control.PlayAudio(Global.AudioType.row1 + cleared), 0.2f * cleared);
                if (sameColor)
                {
                    TIMER.Do(Control.PlayAudio(Global.AudioType.unbelievable), 0.2f * cleared);
                    TIMER.Do(Grid.BombSC(grids), 0.2f * (cleared++));
                }
                else
                {
					if (cleared == 0)
					{
						TIMER.Do (Control.PlayAudio (Global.AudioType.good), 0.2f * cleared);
					}else if(cleared == 2)
					{
						TIMER.Do (Control.PlayAudio (Global.AudioType.great), 0.2f * (cleared + 1));
					}
                    TIMER.Do(Grid.Bomb(grids), 0.2f * (cleared++));
                }
            }
        }
        // Anti-diagonals run down-left, one row down and one column left per step, around centre
        // number 8+4 = 12 on a 9 by 17 board. n=16 runs 7 cells from (2,14). n=8 is left of
        // centre, starts on row 0 and runs from (0,8) to (6,2).
        for (int n = beg2; n <= end2; n += 2)
        {
            count = 0;
            i = Mathf.Abs(n - (Grid.Grids.GetLength(1) / 2 + Grid.Grids.GetLength(0) / 2)) / 2;
            length = Grid.Grids.GetLength(0) - i;
            grids = new Grid[length];
            if (n < (Grid.Grids.GetLength(1) / 2 + Grid.Grids.GetLength(0) / 2)) { i = 0; }
            sameColor = true;
            color = Grid.Grids[i, (n - i)].colorType;
            for (int x = 0, y = i, a = (n - i); x < length; x++, y++, a--)
            {
                if (y >= 0 && y <= Grid.Grids.GetLength(0) - 1)
                {
                    if (a >= 0 && a <= Grid.Grids.GetLength(1) - 1)
                    {
                        if (Grid.Grids[y, a] != null && !Grid.Grids[y, a].empty)
                        {
                            grids[count++] = Grid.Grids[y, a];
                            if (Grid.Grids[y, a].colorType != color)
                            {
                                sameColor = false;
                            }
                        }
                    }
                }
            }
            if (count == length)
            {
                list.AddRange(grids);
                TIMER.Do(Control.PlayAudio(Global.AudioType.row1 + cleared), 0.2f * cleared);
                if (sameColor)
                {
                    TIMER.Do(Control.PlayAudio(Global.AudioType.unbelievable), 0.2f * cleared);
                    TIMER.Do(Grid.BombSC(grids), 0.2f * (cleared++));
                }
                else
                {
					if (cleared == 0)
					{
						TIMER.Do (Control.PlayAudio (Global.AudioType.good), 0.2f * cleared);
					}else if(cleared == 2)
					{
						TIMER.Do (Control.PlayAudio (Global.AudioType.great), 0.2f * (cleared + 1));
					}
                    TIMER.Do(Grid.Bomb(grids), 0.2f * (cleared++));
                }
            }
        }

        // A cell where two full lines cross was added once per line, so this array can hold it
        // more than once.
        Grid.RemoveAll(list.ToArray());
    }

    /// <summary>
    /// Succeeds only if the cell under the head icon is empty and enabled, and every offset cell is
    /// in bounds, present, empty and enabled. Icon.grid links are set as cells match, even when the
    /// test then fails.
    /// </summary>
    bool Collide()
    {
        Collider2D target = Physics2D.OverlapPoint(Icons[0].transform.position);
        if (target != null)
        {
            Grid grid = target.gameObject.GetComponent<Grid>();
            if (grid != null && grid.empty && grid.enable)
            {
                Icons[0].grid = grid;
                if (node.GetLength(0) == 1)
                {
                    return true;
                }
                // Counts the non-head cells still missing. It reaches zero only when every offset
                // cell matched.
                int fill = node.GetLength(0) - 1;
                for (int i = 1; i < node.GetLength(0); i++)
                {
                    int a = grid.X + node[i, 0];
                    int b = grid.Y + node[i, 1];
                    if (!Grid.OutIndex(a, b) && Grid.Grids[a, b] != null && Grid.Grids[a, b].empty)
                    {
                        if (Grid.Grids[a, b].enable)
                        {
                            Icons[i].grid = Grid.Grids[a, b];
                            fill--;
                        }
                    }
                }
                if (fill == 0)
                {
                    return true;
                }
            }
        }
        return false;
    }
    /// <summary>
    /// Runs on every input update while a drag is active. Clearing all four icons first removes the
    /// previous frame's preview before a new one is drawn.
    /// </summary>
    void OnDrag()
    {
        for (int j = 3; j >= 0; j--)
        {
            Icons[j].Exit();
        }
        if (Collide())
        {
            full = true;
            for (int j = node.GetLength(0) - 1; j >= 0; j--)
            {
                Icons[j].TimeFill();
            }
        }
        else
        {
            full = false;
        }
    }
    void OnBeginDrag()
    {
        drag = true;
        TIMER.Do(Control.PlayAudio(Global.AudioType.pickup));
        tk2dUIManager.Instance.OnInputUpdate += OnDrag;
        Sca = new Vector3(1.2f, 1.2f, 1f);

        for (int j = 0; j < node.GetLength(0); j++)
        {
            // Converts rest positions from icon spacing to board-cell spacing. Dividing by 1.2
            // cancels the drag scale, so after scaling the icons line up with Grid.W and Grid.H.
            // The 100-unit lift is added after the division, so the scale still applies to it. The
            // one-unit step toward the camera keeps the icons in front.
            endPosition[j] = (Vector3.right * startPosition[j].x * Grid.W / Icon.W + Vector3.up * startPosition[j].y * Grid.H / Icon.H) / 1.2f - Vector3.forward + Vector3.up * 100f;
        }
    }
    /// <summary>
    /// Uses the full value left by the last OnDrag. A release without any input update after pickup
    /// therefore uses the previous drag's result.
    /// </summary>
    void OnEndDrag()
    {
        drag = false;
        // The head's world position is captured before the piece is reset, so the score appears
        // where the piece was dropped.
        Vector3 position = Icons[0].transform.position - Vector3.forward;
        tk2dUIManager.Instance.OnInputUpdate -= OnDrag;
        Sca = new Vector3(0.7f, 0.7f, 1f);
        if (full)
        {
            this.transform.localPosition = Vector3.zero;
            if (XinShou.XS1)
            {
                XinShou.XS1 = false;
            }
            // Scores ten per cell, so a four-cell piece gives 40.
            Control.StartCountScore(position, node.GetLength(0) * 10);
            TIMER.Do(Control.PlayAudio(Global.AudioType.place));
            for (int j = 0; j < node.GetLength(0); j++)
            {
                Icons[j].ApplyFill();
            }
            // Lines are cleared before Reflash deals the next shape. Its game-over count then sees
            // the board with the lines already cleared.
            Dredge();
            Reflash();
            Control.ScoreDuang();
            Control.LiBaoYinCang();
        }
        else
        {
            // Resetting the targets lets Update ease the icons back into their rest layout. With
            // drag now false, the piece itself drifts back to its origin.
            TIMER.Do(Control.PlayAudio(Global.AudioType.placewrong));
            for (int j = 0; j < node.GetLength(0); j++)
            {
                endPosition[j] = startPosition[j];
            }
        }
    }

}
