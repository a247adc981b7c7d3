/*
 * A shop popup for one item type at a time. ZhaDan, ChuiZi, YaoShi and MoBang each set the type,
 * three bundle prices and icons, then animate the panel in. Buy1, Buy2 and Buy3 buy 1, 5 or 10 of
 * the current type; when money is short, the popup closes and the payment dialog opens.
 */
using UnityEngine;

public class ItemDialog : MonoBehaviour {

    public GameObject ItemUI;
    public tk2dSprite icon1, icon2, icon3;
    public TextMesh count1, count2, count3;
    /// <summary>
    /// Prices for the 1, 5 and 10 bundles, set by whichever opener ran last. Before any opener runs
    /// they are 0 and Itype is None.
    /// </summary>
    int cost1, cost2, cost3;
    Global.ItemTpye Itype;

    public static ItemDialog instance = null;

    void Awake() {
        instance = this;
    }

    /// <summary>
    /// Each bundle costs GetItemPrice per unit times its quantity (50, 250 and 500 for 1, 5 and
    /// 10), and the other openers follow the same rule.
    /// </summary>
    public void ZhaDan() {
        Itype = Global.ItemTpye.zhadan;
        cost1 = 50;
        cost2 = 250;
        cost3 = 500;
        icon1.SetSprite("prop_icon_bomb");
        icon2.SetSprite("prop_icon_bomb");
        icon3.SetSprite("prop_icon_bomb");
        // The labels show each bundle's price, not its quantity.
        count1.text = cost1.ToString();
        count2.text = cost2.ToString();
        count3.text = cost3.ToString();
        ItemUI.GetComponent<Anim>().DuangIn();
    }

    public void ChuiZi() {
        Itype = Global.ItemTpye.chuizi;
        cost1 = 20;
        cost2 = 100;
        cost3 = 200;
        icon1.SetSprite("prop_icon_hammer");
        icon2.SetSprite("prop_icon_hammer");
        icon3.SetSprite("prop_icon_hammer");
        count1.text = cost1.ToString();
        count2.text = cost2.ToString();
        count3.text = cost3.ToString();
        ItemUI.GetComponent<Anim>().DuangIn();
    }

    public void YaoShi() {
        Itype = Global.ItemTpye.yaoshi;
        cost1 = 10;
        cost2 = 50;
        cost3 = 100;
        icon1.SetSprite("prop_icon_key");
        icon2.SetSprite("prop_icon_key");
        icon3.SetSprite("prop_icon_key");
        count1.text = cost1.ToString();
        count2.text = cost2.ToString();
        count3.text = cost3.ToString();
        ItemUI.GetComponent<Anim>().DuangIn();
    }

    public void MoBang() {
        Itype = Global.ItemTpye.mobang;
        cost1 = 10;
        cost2 = 50;
        cost3 = 100;
        icon1.SetSprite("prop_icon_swap");
        icon2.SetSprite("prop_icon_swap");
        icon3.SetSprite("prop_icon_swap");
        count1.text = cost1.ToString();
        count2.text = cost2.ToString();
        count3.text = cost3.ToString();
        ItemUI.GetComponent<Anim>().DuangIn();
    }

    public void Close() {
        ItemUI.GetComponent<Anim>().DuangOut();
    }

    /// <summary>
    /// Control.MoneySub decides whether the item is affordable. On success the item is added, a
    /// message tag floats up and the purchase is reported with name, quantity and cost. Otherwise a
    /// different message shows, this popup closes and Control.Instance.PayDialogOpen is called.
    /// </summary>
    public void Buy1() {
        if (Control.MoneySub(cost1)) {
            Control.ItemAdd(Itype, 1);
            Control.DuangTag("购买成功," + GetName(Itype) + "+1",Vector3.up*100+Vector3.back*6,1.5f);
            Umeng.GA.Buy(GetName(Itype), 1, cost1);
        } else {
            Control.DuangTag("游戏币不足", Vector3.up * 100 + Vector3.back * 11, 1.5f);
            Close();
            Control.Instance.PayDialogOpen();
        }
    }
    /// <summary>
    /// Same flow as Buy1 for the 5-item bundle at cost2.
    /// </summary>
    public void Buy2() {
        if (Control.MoneySub(cost2)) {
            Control.ItemAdd(Itype, 5);
            Control.DuangTag("购买成功," + GetName(Itype) + "+5", Vector3.up * 100 + Vector3.back * 6, 1.5f);
            Umeng.GA.Buy(GetName(Itype), 5, cost2);
        } else {
            Control.DuangTag("游戏币不足", Vector3.up * 100 + Vector3.back * 11, 1.5f);
            Close();
            Control.Instance.PayDialogOpen();
        }
    }
    public void Buy3() {
        if (Control.MoneySub(cost3)) {
            Control.ItemAdd(Itype, 10);
            Control.DuangTag("购买成功," + GetName(Itype) + "+10", Vector3.up * 100 + Vector3.back * 6, 1.5f);
            Umeng.GA.Buy(GetName(Itype), 10, cost3);
        } else {
            Control.DuangTag("游戏币不足", Vector3.up * 100 + Vector3.back * 11, 1.5f);
            Close();
            Control.Instance.PayDialogOpen();
        }
    }

    /// <summary>
    /// Display names for the purchase message and report. Any other type gives an empty string.
    /// </summary>
    static string GetName(Global.ItemTpye type) {
        switch (type) {
            case Global.ItemTpye.zhadan: {
                    return "炸弹";
                }
            case Global.ItemTpye.chuizi: {
                    return "锤子";
                }
            case Global.ItemTpye.yaoshi: {
                    return "钥匙";
                }
            case Global.ItemTpye.mobang: {
                    return "魔棒";
                }
            default: {
                    return string.Empty;
                }
        }
    }

}
