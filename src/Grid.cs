/*
 * Represents one hex cell of a board held in a static 2D array, with static Empty and Full lists
 * tracking occupancy. Reset rebuilds the board from the GRID prefab. Insert and Remove move a cell
 * between the lists, while the Fill and Clear overloads only change its sprite or tint. The Bomb
 * and TimeFill helpers schedule timed sprite sequences on TIMER and add score through Control.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Grid : MonoBehaviour {

    public static GameObject GRID = null;
    public static Transform Parent = null;
    public static Grid[,] Grids = null;
    public static List<Grid> Empty = new List<Grid>();
    public static List<Grid> Full = new List<Grid>();
    /// <summary>
    /// Reset multiplies its position offsets by these, so with both left at 0 every cell lands on
    /// the same spot.
    /// </summary>
    public static float W = 0, H = 0;
    private static string bgSprite = "hex_back_2";
    public int X, Y;
    public bool empty = true;
    public bool enable = true;
    public Global.HexColor colorType;
    tk2dSlicedSprite image;
    Color shadeColor;
    int shadeCount;

    void Awake() {
        image = GetComponent<tk2dSlicedSprite>();
    }

    void Start() {

    }

    /// <summary>
    /// 开启颜色
    /// </summary>
    public void Enable() {
        enable = true;
        image.color = new Color(image.color.r, image.color.g, image.color.b, 1);
    }
    /// <summary>
    /// 关闭颜色
    /// </summary>
    public void Disable() {
        enable = false;
        image.color = new Color(image.color.r, image.color.g, image.color.b, 0.3f);
    }
    /// <summary>
    /// 是否超出索引
    /// </summary>
    public static bool OutIndex(int x, int y) {
        if (x < 0 || x > Grids.GetLength(0) - 1 || y < 0 || y > Grids.GetLength(1) - 1) {
            return true;
        } else {
            return false;
        }
    }

    /// <summary>
    /// Sets the color type and sprite regardless of empty or enable, unlike the other overloads,
    /// which act only on empty, enabled cells.
    /// </summary>
    public void Fill(Global.HexColor type) {
        colorType = type;
        image.SetSprite(Global.HexTexture[(int)type]);
    }

    public void Fill(Color color) {
        if (empty && enable) {
            image.color = color;
        }
    }

    public void Fill(string name) {
        if (empty && enable) {
            image.SetSprite(name);
        }
    }

    public void Fill() {
        if (empty && enable) {
            image.SetSprite(Global.HexBG);
        }
    }

    public void Clear() {
        if (empty && enable) {
            image.SetSprite(bgSprite);
        }
    }

    public void Insert() {
        if (empty) {
            empty = false;
            Empty.Remove(this);
            Full.Add(this);
        }
    }

    public void Remove() {
        if (!empty) {
            empty = true;
            Empty.Add(this);
            Full.Remove(this);
            colorType = Global.HexColor.None;
        }
    }

    IEnumerator Shade() {
        for (int i = 0; i < 6; i++) {
            Fill(Global.HexEffect[i]);
            yield return new WaitForSeconds(0.05f);
        }
        Clear();
        yield return null;
    }

    /// <summary>
    /// Shows the bomb sprite, then after 0.25 s steps through the six HexEffect frames and returns
    /// to the background sprite. Those steps only change empty, enabled cells.
    /// </summary>
    void startShade() {
        Fill(Global.HexBomb);
        TIMER.Do(Shade(), 0.25f);
    }

    /// <summary>
    /// Blinks the bomb sprite twice: 0.15 s on, then 0.3 s off.
    /// </summary>
    IEnumerator TimeFill() {
        for (int i = 2; i > 0; i--) {
            Fill(Global.HexBomb);
            yield return new WaitForSeconds(0.15f);
            Clear();
            yield return new WaitForSeconds(0.3f);
        }
        yield break;
    }

    public static void TimeFill(Grid[] gs) {
        foreach (Grid g in gs) {
            TIMER.Do(g.TimeFill());
        }
    }

    void TimeEffect(float t) {
        TIMER.DoAfter(t, startShade);
    }

    public static void RemoveAll(Grid[] gs) {
        foreach (Grid g in gs) {
            if (!g.empty) {
                g.Remove();
            }
        }
    }

    /// <summary>
    /// Scores 60 per cell, and all flashes start in the same frame.
    /// </summary>
    public static IEnumerator BombSC(Grid[] gs) {
        foreach (var g in gs) {
            g.startShade();
            Control.ScoreAdd(60);
        }
        Control.TagCountScore();
        Control.ScoreDuang();
        yield return null;
    }

    /// <summary>
    /// Scores 20 per cell and staggers the flashes 0.01 s apart. Bomb(HexColor) and Hammer empty
    /// the cells before running it.
    /// </summary>
    public static IEnumerator Bomb(Grid[] gs) {
        foreach (var g in gs) {
            g.startShade();
            Control.ScoreAdd(20);
            yield return new WaitForSeconds(0.01f);
        }
        Control.TagCountScore();
        Control.ScoreDuang();
        yield return null;
    }

    public static void Bomb(Grid g) {
        g.startShade();
        Control.ScoreAdd(20);
    }

    /// <summary>
    /// Collects non-null cells of that color, empties them, then animates them. Removed cells carry
    /// None, so they do not match any other color.
    /// </summary>
    public static void Bomb(Global.HexColor type) {
        List<Grid> v = new List<Grid>();
        foreach (Grid g in Grids) {
            if (g != null) {
                if (g.colorType == type) {
                    v.Add(g);
                }
            }
        }
        Grid.RemoveAll(v.ToArray());
        TIMER.Do(Bomb(v.ToArray()));
    }

    /// <summary>
    /// Builds a hexagon of dia rows in a dia by 2*dia-1 array. Row y has dia-|y-c| cells at columns
    /// l, l+2, l+4 and so on, and the other slots stay null. For example, with dia=5 and c=2, row 0
    /// has cells at columns 2, 4 and 6, and row 2 has cells at 0 through 8. Each cell stores its
    /// row in X and its column in Y.
    /// </summary>
    public static void Reset(int dia) {
        if (Grids != null) {
            foreach (Grid g in Grids) {
                if (g != null) {
                    Destroy(g.gameObject);
                }
            }
        }
        Empty.Clear();
        Full.Clear();
        Grids = new Grid[dia, dia * 2 - 1];
        int c = dia / 2;
        for (int y = 0; y < dia; y++) {
            int l = Mathf.Abs(y - c);
            for (int x = 0; x < dia - l; x++) {
                Grids[y, l + x * 2] = (Instantiate(GRID, Vector3.up * (c - y) * H + Vector3.left * (c - l * 0.5f - x) * W, Quaternion.identity) as GameObject).GetComponent<Grid>();
                Grids[y, l + x * 2].transform.SetParent(Parent, false);
                Grids[y, l + x * 2].X = y;
                Grids[y, l + x * 2].Y = l + x * 2;
                Empty.Add(Grids[y, l + x * 2]);
            }
        }
    }
}
