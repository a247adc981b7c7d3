/*
 * One hex of a draggable piece that previews itself on a board cell and commits to it. ApplyFill
 * sets the cell's color, marks the cell occupied, adds 10 score and widens the piece's Plan
 * ranges.
 */
using UnityEngine;

public class Icon : MonoBehaviour {
    public static float W = 0, H;
    public bool head;
    public Plan plan;
    public Grid grid;
    public Global.HexColor colorType;
    tk2dSlicedSprite image;
    Color color;

    void Awake() {
        image = GetComponent<tk2dSlicedSprite>();
    }

    void Start () {
	
	}

    void SetColor(Color c) {
        image.color = c;
        color = new Color(c.r,c.g,c.b,c.a*0.5f);
    }

    public void SetColor(Global.HexColor type) {
        colorType = type;
        image.SetSprite(Global.HexTexture[(int)type]);
        color = Global.GetColor(type);
    }

    public void Exit() {
        if (grid != null) {
            grid.Clear();
            grid = null;
        }
    }

    public void TimeFill() {
        if (grid != null) {
            grid.Fill();
        }
    }

    public void ApplyFill() {
        if (grid != null) {
            grid.Fill(colorType);
            grid.Insert();
            Appraise(grid.X, grid.Y);
            Control.ScoreAdd(10);
        }
        grid = null;
    }
    /// <summary>
    /// 判断方向
    /// </summary>
    void Appraise(int x,int y) {
        if (head) {
            plan.beg0 = x; plan.end0 = x;
            plan.beg1 = y-x; plan.end1 = y-x;
            plan.beg2 = y+x; plan.end2 = y+x;
        } else {
            if (x < plan.beg0) {
                plan.beg0 = x;
            } else if (x > plan.end0) {
                plan.end0 = x;
            }
            if (y-x < plan.beg1) {
                plan.beg1 = y-x;
            } else if (y-x> plan.end1) {
                plan.end1 = y-x;
            }
            if (y+x < plan.beg2) {
                plan.beg2 = y+x;
            } else if (y+x > plan.end2) {
                plan.end2 = y+x;
            }
        }
    }
}
