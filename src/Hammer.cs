/*
 * A draggable tool that eases back to its slot when released and, on release, acts on the occupied
 * cell under its Icon. With bomb set it clears every cell of that cell's color; otherwise it
 * clears only that cell. While XinShou.XS is set, each action runs once per flag (XS3 or XS2)
 * without spending items. Otherwise Control.ItemSub must succeed first.
 */
using UnityEngine;

public class Hammer : tk2dUIDragItem {
    public GameObject Icon;
    public bool bomb;
    bool drag;
    Vector3 Dev;

    void Awake() {
        uiItem.OnDown += OnBeginDrag;
        uiItem.OnRelease += OnEndDrag;
    }

    void Start() {

    }

    /// <summary>
    /// The tool eases home only when not dragged. The Icon eases toward Dev, which is 100 units up
    /// during a drag.
    /// </summary>
    void Update() {
        if (!drag) {
            transform.localPosition = Vector2.Lerp(transform.localPosition, Vector3.zero, 0.1f);
        }
        Icon.transform.localPosition = Vector2.Lerp(Icon.transform.localPosition, Dev, 0.1f);
    }

    /// <summary>
    /// Probes for a collider at the Icon's position, not at the drag point. It returns true
    /// whenever an occupied cell is hit, even if nothing was spent.
    /// </summary>
    bool Collide() {
        Collider2D c = Physics2D.OverlapPoint(Icon.transform.position);
        if (c != null) {
            Grid g = c.gameObject.GetComponent<Grid>();
            if (g != null && !g.empty) {
                if (bomb) {
                    if (XinShou.XS) {
                        if (XinShou.XS3) {
                            XinShou.XS3 = false;
                            Control.StartCountScore(Icon.transform.position - Vector3.forward*1, 10);
                            Grid.Bomb(g.colorType);
                        }
                    } else {
                        if (Control.ItemSub(Global.ItemTpye.zhadan, 1)) {
                            Control.StartCountScore(Icon.transform.position - Vector3.forward * 1, 10);
                            Grid.Bomb(g.colorType);
                            TIMER.Do(Control.PlayAudio(Global.AudioType.bomb));
                        }
                    }
                } else {
                    if (XinShou.XS) {
                        if (XinShou.XS2) {
                            XinShou.XS2 = false;
                            // Removed first because Bomb's effect frames only change empty cells.
                            Grid[] t = new Grid[] { g };
                            Grid.RemoveAll(t);
                            Control.StartCountScore(Icon.transform.position - Vector3.forward * 1, 10);
                            TIMER.Do(Grid.Bomb(t));
                        }
                    } else {
                        if (Control.ItemSub(Global.ItemTpye.chuizi, 1)) {
                            Grid[] t = new Grid[] { g };
                            Grid.RemoveAll(t);
                            Control.StartCountScore(Icon.transform.position - Vector3.forward * 1, 10);
                            TIMER.Do(Grid.Bomb(t));
                            TIMER.Do(Control.PlayAudio(Global.AudioType.row10));
                        }
                    }
                }
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// When the matching count is below 1 it shows a warning through Control.DaoJuBuZu but still
    /// lets the drag continue.
    /// </summary>
    void OnBeginDrag() {
        drag = true;
        Dev = Vector3.up * 100f;
        transform.localPosition = Vector3.back;
        transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
        if (bomb) {
            if (Global.ZhaDan < 1) {
                TIMER.Do(Control.DaoJuBuZu(Global.ItemTpye.zhadan));
            }
        } else {
            if (Global.ChuiZi < 1) {
                TIMER.Do(Control.DaoJuBuZu(Global.ItemTpye.chuizi));
            }
        }
    }

    void OnEndDrag() {
        drag = false;
        Collide();
        Dev = Vector3.zero;
        transform.localScale = new Vector3(1, 1, 1);
    }
}
