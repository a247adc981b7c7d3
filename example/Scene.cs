// The game's scene, built as Unity loads one: fields set before anything wakes. The origin is the centre
// of a 720 x 1280 screen; a smaller z is nearer.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

class Scene
{
    public Control control;
    public GameObject startUI, protectBoard;
    public Plan[] pieces = new Plan[3];
    public Hammer hammer, bomb;
    public tk2dUIManager pointer;
    public readonly List<GameObject> panels = new List<GameObject>(), made = new List<GameObject>();
    public readonly List<tk2dUIItem> buttons = new List<tk2dUIItem>();

    public static Scene Load()
    {
        Scene scene = new Scene();
        EngineLoop.Load(scene.Build);
        return scene;
    }

    GameObject Obj(string name, Transform parent, float x, float y, float z = 0)
    {
        GameObject g = new GameObject(name);
        g.transform.SetParent(parent, false);
        g.transform.localPosition = new Vector3(x, y, z);
        made.Add(g);
        return g;
    }

    T Add<T>(string name, Transform parent, float x = 0, float y = 0) where T : Component => Obj(name, parent, x, y).AddComponent<T>();

    TextMesh Text(string name, Transform parent, float y, string text = "", string english = null)
    {
        TextMesh t = Add<TextMesh>(name, parent, 0, y);
        t.text = text;
        if (english != null) t.gameObject.AddComponent<LocalizedText>().English = english;
        return t;
    }

    // Each sends its name, or the message after a colon, to the target.
    GameObject[] Buttons(Transform parent, GameObject target, string names, float top = -100) =>
        names.Split(' ').Select((n, i) =>
        {
            tk2dUIItem item = Add<tk2dUIItem>(n.Split(':')[0], parent, -200 + 200 * (i % 3), top - 100 * (i / 3));
            (item.sendMessageTarget, item.SendMessageOnClickMethodName) = (target ?? item.gameObject, n.Split(':').Last());
            item.gameObject.AddComponent<BoxCollider>().size = new Vector3(160, 70, 0);
            buttons.Add(item);
            return item.gameObject;
        }).ToArray();

    GameObject Panel(string name, float y, float z, bool active, string title = null, string english = null)
    {
        GameObject p = Obj(name, null, 0, y, z);
        p.SetActive(active);
        panels.Add(p);
        if (title != null) Text("Title", p.transform, 150, title, english);
        return p;
    }

    GameObject Dialog(string name, string title, string english, GameObject target, string buttonNames)
    {
        GameObject d = Panel(name, 0, -20, false, title, english);
        d.AddComponent<Anim>();
        if (buttonNames != "") Buttons(d.transform, target, buttonNames);
        return d;
    }

