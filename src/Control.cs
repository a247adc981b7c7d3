/*
 * Acts as the scene's single controller. Awake publishes itself as Control.Instance, sizes the
 * grid and loads the saved best score; the static helpers then update score, items, money, sounds
 * and floating tags through that instance. Each score gain runs PassLevel, which raises the level
 * at triangular targets and plays PassLevel2 and PassLevel3 as TIMER coroutines. GameOver starts
 * GameOverSequence once; that sequence offers a paid continue and may wait on the limited pack
 * dialog. Static flags (over, pass, jixu, daduan, denglibao) carry the state between these
 * coroutines and the public methods, so Instance must be set before any static member runs.
 */
using UnityEngine;
using System.Collections;

public class Control : MonoBehaviour
{
    public static Control Instance;//单例

    public GameObject GRID;//一个格子的预设
    public GameObject TAG;//一个tag的预设
    public GameObject ProtectBoard;//保护屏障的预设
    //UI
    public GameObject PassBoard;
    public GameObject ResetInfo;
    public GameObject StartUI;
    public GameObject XinShouUI;
    public GameObject PayUI;
    public GameObject PauseUI;
    public GameObject HelpUI;
    public GameObject XinShouLiBaoUI;
    public GameObject HaoHuaLiBaoUI;
    public GameObject XianShiLiBaoUI;
    public GameObject GuanYuUI;
    public GameObject TiShi;
    public GameObject LiBao;
    public GameObject LiBao1;
    public GameObject LiBao2;
    public GameObject StartButton;
    public GameObject ShareButton;
    public GameObject HelpButton;
    public GameObject ZheZhao;
    public GameObject OverInfo;
    public GameObject OverInfo2;
    public GameObject OverInfo3;
    public GameObject hotIcon1;
    public GameObject hotIcon2;
    public GameObject hotIcon3;
    public GameObject hotIcon4;

    public TextMesh ScoreInfo;
    public TextMesh MaxScoreInfo;
    public TextMesh OverScoreInfo;
    public TextMesh OverMaxScoreInfo;
    public TextMesh LevelInfo;
    public TextMesh TargetScoreInfo;
    public TextMesh MoneyInfo;
    public TextMesh CostInfo;
    public TextMesh Countdown;
    public TextMesh ItemCout1;
    public TextMesh ItemCout2;
    public TextMesh ItemCout3;
    public TextMesh ItemCout4;
    public TextMesh xianshi_info;
    public TextMesh xinshou_info;
    public TextMesh haohua_info;
    //所有的声效
    public AudioSource BAS;//背景音效
    public AudioClip click;
    public AudioClip pickup;
    public AudioClip place;
    public AudioClip placewrong;
    public AudioClip row1;
    public AudioClip row2;
    public AudioClip row3;
    public AudioClip row4;
    public AudioClip row5;
    public AudioClip row6;
    public AudioClip row7;
    public AudioClip row8;
    public AudioClip row9;
    public AudioClip row10;
    public AudioClip gameover;
    public AudioClip highscore;
    public AudioClip bomb;
    public AudioClip good;
    public AudioClip great;
    public AudioClip unbelievable;
    public AudioClip afterrank;
    private TagText tag;

    public tk2dSprite itemBack1, itemBack2, itemBack3, itemBack4;
    public tk2dSlicedSprite ShanShan;
    public tk2dClippedSprite JinDun;
    /// <summary>
    /// devShan is the alpha that Update eases ShanShan toward. lastDevScore and thisDevScore bound
    /// the current level's score band and start at 0 and 500 for level 1.
    /// </summary>
    static float devShan = 0, lastDevScore = 0, thisDevScore = 500;

    /// <summary>
    /// score is the running total and startScore is its value when the last floating tag was
    /// created. The grid side is size*2-1. maxScore is the best score and is stored under
    /// "MaxScore".
    /// </summary>
    static int score = 0, startScore = 0, size = 5, maxScore = 0;
    public static int level = 1;
    /// <summary>
    /// over keeps GameOverSequence from starting twice. JiXu and FangQi set jixu and daduan to end
    /// the continue countdown. denglibao holds the sequence while the limited pack dialog is open.
    /// jinyin mutes effect sounds in PlayAudio.
    /// </summary>
    static bool over = false, jixu = false, daduan = false, denglibao = false, jinyin = false;
    /// <summary>
    /// pass is true while a level-clear or continue animation runs. isChange is true only while
    /// Change refreshes the plans. hasGuanYu lets any click close the about panel.
    /// </summary>
    public static bool pass = false, isChange = false, hasGuanYu = false;

