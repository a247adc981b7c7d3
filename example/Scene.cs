// The game's scene, built in code as Unity would load it: objects carry the components with their
// fields set before anything wakes. Coordinates are screen units, the origin at the centre of a 720 x
// 1280 screen; a smaller z is nearer the player.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

class Scene
{
    public Control control;
    public GameObject startUI, protectBoard;
    public Plan[] pieces = new Plan[3];
    public Hammer hammer, bomb;
    public readonly List<GameObject> panels = new List<GameObject>();
    public readonly List<tk2dUIItem> buttons = new List<tk2dUIItem>();
    public tk2dUIManager pointer;

    public static Scene Load()
    {
        Scene scene = new Scene();
        EngineLoop.Load(scene.Build);
        return scene;
    }

    static GameObject Obj(string name, Transform parent, float x, float y, float z = 0)
    {
        GameObject g = new GameObject(name);
        if (parent != null) g.transform.SetParent(parent, false);
        g.transform.localPosition = new Vector3(x, y, z);
        return g;
    }

    static TextMesh Text(string name, Transform parent, float x, float y, string text, string english = null)
    {
        TextMesh t = Obj(name, parent, x, y).AddComponent<TextMesh>();
        t.text = text;
        if (english != null) t.gameObject.AddComponent<LocalizedText>().English = english;
        return t;
    }

    GameObject Button(string name, Transform parent, float x, float y, GameObject target, string method = null)
    {
        GameObject b = Obj(name, parent, x, y);
        tk2dUIItem item = b.AddComponent<tk2dUIItem>();
        item.sendMessageTarget = target;
        item.SendMessageOnClickMethodName = method ?? name;
        buttons.Add(item);
        b.AddComponent<BoxCollider>().size = new Vector3(160, 70, 0);
        return b;
    }

    GameObject Panel(string name, float y, float z, bool active)
    {
        GameObject p = Obj(name, null, 0, y, z);
        p.SetActive(active);
        panels.Add(p);
        return p;
    }

    GameObject Dialog(string name, string title, string english)
    {
        GameObject d = Panel(name, 0, -20, false);
        d.AddComponent<Anim>();
        Text("Title", d.transform, 0, 250, title, english);
        return d;
    }