    // As the inspector does: each empty public field gets the object of its name, or its component.
    void Bind(Component target)
    {
        foreach (FieldInfo f in target.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
            foreach (GameObject g in made.Where(g => g.name == f.Name && f.GetValue(target) == null).ToList())
                f.SetValue(target, f.FieldType == typeof(GameObject) ? g : typeof(GameObject).GetMethod("GetComponent").MakeGenericMethod(f.FieldType).Invoke(g, null));
    }

    void Build()
    {
        pointer = Add<tk2dUIManager>("tk2dUIManager", null);
        Add<Global>("Global", null);
        Add<UmengManager>("UmengManager", null);
        Transform prefabs = Obj("Prefabs", null, 0, 0).transform;
        prefabs.gameObject.SetActive(false);
        Add<tk2dSlicedSprite>("GRID", prefabs).SetSprite("hex_back_2");
        made.Last().AddComponent<Grid>();
        made.Last().AddComponent<Collider2D>().size = new Vector2(76, 65);
        GameObject icon = Add<tk2dSlicedSprite>("ICON", prefabs).gameObject;
        icon.AddComponent<Icon>();
        Add<TextMesh>("TAG", prefabs).gameObject.AddComponent<TagText>();
        made.Last().AddComponent<Anim>();
        Add<TextMesh>("TiShi", prefabs);
        Add<tk2dSprite>("ZheZhao", prefabs);

        GameObject c = Obj("Control", null, 0, 0);
        control = c.AddComponent<Control>();
        Add<AudioSource>("BAS", c.transform).volume = 0.5f;
        foreach (FieldInfo f in typeof(Control).GetFields().Where(f => f.FieldType == typeof(AudioClip)))
            f.SetValue(control, new AudioClip { name = f.Name, length = 0.3f });
        protectBoard = Obj("ProtectBoard", null, 0, 0, -4);
        protectBoard.AddComponent<Anim>();
        protectBoard.SetActive(false);

        // The game screen
        Transform hud = Panel("Game", 0, 0, true).transform;
        foreach (string text in "LevelInfo TargetScoreInfo ScoreInfo MaxScoreInfo MoneyInfo".Split(' ')) Text(text, hud, 560, "0");
        Add<tk2dClippedSprite>("JinDun", hud, 0, 440);
        Add<tk2dSlicedSprite>("ShanShan", hud).color = new Color(1, 0, 0, 0);
        GameObject[] top = Buttons(hud, c, "PayDialogOpen PauseDialogOpen ResetDialog XianShiLiBaoOpen", 600);
        top[0].AddComponent<Duanging>().X = 1.1f;
        control.LiBao = top[3];
        control.LiBao.SetActive(false);
        for (int i = 0; i < 3; i++)
        {
            pieces[i] = Add<Plan>("Piece" + i, Obj("Slot" + i, null, -220 + 220 * i, -420).transform);
            (pieces[i].uiItem, pieces[i].ICON) = (pieces[i].gameObject.AddComponent<tk2dUIItem>(), icon);
        }
        GameObject[] keys = Buttons(hud, c, "Prompt Change", -580), tools = { Tool("bomb", -240, out bomb), Tool("hammer", -80, out hammer), keys[0], keys[1] };
        bomb.bomb = true;
        for (int i = 0; i < 4; i++)
        {
            Text("ItemCout" + (i + 1), tools[i].transform, 30, "0");
            Add<tk2dSprite>("itemBack" + (i + 1), tools[i].transform);
        }

        // The start screen
        startUI = Panel("StartUI", 0, -10, true, "六角消除", "Hexagon Puzzle");
        GameObject[] start = Buttons(startUI.transform, c, "StartGame Tutorial Share HelpDialogOpen GuanYuOpen SheZhiOpen MoveGame Quit XinShouLiBaoOpen HaoHuaLiBaoOpen");
        (control.StartButton, control.ShareButton, control.HelpButton, control.LiBao1, control.LiBao2) = (start[0], start[2], start[3], start[8], start[9]);

        // Dialogs
        GameObject payUI = Dialog("PayUI", "购买游戏币", "Buy coins", null, "001:Buy 002:Buy 003:Buy 004:Buy 005:Buy 006:Buy 007:Buy 008:Buy 009:Buy");
        foreach (Transform b in payUI.transform.Cast<Transform>().Skip(1))
        {
            Pay pay = b.gameObject.AddComponent<Pay>();
            (pay.index, pay.tomatoB) = (b.name, new[] { 20, 45, 70, 100, 160, 300, 680, 240, 40 }[b.name[2] - '1']);
            b.gameObject.AddComponent<tjButton>();
        }
        Buttons(payUI.transform, c, "PayDialogClose", -500);
        for (int i = 1; i <= 4; i++) Obj("hotIcon" + i, payUI.transform, 0, 0);
        Dialog("PauseUI", "设置", "Settings", c, "Close:PauseDialogClose HuiJia:BackHome ChongKai:PauseDialogReset JiXu:PauseDialogClose SizeSub SizeAdd");
        Toggle("Sound", "Volume", c);
        Toggle("Music", "Music", c);
        Dialog("HelpUI", "玩法", "How to play", c, "HelpDialogClose");
        Dialog("GuanYuUI", "关于本游戏", "About this game", c, "");
        Dialog("XinShouLiBaoUI", "新手礼包", "Starter pack", c, "XinShouLiBaoBuy XinShouLiBaoClose");
        Dialog("HaoHuaLiBaoUI", "豪华礼包", "Deluxe pack", c, "HaoHuaLiBaoBuy HaoHuaLiBaoClose");
        Dialog("XianShiLiBaoUI", "限时礼包", "Limited pack", c, "XianShiLiBaoBuy XianShiLiBaoClose");
        Dialog("ResetInfo", "重新开始游戏？", "Restart the game?", c, "ResetSure ResetCancel");
        ItemDialog items = Add<ItemDialog>("ItemDialog", null);
        Transform shop = Dialog("ItemUI", "道具不足", "Out of items", items.gameObject, "Buy1 Buy2 Buy3 Close").transform;
        for (int i = 1; i <= 3; i++)
        {
            Add<tk2dSprite>("icon" + i, shop);
            Text("count" + i, shop, 50);
        }

        // Boards that wait off screen
        Panel("PassBoard", -900, -5, true, "过关！", "Level up!");
        Panel("OverInfo", -900, -5, true, "游戏结束", "Game over");
        Transform over2 = Panel("OverInfo2", -1000, -5, true, "继续游戏？", "Continue?").transform;
        Text("CostInfo", over2, 50);
        Text("Countdown", over2, 0);
        Buttons(over2, c, "JiXu FangQi");
        Transform over3 = Panel("OverInfo3", -1000, -5, true, "最终得分", "Final score").transform;
        Text("OverScoreInfo", over3, 50, "0");
        Text("OverMaxScoreInfo", over3, 0, "0");
        // In front of any ProtectBoard, which the game can leave up behind this panel.
        Buttons(over3, c, "Reset")[0].transform.localPosition += Vector3.back * 16;

        // The tutorial's overlay
        GameObject xinShouUI = Panel("XinShouUI", 0, -6, false);
        xinShouUI.AddComponent<Anim>();
        XinShou xin = xinShouUI.AddComponent<XinShou>();
        xin.JieShuo = Obj("JieShuo", xinShouUI.transform, 0, 380);
        xin.TM = Text("TM", xin.JieShuo.transform, 0);
        xin.BaoHu = Obj("BaoHu", xinShouUI.transform, 0, -580);
        xin.BaoHu.SetActive(false);
        xin.ChuShou = Add<Anim>("ChuShou", xinShouUI.transform, -200, -510);
        (xin.TiShi, xin.BianHuan, xin.ChuiZi, xin.ZhaDan, xin.ZanTing) = (keys[0], keys[1], tools[1], tools[0], top[1]);
        Bind(control);
        Bind(items);
    }

    GameObject Tool(string name, float x, out Hammer tool)
    {
        tool = Add<Hammer>(name, Obj(name + "Slot", null, x, -580).transform);
        (tool.uiItem, tool.Icon) = (tool.gameObject.AddComponent<tk2dUIItem>(), Add<tk2dSprite>("Icon", tool.transform).gameObject);
        return tool.transform.parent.gameObject;
    }

    // Its shown button sends OFF (SoundOFF) or ON (SoundON).
    void Toggle(string name, string message, GameObject control)
    {
        OnOff t = Add<OnOff>(name, made.First(g => g.name == "PauseUI").transform);
        GameObject[] b = Buttons(t.transform, t.gameObject, name + "OFF:OFF " + name + "ON:ON");
        (t.b_On, t.b_Off, t.t_On, t.t_Off) = (b[0], b[1], b[0].AddComponent<tk2dSprite>(), b[1].AddComponent<tk2dSprite>());
        t.b_Off.SetActive(false);
        t.on_targetObject = t.off_targetObject = control;
        t.on_messageName = t.off_messageName = message;
    }
}