    void Awake()
    {
        Instance = this;
        TagText.TAG = TAG;
        //(Grid.W,Grid.H)是格子间的距离,由prefab上的（145,155）乘以实际缩放,再乘以材质缩放,最后乘以实际缩放。
        Grid.W = GRID.transform.lossyScale.x * 145 * 0.35f * 1.5f;
        Grid.H = GRID.transform.lossyScale.y * 155 * 0.35f * 1.2f;
        Grid.Parent = transform;
        Grid.GRID = GRID;
        // The grid side is always odd: size 5 gives 9, and the clamped range 1..9 gives 1..17.
        Grid.Reset(size * 2 - 1);
        // Reads the key that ScoreAdd writes, so the best score carries over between sessions.
        maxScore = (int)PlayerPrefsX.GetLong("MaxScore");
        Instance.MaxScoreInfo.text = maxScore.ToString();
        MoneyInfo.text = Global.Money.ToString();
        // LiBaoAnim is kept so that StartLiBao can destroy this float animation before it moves
        // LiBao.
        LiBaoAnim = LiBao.AddComponent<Anim>();
        LiBaoAnim.Fluctuate(Vector2.up * 4.0f);
        LiBao1.AddComponent<Anim>().Fluctuate(Vector2.up * 3.0f);
        LiBao2.AddComponent<Anim>().Fluctuate(Vector2.up * 2.0f);
        ShareButton.AddComponent<Anim>().Fluctuate(Vector2.up * 4.0f);
        StartButton.AddComponent<Anim>().Fluctuate(Vector2.up * 5.0f);
        HelpButton.AddComponent<Anim>().Sway(20);
        hotIcon1.AddComponent<Anim>().DuangDuang(1.05f);
        hotIcon2.AddComponent<Anim>().DuangDuang(1.05f);
        hotIcon3.AddComponent<Anim>().DuangDuang(1.05f);
        hotIcon4.AddComponent<Anim>().DuangDuang(1.05f);
        // Syncs the four item counters and their backs with the stored counts before play begins.
        ItemCheck();
    }
    /// <summary>
    /// Toggles devShan four times, 0.4s apart. Starting from 0 it goes on, off, on, off, so it ends
    /// where it began and Update fades ShanShan through two blinks.
    /// </summary>
    public static IEnumerator WeiXian()
    {
        for (int i = 4; i-- > 0; )
        {
            if (devShan == 0)
                devShan = 0.5019608f;
            else
                devShan = 0;
            yield return new WaitForSeconds(0.4f);
        }
    }
    void Start()
    {
        Umeng.Analytics.StartWithAppKeyAndChannelId("YOUR_UMENG_APP_KEY", "YOUR_CHANNEL_ID");
    }
    public void Share()
    {
    }
    void Update()
    {
        // Escape exits only from the start screen, and only when ProtectBoard is not covering it.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (StartUI.activeSelf)
                if (!ProtectBoard.activeSelf)
                    TJSDK.Exit();
        }
        else if (hasGuanYu && Input.GetMouseButtonDown(0))
            GuanYuClose();
        // Each frame moves ShanShan's alpha 5% of the remaining way toward devShan, so changes
        // fade in over many frames instead of jumping.
        ShanShan.color = Color.Lerp(ShanShan.color, new Color(ShanShan.color.r, ShanShan.color.g, ShanShan.color.b, devShan), 0.05f);
    }
    //以下是暂停界面和帮助界面的函数
    public void SheZhiOpen()
    {
        // Uses the same PauseUI as PauseDialogOpen but shows only Close and hides the three
        // in-game buttons; PauseDialogOpen does the reverse.
        PauseUI.transform.FindChild("Close").gameObject.SetActive(true);
        PauseUI.transform.FindChild("HuiJia").gameObject.SetActive(false);
        PauseUI.transform.FindChild("ChongKai").gameObject.SetActive(false);
        PauseUI.transform.FindChild("JiXu").gameObject.SetActive(false);
        PauseUI.GetComponent<Anim>().DuangIn();
    }
    public void GuanYuOpen()
    {
        hasGuanYu = true;
        // Places ProtectBoard at x and y zero, at GuanYuUI's z plus 1, before showing both.
        Instance.ProtectBoard.transform.position = Vector3.forward * (GuanYuUI.transform.position.z + 1.0f);
        Instance.ProtectBoard.SetActive(true);
        GuanYuUI.gameObject.SetActive(true);
    }
    public void GuanYuClose()
    {
        Instance.ProtectBoard.SetActive(false);
        GuanYuUI.gameObject.SetActive(false);
        hasGuanYu = false;
    }
    public void XinShouLiBaoOpen()
    {
        XinShouLiBaoUI.GetComponent<Anim>().DuangIn();
    }
    public void XinShouLiBaoClose()
    {
        XinShouLiBaoUI.GetComponent<Anim>().DuangOut();
    }
    public void HaoHuaLiBaoOpen()
    {
        HaoHuaLiBaoUI.GetComponent<Anim>().DuangIn();
    }
    public void HaoHuaLiBaoClose()
    {
        HaoHuaLiBaoUI.GetComponent<Anim>().DuangOut();
    }
    public void XianShiLiBaoOpen()
    {
        XianShiLiBaoUI.GetComponent<Anim>().DuangIn();
    }
    public void XianShiLiBaoClose()
    {
        XianShiLiBaoUI.GetComponent<Anim>().DuangOut();
        // Releases the wait in GameOverSequence's continue flow, whether or not anything was bought.
        denglibao = false;
    }
    /// <summary>
    /// Passed as the success callback to TJSDK.Pay in XinShouLiBaoBuy. It grants 40 coins, shows a
    /// tag, closes the dialog and reports the payment.
    /// </summary>
    void xinshoulibaoBuy()
    {
        MoneyAdd(40);
        DuangTag("购买成功,游戏币+40", Vector3.up * 100 + Vector3.back * 11, 1.5f);
        XinShouLiBaoClose();
        Umeng.GA.Pay(2, Umeng.GA.PaySource.移动, 40);
    }
    public void XinShouLiBaoBuy()
    {
        TJSDK.Pay("TOOL9", xinshoulibaoBuy);
    }
    /// <summary>
    /// Grants one of each of the four items plus 150 coins. It then reports the payment and each
    /// item to analytics.
    /// </summary>
    void haohualibaoBuy()
    {
        ItemAdd(Global.ItemTpye.zhadan, 1);
        ItemAdd(Global.ItemTpye.chuizi, 1);
        ItemAdd(Global.ItemTpye.yaoshi, 1);
        ItemAdd(Global.ItemTpye.mobang, 1);
        MoneyAdd(150);
        DuangTag("购买成功,游戏币+150", Vector3.up * 150 + Vector3.back * 11, 1.5f);
        DuangTag("所有道具+1", Vector3.up * 90 + Vector3.back * 11, 1.5f);
        HaoHuaLiBaoClose();
        Umeng.GA.Pay(8, Umeng.GA.PaySource.移动, 240);
        Umeng.GA.Buy("炸弹", 1, 50);
        Umeng.GA.Buy("锤子", 1, 20);
        Umeng.GA.Buy("钥匙", 1, 10);
        Umeng.GA.Buy("魔棒", 1, 10);
    }
    public void HaoHuaLiBaoBuy()
    {
        TJSDK.Pay("TOOL8", haohualibaoBuy);
    }
    /// <summary>
    /// Grants two of each item plus 500 coins. Closing the dialog here also clears denglibao, which
    /// releases a waiting GameOverSequence, and LiBao is hidden.
    /// </summary>
    void xianshilibaoBuy()
    {
        ItemAdd(Global.ItemTpye.zhadan, 2);
        ItemAdd(Global.ItemTpye.chuizi, 2);
        ItemAdd(Global.ItemTpye.yaoshi, 2);
        ItemAdd(Global.ItemTpye.mobang, 2);
        MoneyAdd(500);
        DuangTag("购买成功,游戏币+500", Vector3.up * 150 + Vector3.back * 6, 1.5f);
        DuangTag("所有道具+2", Vector3.up * 90 + Vector3.back * 6, 1.5f);
        XianShiLiBaoClose();
        LiBaoYinCang();
        Umeng.GA.Pay(18, Umeng.GA.PaySource.移动, 680);
        Umeng.GA.Buy("炸弹", 2, 50);
        Umeng.GA.Buy("锤子", 2, 20);
        Umeng.GA.Buy("钥匙", 2, 10);
        Umeng.GA.Buy("魔棒", 2, 10);
    }
    public void XianShiLiBaoBuy()
    {
        TJSDK.Pay("TOOL7", xianshilibaoBuy);
    }
    //礼包相关
    public static void LiBaoXianShi()
    {
        // Shows the gift icon again with a pop animation.
        Instance.LiBao.SetActive(true);
        Instance.LiBao.AddComponent<Anim>().Duang(1.5f, 0.2f);
    }
    public static void LiBaoYinCang()
    {
        Instance.LiBao.SetActive(false);
    }
    /// <summary>
    /// Spawns a copy of TiShi at position with text str, pops it, and destroys it after t seconds.
    /// </summary>
    static IEnumerator Tag(string str, Vector3 position, float t)
    {
        GameObject go = Instantiate(Instance.TiShi, position, Quaternion.identity) as GameObject;
        go.GetComponent<TextMesh>().text = str;
        go.AddComponent<Anim>().Duang(1.5f, 0.2f);
        yield return new WaitForSeconds(t);
        Destroy(go);
    }
    /// <summary>
    /// Runs Tag through TIMER so callers need not be coroutines. Several tags can overlap, and each
    /// is removed on its own timer.
    /// </summary>
    public static void DuangTag(string str, Vector3 position, float t)
    {
        TIMER.Do(Tag(str, position, t));
    }
    /// <summary>
    /// Opens the ItemDialog page for the missing item, then finishes after one frame. Any other
    /// type opens nothing.
    /// </summary>
    public static IEnumerator DaoJuBuZu(Global.ItemTpye type)
    {
        switch (type)
        {
            case Global.ItemTpye.zhadan:
                ItemDialog.instance.ZhaDan();
                break;
            case Global.ItemTpye.chuizi:
                ItemDialog.instance.ChuiZi();
                break;
            case Global.ItemTpye.mobang:
                ItemDialog.instance.MoBang();
                break;
            case Global.ItemTpye.yaoshi:
                ItemDialog.instance.YaoShi();
                break;
        }
        yield return null;
    }
    /// <summary>
    /// For each item, a positive count shows its counter over sprite ps_ts_1. A count of zero or
    /// less hides the counter and uses ps_ts_2. ItemAdd and ItemSub keep the same pairing.
    /// </summary>
    static void ItemCheck()
    {
        if (Global.ZhaDan > 0)
        {
            Instance.ItemCout1.gameObject.SetActive(true);
            Instance.itemBack1.SetSprite("ps_ts_1");
            Instance.ItemCout1.text = Global.ZhaDan.ToString();
        }
        else
        {
            Instance.ItemCout1.gameObject.SetActive(false);
            Instance.itemBack1.SetSprite("ps_ts_2");
        }

        if (Global.ChuiZi > 0)
        {
            Instance.ItemCout2.gameObject.SetActive(true);
            Instance.itemBack2.SetSprite("ps_ts_1");
            Instance.ItemCout2.text = Global.ChuiZi.ToString();
        }
        else
        {
            Instance.ItemCout2.gameObject.SetActive(false);
            Instance.itemBack2.SetSprite("ps_ts_2");
        }

        if (Global.YaoShi > 0)
        {
            Instance.ItemCout3.gameObject.SetActive(true);
            Instance.itemBack3.SetSprite("ps_ts_1");
            Instance.ItemCout3.text = Global.YaoShi.ToString();
        }
        else
        {
            Instance.ItemCout3.gameObject.SetActive(false);
            Instance.itemBack3.SetSprite("ps_ts_2");
        }
        if (Global.MoBang > 0)
        {
            Instance.ItemCout4.gameObject.SetActive(true);
            Instance.itemBack4.SetSprite("ps_ts_1");
            Instance.ItemCout4.text = Global.MoBang.ToString();
        }
        else
        {
            Instance.ItemCout4.gameObject.SetActive(false);
            Instance.itemBack4.SetSprite("ps_ts_2");
        }
    }
    /// <summary>
    /// Shows the counter only when the count was below 1 before adding, because otherwise it is
    /// already visible. For example, ZhaDan 0 plus 2 shows the counter with text 2.
    /// </summary>
    public static void ItemAdd(Global.ItemTpye type, int n)
    {
        switch (type)
        {
            case Global.ItemTpye.zhadan:
                if (Global.ZhaDan < 1)
                {
                    Instance.ItemCout1.gameObject.SetActive(true);
                    Instance.itemBack1.SetSprite("ps_ts_1");
                }
                Global.ZhaDan += n;
                Instance.ItemCout1.text = Global.ZhaDan.ToString();
                break;
            case Global.ItemTpye.chuizi:
                if (Global.ChuiZi < 1)
                {
                    Instance.ItemCout2.gameObject.SetActive(true);
                    Instance.itemBack2.SetSprite("ps_ts_1");
                }
                Global.ChuiZi += n;
                Instance.ItemCout2.text = Global.ChuiZi.ToString();
                break;
            case Global.ItemTpye.yaoshi:
                if (Global.YaoShi < 1)
                {
                    Instance.ItemCout3.gameObject.SetActive(true);
                    Instance.itemBack3.SetSprite("ps_ts_1");
                }
                Global.YaoShi += n;
                Instance.ItemCout3.text = Global.YaoShi.ToString();
                break;
            case Global.ItemTpye.mobang:
                if (Global.MoBang < 1)
                {
                    Instance.ItemCout4.gameObject.SetActive(true);
                    Instance.itemBack4.SetSprite("ps_ts_1");
                }
                Global.MoBang += n;
                Instance.ItemCout4.text = Global.MoBang.ToString();
                break;

        }
    }
    /// <summary>
    /// Returns false and changes nothing when the count is below n or the type is unknown. Spending
    /// exactly the last n hides the counter; for example, YaoShi 1 minus 1 leaves 0 shown with
    /// ps_ts_2.
    /// </summary>
    public static bool ItemSub(Global.ItemTpye type, int n)
    {
        switch (type)
        {
            case Global.ItemTpye.zhadan:
                if (Global.ZhaDan > n)
                {
                    Global.ZhaDan -= n;
                    Instance.ItemCout1.text = Global.ZhaDan.ToString();
                }
                else if (Global.ZhaDan == n)
                {
                    Global.ZhaDan -= n;
                    Instance.ItemCout1.gameObject.SetActive(false);
                    Instance.itemBack1.SetSprite("ps_ts_2");
                }
                else
                {
                    return false;
                }
                break;
            case Global.ItemTpye.chuizi:
                if (Global.ChuiZi > n)
                {
                    Global.ChuiZi -= n;
                    Instance.ItemCout2.text = Global.ChuiZi.ToString();
                }
                else if (Global.ChuiZi == n)
                {
                    Global.ChuiZi -= n;
                    Instance.ItemCout2.gameObject.SetActive(false);
                    Instance.itemBack2.SetSprite("ps_ts_2");
                }
                else
                {
                    return false;
                }
                break;
            case Global.ItemTpye.yaoshi:
                if (Global.YaoShi > n)
                {
                    Global.YaoShi -= n;
                    Instance.ItemCout3.text = Global.YaoShi.ToString();
                }
                else if (Global.YaoShi == n)
                {
                    Global.YaoShi -= n;
                    Instance.ItemCout3.gameObject.SetActive(false);
                    Instance.itemBack3.SetSprite("ps_ts_2");
                }
                else
                {
                    return false;
                }
                break;

            case Global.ItemTpye.mobang:
                if (Global.MoBang > n)
                {
                    Global.MoBang -= n;
                    Instance.ItemCout4.text = Global.MoBang.ToString();
                }
                else if (Global.MoBang == n)
                {
                    Global.MoBang -= n;
                    Instance.ItemCout4.gameObject.SetActive(false);
                    Instance.itemBack4.SetSprite("ps_ts_2");
                }
                else
                {
                    return false;
                }
                break;


            default:
                return false;
        }
        return true;
    }

    /// <summary>
    /// Deducts only when enough money is held; otherwise it returns false and leaves Money and its
    /// text unchanged. GameOverSequence uses this to test whether a continue can be paid.
    /// </summary>
    public static bool MoneySub(int n)
    {
        if (Global.Money >= n)
        {
            Global.Money -= n;
            Instance.MoneyInfo.text = Global.Money.ToString();
        }
        else
        {
            return false;
        }
        return true;
    }
    public static void MoneyAdd(int n)
    {
        Global.Money += n;
        Instance.MoneyInfo.text = Global.Money.ToString();
    }
    public void PayDialogOpen()
    {
        PayUI.GetComponent<Anim>().DuangIn();
    }
    public void PayDialogClose()
    {
        PayUI.GetComponent<Anim>().DuangOut();
    }
    void PauseDialogOpen()
    {
        PauseUI.transform.FindChild("Close").gameObject.SetActive(false);
        PauseUI.transform.FindChild("HuiJia").gameObject.SetActive(true);
        PauseUI.transform.FindChild("ChongKai").gameObject.SetActive(true);
        PauseUI.transform.FindChild("JiXu").gameObject.SetActive(true);
        PauseUI.GetComponent<Anim>().DuangIn();
    }
    void PauseDialogReset()
    {
        // Closes the panel, reports the current level as failed, then restarts from level 1.
        PauseDialogClose();
        Umeng.GA.FailLevel("level_" + level);
        GameReset();
    }
    void PauseDialogClose()
    {
        PauseUI.GetComponent<Anim>().DuangOut();
    }
    void HelpDialogOpen()
    {
        HelpUI.GetComponent<Anim>().DuangIn();
    }
    void HelpDialogClose()
    {
        HelpUI.GetComponent<Anim>().DuangOut();
    }
    public void SizeAdd()
    {
        // size is clamped to 1..9. A new size reaches the grid only at the next GameReset.
        size = Mathf.Min(9, size + 1);
    }
    public void SizeSub()
    {
        size = Mathf.Max(1, size - 1);
    }
    public void Volume()
    {
        // Only effect sounds check jinyin; the background source BAS is controlled by Music.
        jinyin = !jinyin;
    }
    public void Music()
    {
        // Any volume under 0.5 turns music on at 0.5, and 0.5 or more turns it off.
        if (BAS.volume < 0.5f)
            BAS.volume = 0.5f;
        else
            BAS.volume = 0;
    }
    /// <summary>
    /// Holds the current float animation on LiBao; StartLiBao replaces it each time it finishes
    /// moving the icon.
    /// </summary>
    Anim LiBaoAnim;
    IEnumerator StartLiBao()
    {
        GameObject wait = new GameObject();
        // The float animation is removed first so that only MoveTo drives LiBao. A fresh one is
        // added once LiBao reaches (75, 550, -3).
        Destroy(LiBaoAnim);
        yield return TIMER.Wait(LiBao.AddComponent<Anim>().MoveTo(new Vector3(75, 550, -3), 0.7f), wait);
        LiBaoAnim = LiBao.AddComponent<Anim>();
        LiBaoAnim.Fluctuate(Vector2.up * 4.0f);
        Destroy(wait);
        // StartGame raised ProtectBoard; dropping it here lets play start only after the gift icon
        // settles.
        ProtectBoard.SetActive(false);
    }
    public void StartGame()
    {
        // GameReset runs before the start screen hides, so the board and score are fresh.
        // ProtectBoard then blocks input until StartLiBao ends.
        GameReset();
        StartUI.SetActive(false);
        ProtectBoard.SetActive(true);
        LiBao.SetActive(true);
        LiBao.transform.position = Vector3.up * 100 - Vector3.forward * 3;
        LiBao.AddComponent<Anim>().Duang(2.5f, 0.3f);
        TIMER.Do(StartLiBao());
    }
    public void Tutorial()
    {
        // Sets tutorial mode. In this mode ScoreAdd skips level checks, and Change and Prompt
        // return without spending items.
        XinShou.XS = true;
        StartUI.SetActive(false);
        XinShou.xin = XinShouUI.GetComponent<XinShou>();
        XinShou.Reset();
    }
    /// <summary>
    /// Returns to the start screen without a reset; the board keeps its state until StartGame
    /// resets it.
    /// </summary>
    public void BackHome()
    {
        StartUI.SetActive(true);
        PauseDialogClose();
    }
    public void ResetCancel()
    {
        ResetInfo.SetActive(false);
    }
    public void ResetSure()
    {
        GameReset();
        ResetInfo.SetActive(false);
    }
    public void ResetDialog()
    {
        ResetInfo.SetActive(true);
    }
    public void Reset()
    {
        GameReset();
    }
    public static void GameReset()
    {
        // After a game over, the final stats panel OverInfo3 slides up off screen and the block
        // GameOver raised is lifted.
        if (over)
        {
            TIMER.Do(Instance.OverInfo3.AddComponent<Anim>().MoveTo(new Vector3(0, 1100, -5), 0.2f));
            Instance.ProtectBoard.SetActive(false);
        }
        level = 1;
        Instance.LevelInfo.text = level.ToString();
        // The target is level*(level+1)/2*500, the same formula PassLevel uses; for level 1 it is
        // 500.
        Instance.TargetScoreInfo.text = (level * (level + 1) / 2 * 500).ToString();
        over = false;
        // Rebuilds the grid with the size chosen through SizeAdd and SizeSub; for example, size 6
        // gives an 11-cell side.
        Grid.Reset(size * 2 - 1);
        ScoreReset();
        foreach (Plan a in Plan.Plans)
            a.Reflash();
        // A zero-width clip rect empties the JinDun progress bar, matching lastDevScore 0 and
        // thisDevScore 500 set below.
        Instance.JinDun.ClipRect = new Rect(0, 0, 0, 1);
        lastDevScore = 0;
        thisDevScore = 500;
        Umeng.GA.StartLevel("level_" + level);
    }
    public static void ScoreAdd(int n)
    {
        score += n;
        Instance.ScoreInfo.text = score.ToString();
        // The best score is saved on every gain that beats it, not only at game over.
        if (score > maxScore)
        {
            maxScore = score;
            Instance.MaxScoreInfo.text = maxScore.ToString();
            PlayerPrefsX.SetLong("MaxScore", maxScore);
        }
        // Level progress is skipped in tutorial mode.
        if (!XinShou.XS)
            PassLevel();
    }
    public static void ScoreReset()
    {
        score = 0;
        Instance.ScoreInfo.text = score.ToString();
    }
    public static void ScoreDuang()
    {
        Instance.ScoreInfo.gameObject.AddComponent<Anim>().Duang(1.2f, 0.2f);
    }
    void JiXu()
    {
        // daduan ends the countdown in GameOverSequence, and jixu chooses the paid continue.
        daduan = true;
        jixu = true;
    }
    void FangQi()
    {
        // Ends the countdown without jixu, so the sequence goes on to the final stats.
        daduan = true;
    }
    /// <summary>
    /// Plays the game-over banner, then offers a continue costing level*20 coins for about eleven
    /// seconds. A continue with enough coins clears cells through PassLevel3 and resets over.
    /// Without enough coins it opens the limited pack, waits for that dialog to close, then tries
    /// to charge once more. The stats panel appears only when no continue happens.
    /// </summary>
    static IEnumerator GameOverSequence()
    {
        GameObject wait = new GameObject();
        TIMER.Do(PlayAudio(Global.AudioType.gameover));
        yield return new WaitForSeconds(0.5f);
        //显示游戏结束
        Instance.OverInfo.transform.position = new Vector3(0, -900, -5);
        yield return TIMER.Wait(Instance.OverInfo.AddComponent<Anim>().MoveTo(new Vector3(0, 0, -5), 0.3f), wait);
        yield return new WaitForSeconds(1.5f);
        yield return TIMER.Wait(Instance.OverInfo.AddComponent<Anim>().MoveTo(new Vector3(0, 900, -5), 0.3f), wait);
        yield return new WaitForSeconds(0.5f);
        //显示继续或放弃
        Instance.CostInfo.text = "x" + level * 20;
        Instance.OverInfo2.transform.position = new Vector3(0, -1000, -5);
        yield return TIMER.Wait(Instance.OverInfo2.AddComponent<Anim>().MoveTo(new Vector3(0, 0, -5), 0.2f), wait);
        // i runs from 109 down to 0, so i/10 counts 10 down to 0 at one tick per 0.1s. daduan, set
        // by JiXu or FangQi, cuts the countdown short.
        for (int i = 110; i-- > 0; )
        {
            if (daduan)
                break;
            Instance.Countdown.text = (i / 10).ToString();
            yield return new WaitForSeconds(0.1f);
        }
        yield return TIMER.Wait(Instance.OverInfo2.AddComponent<Anim>().MoveTo(new Vector3(0, 1000, -5), 0.2f), wait);
        // If the countdown runs out with no choice made, jixu stays false and the stats panel
        // follows.
        if (jixu)
            if (MoneySub(level * 20))
            {
                pass = true;
                Instance.ProtectBoard.SetActive(true);
                yield return TIMER.Wait(PassLevel3(), wait);
                yield return new WaitForSeconds(0.5f);
                Instance.ProtectBoard.SetActive(false);
                pass = false;
                over = false;
            }
            else
            {
                // XianShiLiBaoClose clears denglibao on both cancel and purchase, so the loop
                // below polls every Global.FixedTime until then.
                denglibao = true;
                Instance.XianShiLiBaoOpen();
                DuangTag("游戏币不足,无法继续", Vector3.up * 200 + Vector3.back * 6, 1.5f);
                jixu = false;
                while (denglibao)
                    yield return new WaitForSeconds(Global.FixedTime);
                Instance.ProtectBoard.SetActive(true);
                // This is the second charge attempt after the dialog. If it also fails, jixu stays
                // false, the stats panel is shown and over stays true.
                if (MoneySub(level * 20))
                {
                    pass = true;
                    yield return TIMER.Wait(PassLevel3(), wait);
                    yield return new WaitForSeconds(0.5f);
                    Instance.ProtectBoard.SetActive(false);
                    pass = false;
                    over = false;
                    // Setting jixu again makes the code below skip the stats panel.
                    jixu = true;
                }
            }
        if (!jixu)
        {
            //显示战斗数据
            Instance.OverScoreInfo.text = "0";
            Instance.OverMaxScoreInfo.text = maxScore.ToString();
            Instance.OverInfo3.transform.position = new Vector3(0, -1000, -5);
            yield return TIMER.Wait(Instance.OverInfo3.AddComponent<Anim>().MoveTo(new Vector3(0, 0, -5), 0.3f), wait);
            yield return new WaitForSeconds(0.1f);
            TIMER.Do(PlayAudio(Global.AudioType.highscore));
            // Rolls the shown score from 0 up to the final score over 1.2s, which matches the wait
            // that follows.
            Instance.OverScoreInfo.gameObject.AddComponent<Anim>().RollNumber(Instance.OverScoreInfo, 0, score, 1.2f);

            yield return new WaitForSeconds(1.2f);
        }
        // Both flags are cleared so that the next game over starts a fresh countdown.
        daduan = false;
        jixu = false;
        Destroy(wait);
    }
    public static void GameOver()
    {
        // over stops the sequence from starting twice when several game-over checks fire. It stays
        // true until the continue path or GameReset clears it. ProtectBoard is placed at z -4 to
        // block input meanwhile.
        if (!over)
        {
            Instance.ProtectBoard.transform.position = Vector3.forward * -4;
            Instance.ProtectBoard.SetActive(true);
            TIMER.Do(GameOverSequence(), 1.0f);
        }
        over = true;
    }
    public static void TagCountScore()
    {
        // Shows the score gained since StartCountScore recorded startScore; for example,
        // startScore 1200 with score 1340 shows 140.
        Instance.tag.SetText((score - startScore).ToString());
    }
    public static void DelayCount(float t)
    {
        // Runs TagCountScore after t seconds, so the tag reflects the score as it stands at that
        // moment.
        TIMER.DoAfter(t, TagCountScore);
    }
    /// <summary>
    /// The tag starts with s as its text, and startScore takes the current score so that a later
    /// TagCountScore shows the difference. Each call replaces Instance.tag.
    /// </summary>
    public static void StartCountScore(Vector3 position, int s)
    {
        Instance.tag = TagText.Create(position);
        Instance.tag.SetText(s.ToString());
        startScore = score;
    }
    /// <summary>
    /// Each sound gets its own new GameObject, destroyed once the clip stops; isPlaying is checked
    /// once per frame. When jinyin is set, nothing is created.
    /// </summary>
    public static IEnumerator PlayAudio(Global.AudioType type)
    {
        if (!jinyin)
        {
            AudioSource sound = new GameObject().AddComponent<AudioSource>();
            switch (type)
            {
                case Global.AudioType.click:
                    sound.audio.clip = Instance.click;
                    break;
                case Global.AudioType.pickup:
                    sound.audio.clip = Instance.pickup;
                    break;
                case Global.AudioType.place:
                    sound.audio.clip = Instance.place;
                    break;
                case Global.AudioType.placewrong:
                    sound.audio.clip = Instance.placewrong;
                    break;
                case Global.AudioType.row1:
                    sound.audio.clip = Instance.row1;
                    break;
                case Global.AudioType.row2:
                    sound.audio.clip = Instance.row2;
                    break;
                case Global.AudioType.row3:
                    sound.audio.clip = Instance.row3;
                    break;
                case Global.AudioType.row4:
                    sound.audio.clip = Instance.row4;
                    break;
                case Global.AudioType.row5:
                    sound.audio.clip = Instance.row5;
                    break;
                case Global.AudioType.row6:
                    sound.audio.clip = Instance.row6;
                    break;
                case Global.AudioType.row7:
                    sound.audio.clip = Instance.row7;
                    break;
                case Global.AudioType.row8:
                    sound.audio.clip = Instance.row8;
                    break;
                case Global.AudioType.row9:
                    sound.audio.clip = Instance.row9;
                    break;
                case Global.AudioType.row10:
                    sound.audio.clip = Instance.row10;
                    break;
                case Global.AudioType.gameover:
                    sound.audio.clip = Instance.gameover;
                    break;
                case Global.AudioType.highscore:
                    sound.audio.clip = Instance.highscore;
                    break;
                case Global.AudioType.bomb:
                    sound.audio.clip = Instance.bomb;
                    break;
                case Global.AudioType.good:
                    sound.audio.clip = Instance.good;
                    break;
                case Global.AudioType.great:
                    sound.audio.clip = Instance.great;
                    break;
                case Global.AudioType.unbelievable:
                    sound.audio.clip = Instance.unbelievable;
                    break;
                case Global.AudioType.afterrank:
                    sound.audio.clip = Instance.afterrank;
                    break;
            }
            sound.Play();
            while (sound.isPlaying)
                yield return 1;
            Destroy(sound.gameObject);
        }
    }
    public void Quit()
    {
        // Reports an exit event before quitting.
        Umeng.Analytics.Event("WantToExit");
        Application.Quit();
    }
    static IEnumerator delay()
    {
        yield return new WaitForSeconds(5f);
    }
    /// <summary>
    /// Raises PassBoard to (0, 100, -5), holds it 0.6s, sends it off the top of the screen, then
    /// clears extra cells through PassLevel3. ProtectBoard and pass stay set for the whole run.
    /// </summary>
    static IEnumerator PassLevel2()
    {
        pass = true;
        GameObject wait = new GameObject();
        Instance.ProtectBoard.SetActive(true);
        TIMER.Do(PlayAudio(Global.AudioType.afterrank));
        Instance.PassBoard.transform.position = new Vector3(0, -900, -5);
        yield return TIMER.Wait(Instance.PassBoard.AddComponent<Anim>().MoveTo(new Vector3(0, 100, -5), 0.3f), wait);
        yield return new WaitForSeconds(0.6f);
        yield return TIMER.Wait(Instance.PassBoard.AddComponent<Anim>().MoveTo(new Vector3(0, 900, -5), 0.2f), wait);
        yield return TIMER.Wait(PassLevel3(), wait);
        yield return new WaitForSeconds(0.3f);
        Instance.ProtectBoard.SetActive(false);
        Destroy(wait);
        pass = false;
    }
    static IEnumerator PassLevel3()
    {
        // Acts only when more than level*3 cells are full. It removes random full cells every
        // 0.05s until at most level*3 remain, each adding a 20-point tag. For example, level 2
        // with 10 full cells removes 4. The loop ends only when Grid.Full.Count drops.
        if (Grid.Full.Count > level * 3)
        {
            TIMER.Do(PlayAudio(Global.AudioType.row5));
            while (true)
            {
                TIMER.Do(PlayAudio(Global.AudioType.row5));
                int i = UnityEngine.Random.Range(0, Grid.Full.Count);
                Grid g = Grid.Full[i];
                g.Remove();
                StartCountScore(g.transform.position - Vector3.forward, 20);
                Grid.Bomb(g);
                if (Grid.Full.Count > level * 3)
                    yield return new WaitForSeconds(0.05f);
                else
                    break;
            }
        }
    }
    /// <summary>
    /// Levels up at most once per call, and ScoreAdd calls it once per gain.
    /// </summary>
    public static void PassLevel()
    {
        // The thresholds are triangular numbers times 500: level 1 ends at 500, level 2 at 1500
        // and level 3 at 3000.
        if (score >= thisDevScore)
        {
            Umeng.GA.FinishLevel("level_" + level);
            // This is computed before level++, so lastDevScore becomes the threshold just reached;
            // leaving level 1 sets lastDevScore 500 and thisDevScore 1500.
            lastDevScore = level * (level + 1) / 2 * 500;
            level++;
            thisDevScore = level * (level + 1) / 2 * 500;
            Instance.LevelInfo.text = level.ToString();
            Instance.TargetScoreInfo.text = (level * (level + 1) / 2 * 500).ToString();
            TIMER.Do(PassLevel2());
            Umeng.GA.StartLevel("level_" + level);
        }
        // Fills JinDun by progress within the current band. With score 1000 at level 2, the width
        // is (1000-500)/(1500-500) = 0.5.
        Instance.JinDun.ClipRect = new Rect(0, 0, (score - lastDevScore) / (thisDevScore - lastDevScore), 1);
    }
    public void Change()
    {
        // The shortage dialog opens even in tutorial mode, because this check comes before the
        // tutorial return.
        if (Global.MoBang < 1)
            TIMER.Do(DaoJuBuZu(Global.ItemTpye.mobang));
        if (XinShou.XS)
            return;
        if (ItemSub(Global.ItemTpye.mobang, 1))
        {
            // isChange marks these refreshes as coming from Change rather than from a reset.
            isChange = true;
            foreach (Plan a in Plan.Plans)
                a.Reflash();
            isChange = false;
            // After the refresh, having no usable plan ends the game, and having exactly one
            // starts the WeiXian blink.
            int n = Plan.EnableCount();
            if (n < 1)
                GameOver();
            else if (n < 2)
                TIMER.Do(WeiXian());
        }
    }
    public void Prompt()
    {
        // As in Change, the dialog opens when no YaoShi remain. Tutorial mode then returns, and
        // outside it ItemSub fails quietly on a count of zero.
        if (Global.YaoShi < 1)
            TIMER.Do(DaoJuBuZu(Global.ItemTpye.yaoshi));
        if (XinShou.XS)
            return;
        if (ItemSub(Global.ItemTpye.yaoshi, 1))
        {
            Plan.ShowPlace();
        }
    }
    public void MoveGame()
    {
        TJSDK.MoveGame();
    }
}