    void Build()
    {
        pointer = Obj("tk2dUIManager", null, 0, 0).AddComponent<tk2dUIManager>();
        Obj("Global", null, 0, 0).AddComponent<Global>();
        Obj("UmengManager", null, 0, 0).AddComponent<UmengManager>();

        GameObject prefabs = Obj("Prefabs", null, 0, 0);
        prefabs.SetActive(false);
        GameObject grid = Obj("GRID", prefabs.transform, 0, 0);
        grid.AddComponent<tk2dSlicedSprite>().SetSprite("hex_back_2");
        grid.AddComponent<Grid>();
        grid.AddComponent<Collider2D>().size = new Vector2(76, 65);
        GameObject icon = Obj("ICON", prefabs.transform, 0, 0);
        icon.AddComponent<tk2dSlicedSprite>();
        icon.AddComponent<Icon>();
        GameObject tag = Obj("TAG", prefabs.transform, 0, 0);
        tag.AddComponent<TextMesh>();
        tag.AddComponent<TagText>();
        tag.AddComponent<Anim>();
        GameObject tiShi = Obj("TiShi", prefabs.transform, 0, 0);
        tiShi.AddComponent<TextMesh>();
        GameObject zheZhao = Obj("ZheZhao", prefabs.transform, 0, 0);
        zheZhao.AddComponent<tk2dSprite>();

        GameObject c = Obj("Control", null, 0, 0);
        control = c.AddComponent<Control>();
        control.BAS = c.AddComponent<AudioSource>();
        control.BAS.volume = 0.5f;
        foreach (FieldInfo f in typeof(Control).GetFields())
            if (f.FieldType == typeof(AudioClip)) f.SetValue(control, new AudioClip(f.Name, 0.3f));
        control.GRID = grid;
        control.TAG = tag;
        control.TiShi = tiShi;
        control.ZheZhao = zheZhao;
        protectBoard = control.ProtectBoard = Obj("ProtectBoard", null, 0, 0, -4);
        protectBoard.AddComponent<Anim>();
        protectBoard.SetActive(false);

        // The game screen
        Transform hud = Panel("Game", 0, 0, true).transform;
        control.LevelInfo = Text("LevelInfo", hud, -250, 560, "1");
        control.TargetScoreInfo = Text("TargetScoreInfo", hud, -250, 500, "500");
        control.ScoreInfo = Text("ScoreInfo", hud, 0, 560, "0");
        control.MaxScoreInfo = Text("MaxScoreInfo", hud, 0, 500, "0");
        control.MoneyInfo = Text("MoneyInfo", hud, 250, 560, "0");
        GameObject payOpen = Button("PayDialogOpen", hud, 320, 500, c);
        payOpen.AddComponent<Duanging>().X = 1.1f;
        control.JinDun = Obj("JinDun", hud, 0, 440).AddComponent<tk2dClippedSprite>();
        control.ShanShan = Obj("ShanShan", hud, 0, 0).AddComponent<tk2dSlicedSprite>();
        control.ShanShan.color = new Color(1, 0, 0, 0);
        GameObject pause = Button("PauseDialogOpen", hud, -320, 620, c);
        Button("ResetDialog", hud, -320, 440, c);
        control.LiBao = Button("XianShiLiBaoOpen", hud, 75, 550, c);
        control.LiBao.transform.localPosition = new Vector3(75, 550, -3);
        control.LiBao.SetActive(false);
        for (int i = 0; i < 3; i++)
        {
            GameObject piece = Obj("Piece" + i, Obj("Slot" + i, null, -220 + 220 * i, -420).transform, 0, 0);
            pieces[i] = piece.AddComponent<Plan>();
            pieces[i].uiItem = piece.AddComponent<tk2dUIItem>();
            pieces[i].ICON = icon;
        }
        GameObject bombSlot = Tool("bomb", -240, out bomb, out control.ItemCout1, out control.itemBack1);
        GameObject hammerSlot = Tool("hammer", -80, out hammer, out control.ItemCout2, out control.itemBack2);
        bomb.bomb = true;
        GameObject key = Button("Prompt", hud, 80, -580, c);
        control.ItemCout3 = Text("ItemCout3", key.transform, 40, 30, "0");
        control.itemBack3 = Obj("itemBack3", key.transform, 40, 30).AddComponent<tk2dSprite>();
        GameObject wand = Button("Change", hud, 240, -580, c);
        control.ItemCout4 = Text("ItemCout4", wand.transform, 40, 30, "0");
        control.itemBack4 = Obj("itemBack4", wand.transform, 40, 30).AddComponent<tk2dSprite>();

        // The start screen
        startUI = control.StartUI = Panel("StartUI", 0, -10, true);
        Transform s = startUI.transform;
        Text("Title", s, 0, 400, "六角消除", "Hexagon Puzzle");
        control.StartButton = Button("StartGame", s, 0, 0, c);
        Button("Tutorial", s, 0, -100, c);
        control.ShareButton = Button("Share", s, -200, -300, c);
        control.HelpButton = Button("HelpDialogOpen", s, 200, -300, c);
        Button("GuanYuOpen", s, -200, -400, c);
        Button("SheZhiOpen", s, 200, -400, c);
        Button("MoveGame", s, -200, -500, c);
        Button("Quit", s, 200, -500, c);
        control.LiBao1 = Button("XinShouLiBaoOpen", s, -250, 250, c);
        control.LiBao2 = Button("HaoHuaLiBaoOpen", s, 250, 250, c);

        // Dialogs
        control.PayUI = Dialog("PayUI", "购买游戏币", "Buy coins");
        int[] coins = { 20, 45, 70, 100, 160, 300, 680, 240, 40 };
        for (int i = 0; i < 9; i++)
        {
            string index = "00" + (i + 1);
            GameObject b = Button(index, control.PayUI.transform, -200 + 200 * (i % 3), 150 - 100 * (i / 3), null, "Buy");
            b.GetComponent<tk2dUIItem>().sendMessageTarget = b;
            Pay pay = b.AddComponent<Pay>();
            pay.index = index;
            pay.tomatoB = coins[i];
            b.AddComponent<tjButton>();
            Text("Coins", b.transform, 0, 30, "+" + coins[i]);
        }
        control.hotIcon1 = Obj("hotIcon1", control.PayUI.transform, -160, 180);
        control.hotIcon2 = Obj("hotIcon2", control.PayUI.transform, 40, 180);
        control.hotIcon3 = Obj("hotIcon3", control.PayUI.transform, 240, 180);
        control.hotIcon4 = Obj("hotIcon4", control.PayUI.transform, -160, 80);
        Button("PayDialogClose", control.PayUI.transform, 0, -200, c);

        control.PauseUI = Dialog("PauseUI", "设置", "Settings");
        Transform p = control.PauseUI.transform;
        Button("Close", p, 0, -250, c, "PauseDialogClose");
        Button("HuiJia", p, -200, -250, c, "BackHome");
        Button("ChongKai", p, 0, -150, c, "PauseDialogReset");
        Button("JiXu", p, 200, -250, c, "PauseDialogClose");
        Toggle("Sound", p, 150, "Volume", c);
        Toggle("Music", p, 50, "Music", c);
        Button("SizeSub", p, -100, -50, c);
        Button("SizeAdd", p, 100, -50, c);

        control.HelpUI = Dialog("HelpUI", "把方块拖到棋盘上，填满一行即可消除", "Drag the pieces onto the board; a full line clears");
        Button("HelpDialogClose", control.HelpUI.transform, 0, -250, c);
        control.GuanYuUI = Dialog("GuanYuUI", "关于本游戏", "About this game");
        control.XinShouLiBaoUI = GiftPack("XinShouLiBao", "新手礼包：40游戏币", "Starter pack: 40 coins", out control.xinshou_info);
        control.HaoHuaLiBaoUI = GiftPack("HaoHuaLiBao", "豪华礼包：150游戏币，所有道具+1", "Deluxe pack: 150 coins, every item +1", out control.haohua_info);
        control.XianShiLiBaoUI = GiftPack("XianShiLiBao", "限时礼包：500游戏币，所有道具+2", "Limited pack: 500 coins, every item +2", out control.xianshi_info);

        GameObject itemUI = Dialog("ItemUI", "道具不足", "Out of items");
        ItemDialog items = Obj("ItemDialog", null, 0, 0).AddComponent<ItemDialog>();
        items.ItemUI = itemUI;
        items.icon1 = Obj("icon1", itemUI.transform, -200, 100).AddComponent<tk2dSprite>();
        items.icon2 = Obj("icon2", itemUI.transform, 0, 100).AddComponent<tk2dSprite>();
        items.icon3 = Obj("icon3", itemUI.transform, 200, 100).AddComponent<tk2dSprite>();
        items.count1 = Text("count1", itemUI.transform, -200, 50, "");
        items.count2 = Text("count2", itemUI.transform, 0, 50, "");
        items.count3 = Text("count3", itemUI.transform, 200, 50, "");
        Button("Buy1", itemUI.transform, -200, -50, items.gameObject);
        Button("Buy2", itemUI.transform, 0, -50, items.gameObject);
        Button("Buy3", itemUI.transform, 200, -50, items.gameObject);
        Button("Close", itemUI.transform, 0, -250, items.gameObject);

        control.ResetInfo = Dialog("ResetInfo", "重新开始游戏？", "Restart the game?");
        Button("ResetSure", control.ResetInfo.transform, -150, -150, c);
        Button("ResetCancel", control.ResetInfo.transform, 150, -150, c);

        // Boards that wait off screen
        control.PassBoard = Panel("PassBoard", -900, -5, true);
        Text("Title", control.PassBoard.transform, 0, 0, "过关！", "Level up!");
        control.OverInfo = Panel("OverInfo", -900, -5, true);
        Text("Title", control.OverInfo.transform, 0, 0, "游戏结束", "Game over");
        control.OverInfo2 = Panel("OverInfo2", -1000, -5, true);
        Text("Title", control.OverInfo2.transform, 0, 150, "继续游戏？", "Continue?");
        control.CostInfo = Text("CostInfo", control.OverInfo2.transform, 0, 50, "");
        control.Countdown = Text("Countdown", control.OverInfo2.transform, 0, -20, "");
        Button("JiXu", control.OverInfo2.transform, -150, -150, c);
        Button("FangQi", control.OverInfo2.transform, 150, -150, c);
        control.OverInfo3 = Panel("OverInfo3", -1000, -5, true);
        Text("Title", control.OverInfo3.transform, 0, 150, "最终得分", "Final score");
        control.OverScoreInfo = Text("OverScoreInfo", control.OverInfo3.transform, 0, 50, "0");
        control.OverMaxScoreInfo = Text("OverMaxScoreInfo", control.OverInfo3.transform, 0, 0, "0");
        // In front of every depth the ProtectBoard takes, as the game leaves it up behind this panel.
        Button("Reset", control.OverInfo3.transform, 0, -150, c).transform.localPosition += Vector3.back * 16;

        // The tutorial's overlay
        control.XinShouUI = Panel("XinShouUI", 0, -6, false);
        control.XinShouUI.AddComponent<Anim>();
        XinShou xin = control.XinShouUI.AddComponent<XinShou>();
        xin.JieShuo = Obj("JieShuo", control.XinShouUI.transform, 0, 380);
        xin.TM = Text("TM", xin.JieShuo.transform, 0, 0, "");
        xin.BaoHu = Obj("BaoHu", control.XinShouUI.transform, 0, -580);
        xin.BaoHu.SetActive(false);
        xin.ChuShou = Obj("ChuShou", control.XinShouUI.transform, -200, -510).AddComponent<Anim>();
        xin.TiShi = key;
        xin.ChuiZi = hammerSlot;
        xin.ZhaDan = bombSlot;
        xin.BianHuan = wand;
        xin.ZanTing = pause;
    }

    GameObject Tool(string name, float x, out Hammer tool, out TextMesh count, out tk2dSprite back)
    {
        GameObject slot = Obj(name + "Slot", null, x, -580);
        GameObject g = Obj(name, slot.transform, 0, 0);
        tool = g.AddComponent<Hammer>();
        tool.uiItem = g.AddComponent<tk2dUIItem>();
        tool.Icon = Obj("Icon", g.transform, 0, 0);
        tool.Icon.AddComponent<tk2dSprite>();
        count = Text("ItemCout", slot.transform, 40, 30, "0");
        back = Obj("itemBack", slot.transform, 40, 30).AddComponent<tk2dSprite>();
        return slot;
    }

    void Toggle(string name, Transform parent, float y, string message, GameObject target)
    {
        OnOff t = Obj(name, parent, 0, y).AddComponent<OnOff>();
        t.b_On = Button(name + "OFF", t.transform, 0, 0, t.gameObject, "OFF");
        t.b_Off = Button(name + "ON", t.transform, 0, 0, t.gameObject, "ON");
        t.b_Off.SetActive(false);
        t.t_On = t.b_On.AddComponent<tk2dSprite>();
        t.t_Off = t.b_Off.AddComponent<tk2dSprite>();
        t.c_On = Color.white;
        t.c_Off = new Color(0.5f, 0.5f, 0.5f, 1);
        t.on_targetObject = t.off_targetObject = target;
        t.on_messageName = t.off_messageName = message;
    }

    GameObject GiftPack(string name, string text, string english, out TextMesh info)
    {
        GameObject d = Dialog(name + "UI", text, english);
        info = d.transform.FindChild("Title").GetComponent<TextMesh>();
        Button(name + "Buy", d.transform, -150, -150, control.gameObject);
        Button(name + "Close", d.transform, 150, -150, control.gameObject);
        return d;
    }
}
