using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Xunit;
using static Player;

/// <summary>Each job of the game, played through the example's scene and commands.</summary>
public class GameTests
{
    const string Start = "tap StartGame";

    /// <summary>Seed 8 on a board of size 3: the pieces stop fitting, with one placement left before the last move.</summary>
    static readonly string[] ToGameOver =
    {
        "tap SheZhiOpen", "tap SizeSub", "tap SizeSub", "tap Close", "wait 0.5", Start, "wait 1",
        "drag 0 1 3", "wait 1", "drag 0 2 2", "wait 1", "drag 0 0 6", "wait 1", "drag 0 1 7", "wait 1", "drag 0 2 0", "wait 1",
        "drag 2 1 1", "wait 1", "drag 0 4 6", "wait 1", "drag 0 0 4", "wait 1", "drag 0 0 4", "wait 1", "drag 2 3 1", "wait 1",
        "drag 1 2 2", "wait 1", "drag 1 0 4", "wait 4.5",
    };

    static string[] Then(string[] first, params string[] more) { return first.Concat(more).ToArray(); }

    [Fact]
    public void StartGameLaysTheEmptyBoardDealsThreePiecesAndFliesTheGiftPackIn()
    {
        string screen = After(Play(3, null, new[] { Start }), Start);
        Assert.Contains("score 0  best 0  level 1  target 500", screen);
        Assert.Equal(new[] { 5, 6, 7, 8, 9, 8, 7, 6, 5 }, Board(screen).Select(r => r.Count(c => c == '.')));
        Assert.Contains("piece 0 (", screen);
        Assert.Contains("piece 2 (", screen);
        Assert.Matches(@"\[Game\].*XianShiLiBaoOpen", screen);
        Assert.DoesNotContain("[StartUI]", screen);
    }

    [Fact]
    public void APieceFillsWhereItFitsAndGoesBackWhereItDoesNot()
    {
        string output = Play(3, null, new[] { Start, "wait 1", "drag 2 4 0", "drag 0 4 0" });
        string placed = After(output, "drag 2 4 0");
        Assert.StartsWith("RRR.", Board(placed)[4]);
        Assert.Contains("score 30 ", placed);
        Assert.Contains("sounds: pickup place ", placed);
        Assert.Contains("piece 2 (Violet", placed);
        string refused = After(output, "drag 0 4 0");
        Assert.Contains("score 30 ", refused);
        Assert.Contains("sounds: pickup placewrong ", refused);
        Assert.Equal(3, Filled(refused));
    }

    [Fact]
    public void FullLinesClearLineByLineAndAOneColourLineScoresThreeTimes()
    {
        // Row 0 and the diagonal through [0,4] are completed by one cell; the diagonal is all red.
        string output = Play(5, null, new[] { Start, "wait 1", "drag 1 0 6", "drag 2 3 1", "drag 0 0 12", "drag 1 4 0", "drag 1 0 4", "wait 1" });
        Assert.Contains("score 80 ", After(output, "drag 1 4 0"));
        Assert.Contains("sounds: pickup place row1 good ", After(output, "drag 1 0 4"));
        string cleared = After(output, "wait 1");
        Assert.Contains("sounds: row2 unbelievable ", cleared);
        Assert.Contains("score 490 ", cleared);
        Assert.Equal(0, Filled(cleared));
    }

    [Fact]
    public void LevelTwoAt500ThinsTheBoardToSixCells()
    {
        string output = Play(2, null, new[] { Start, "wait 1", "drag 1 8 4", "drag 0 7 9", "drag 0 6 2", "drag 0 6 6", "drag 2 3 1",
            "drag 2 0 6", "drag 1 6 12", "drag 1 0 8", "drag 1 4 0", "drag 0 0 4", "wait 0.4", "wait 2" });
        Assert.Contains("level 1  target 500", After(output, "drag 1 4 0"));
        Assert.Contains("level 2  target 1500", After(output, "drag 0 0 4"));
        Assert.Contains("[PassBoard] Level up!", After(output, "wait 0.4"));
        string thinned = After(output, "wait 2");
        Assert.Contains("score 680 ", thinned);
        Assert.Contains("bar 18%", thinned);
        Assert.Equal(6, Filled(thinned));
    }

    [Fact]
    public void GameOverOffersToContinueAndJiXuSpendsLevelTimes20Coins()
    {
        string output = Play(8, Prefs("Money 100"), Then(ToGameOver, "tap JiXu", "wait 2"));
        Assert.Contains("WARNING FLASH", After(output, "drag 1 2 2"));
        string offer = After(output, "wait 4.5");
        Assert.Contains("sounds: gameover", offer);
        Assert.Contains("[OverInfo2] Continue? | x40 | 10  buttons: JiXu FangQi", offer);
        string after = After(output, "wait 2");
        Assert.Contains("coins 60 ", after);
        Assert.True(Filled(after) <= 6);
        Assert.DoesNotContain("[OverInfo3]", after);
    }

    [Fact]
    public void WithTooFewCoinsJiXuOpensTheLimitedPackThenTheFinalScore()
    {
        string output = Play(8, null, Then(ToGameOver, "tap JiXu", "wait 0.5", "tap XianShiLiBaoClose", "wait 3", "tap Reset"));
        string pack = After(output, "wait 0.5");
        Assert.Contains("[XianShiLiBaoUI]", pack);
        Assert.Contains("message: 游戏币不足,无法继续", pack);
        Assert.Contains("[OverInfo3] Final score | 1040 | 1040", After(output, "wait 3"));
        Assert.Contains("score 0  best 1040  level 1", After(output, "tap Reset"));
    }

    [Fact]
    public void FangQiOrTheEndOfTheCountShowsTheFinalScoreAndTheBestOutlivesARestart()
    {
        string prefs = Prefs();
        string output = Play(8, prefs, Then(ToGameOver, "tap FangQi", "wait 3"));
        Assert.Contains("[OverInfo3] Final score | 1040 | 1040  buttons: Reset", After(output, "wait 3"));
        string counted = Play(8, null, Then(ToGameOver, "wait 5", "wait 8"));
        Assert.Contains("[OverInfo2] Continue? | x40 | 5  buttons: JiXu FangQi", After(counted, "wait 5"));
        Assert.Contains("[OverInfo3] Final score | 1040 | 1040", After(counted, "wait 8"));
        Assert.Contains("score 0  best 1040  level 1", After(Play(1, prefs, new[] { Start }), Start));
    }

    [Fact]
    public void ToolsSpendOneEachAndWithNoneLeftTheShopOpens()
    {
        string output = Play(3, Prefs("ZhaDan 1", "ChuiZi 1", "YaoShi 1", "MoBang 1"), new[] { Start, "wait 1", "drag 2 4 0", "drag 1 5 1",
            "tap Prompt", "drag hammer 4 2", "wait 1", "drag bomb 4 0", "wait 1", "tap Change", "drag hammer 3 3" });
        string prompted = After(output, "tap Prompt");
        Assert.Equal(new[] { "*....", "**....", "......." }, Board(prompted).Take(3));
        Assert.Contains("items: bomb 1  hammer 1  key 0  wand 1", prompted);
        string hammered = After(output, "drag hammer 4 2");
        Assert.StartsWith("R*R", Board(hammered)[4]);
        Assert.Contains("items: bomb 1  hammer 0  key 0  wand 1", hammered);
        string bombed = After(output, "drag bomb 4 0");
        Assert.Equal(3, Filled(bombed));
        Assert.Contains("sounds: bomb", bombed);
        string changed = After(output, "tap Change");
        Assert.NotEqual(bombed.Split("piece 0")[1].Split("tools")[0], changed.Split("piece 0")[1].Split("tools")[0]);
        Assert.Contains("items: bomb 0  hammer 0  key 0  wand 0", changed);
        Assert.Contains("[ItemUI] Out of items | 20 | 100 | 200", After(output, "drag hammer 3 3"));
    }

    [Fact]
    public void TheShopSells1_5And10ItemsForCoinsAndSendsAShortPlayerToPay()
    {
        string prefs = Prefs("Money 100");
        string output = Play(3, prefs, new[] { Start, "wait 1", "tap Prompt", "wait 0.3", "tap Buy1", "tap Buy2", "tap Buy3" });
        Assert.Contains("coins 90 ", After(output, "tap Buy1"));
        string five = After(output, "tap Buy2");
        Assert.Contains("coins 40 ", five);
        Assert.Contains("key 6", five);
        Assert.Contains("message: 购买成功,钥匙+5", five);
        string shortOf = After(output, "tap Buy3");
        Assert.Contains("coins 40 ", shortOf);
        Assert.Contains("message: 游戏币不足", shortOf);
        Assert.Contains("[PayUI]", shortOf);
        Assert.DoesNotContain("[ItemUI]", shortOf);
        Assert.Contains("coins 40  bar 0%\nitems: bomb 0  hammer 0  key 6", After(Play(3, prefs, new[] { Start }), Start));
    }

    [Fact]
    public void PaymentsGoToTheBillingStandInWhichAnswersUnpaid()
    {
        string output = Play(3, null, new[] { "tap XinShouLiBaoOpen", "wait 0.3", "tap XinShouLiBaoBuy", "tap XinShouLiBaoClose", "wait 0.3",
            "tap HaoHuaLiBaoOpen", "wait 0.3", "tap HaoHuaLiBaoBuy", "tap HaoHuaLiBaoClose", "wait 0.3", Start, "wait 1",
            "tap XianShiLiBaoOpen", "wait 0.3", "tap XianShiLiBaoBuy", "tap XianShiLiBaoClose", "wait 0.3", "tap PayDialogOpen", "wait 0.3", "tap 005" });
        foreach (string buy in new[] { "tap XinShouLiBaoBuy:TOOL9", "tap HaoHuaLiBaoBuy:TOOL8", "tap XianShiLiBaoBuy:TOOL7", "tap 005:TOOL5" })
        {
            string screen = After(output, buy.Split(':')[0]);
            Assert.Contains("log: Egame: pay " + buy.Split(':')[1] + ": not paid", screen);
            Assert.Contains("log: Umeng: event ClickToPay", screen);
            Assert.DoesNotContain("购买成功", screen);
        }
        Assert.Contains("coins 0 ", After(output, "tap 005"));
        Assert.Contains("items: bomb 0  hammer 0  key 0  wand 0", After(output, "tap 005"));
    }

    [Fact]
    public void PauseSettingsHelpAboutAndTheRestartQuestion()
    {
        string output = Play(3, null, new[] { Start, "wait 1", "tap PauseDialogOpen", "wait 0.3", "tap JiXu", "wait 0.3", "drag 2 4 0",
            "tap ResetDialog", "tap ResetCancel", "tap ResetDialog", "tap ResetSure", "drag 0 4 0", "tap PauseDialogOpen", "wait 0.3", "tap ChongKai",
            "tap PauseDialogOpen", "wait 0.3", "tap HuiJia", "tap SheZhiOpen", "wait 0.3", "tap Close", "wait 0.3", "tap HelpDialogOpen", "wait 0.3",
            "tap HelpDialogClose", "wait 0.3", "tap GuanYuOpen", "tap Tutorial", "click" });
        Assert.Contains("[PauseUI] Settings  buttons: HuiJia ChongKai JiXu", After(output, "tap PauseDialogOpen"));
        Assert.DoesNotContain("[PauseUI]", After(output, "tap JiXu"));
        Assert.Contains("score 30 ", After(output, "tap ResetCancel"));
        Assert.Contains("[ResetInfo] Restart the game?  buttons: ResetSure ResetCancel", After(output, "tap ResetDialog"));
        Assert.Contains("score 0 ", After(output, "tap ResetSure"));
        string restarted = After(output, "tap ChongKai");
        Assert.Contains("score 0 ", restarted);
        Assert.Contains("log: Umeng: fail level level_1", restarted);
        Assert.Contains("[StartUI]", After(output, "tap HuiJia"));
        Assert.Contains("[PauseUI] Settings  buttons: Close SoundOFF", After(output, "tap SheZhiOpen"));
        Assert.Contains("[HelpUI]", After(output, "tap HelpDialogOpen"));
        Assert.DoesNotContain("[HelpUI]", After(output, "tap HelpDialogClose"));
        Assert.Contains("[GuanYuUI] About this game", After(output, "tap GuanYuOpen"));
        Assert.Contains("Tutorial is behind ProtectBoard, nothing happens", After(output, "tap Tutorial"));
        Assert.DoesNotContain("[GuanYuUI]", After(output, "click"));
    }

    [Fact]
    public void SoundAndMusicToggleAndTheBoardSizeChangesAtTheNextReset()
    {
        string output = Play(3, null, new[] { Start, "wait 1", "tap PauseDialogOpen", "wait 0.3", "tap SoundOFF", "tap MusicOFF", "tap SizeSub",
            "tap JiXu", "wait 0.3", "drag 2 4 0", "tap ResetDialog", "tap ResetSure", "tap PauseDialogOpen", "wait 0.3", "tap SoundON", "tap MusicON", "tap JiXu", "wait 0.3", "drag 0 3 0" });
        Assert.Contains("buttons: HuiJia ChongKai JiXu SoundON MusicON", After(output, "tap MusicOFF"));
        string muted = After(output, "drag 2 4 0");
        Assert.Equal(9, Board(muted).Length);
        Assert.Contains("score 30 ", muted);
        Assert.Contains("sounds:   (music volume 0)", muted);
        Assert.Equal(7, Board(After(output, "tap ResetSure")).Length);
        string loud = After(output, "drag 0 3 0");
        Assert.Contains("sounds: pickup ", loud);
        Assert.Contains("(music volume 0.5)", loud);
    }

    [Fact]
    public void TheBackKeyOnTheStartScreenExitsThroughTheBillingSdkQuitEndsMoreGamesOpens()
    {
        string output = Play(3, null, new[] { "key escape", Start });
        Assert.Contains("log: Egame: exit\nlog: Umeng: kill process\nthe game quits", output);
        Assert.DoesNotContain("> " + Start, output);
        output = Play(3, null, new[] { Start, "wait 1", "key escape", "tap PauseDialogOpen", "wait 0.3", "tap HuiJia", "tap MoveGame", "tap Quit", "wait 2" });
        Assert.DoesNotContain("Egame: exit", output);
        Assert.Contains("log: Egame: the more-games page opens", After(output, "tap MoveGame"));
        Assert.EndsWith("log: Umeng: event WantToExit\nlog: Umeng: kill process\nthe game quits\n", output);
        Assert.DoesNotContain("> wait 2", output);
    }

    [Fact]
    public void LabelsAreEnglishUnlessTheLanguageIsChinese()
    {
        Assert.Contains("[StartUI] Hexagon Puzzle", Play(1, null, new string[0]));
        Assert.Contains("[StartUI] 六角消除", Play(1, null, new string[0], "zh_CN.UTF-8"));
    }

    [Fact]
    public void TheTutorialTeachesAPlacementTheHammerAndTheBombThenStartsAGame()
    {
        string output = Play(3, null, new[] { "tap Tutorial", "wait 1", "drag 1 6 8", "wait 3", "drag hammer 3 1", "wait 0.5", "tap Close", "wait 1.5",
            "drag bomb 0 4", "wait 0.5", "tap Close", "wait 2.5" });
        string laid = After(output, "wait 1");
        Assert.Equal(new[] { "g-r-g", "r-gg-r", "--brb--", "bb----bb", "---------", "--------", "---.---", "GG..RR", "---.-" }, Board(laid));
        Assert.Contains("piece 0 (", laid);
        Assert.Contains("[XinShouUI] Slide to the grid..", laid);
        Assert.Contains("tools: \n", laid);
        Assert.DoesNotContain("Prompt", laid);
        Assert.Contains("sounds: pickup place row1 good", After(output, "drag 1 6 8"));
        Assert.Equal("......", Board(After(output, "wait 3"))[7]);
        Assert.Equal("*B....BB", Board(After(output, "drag hammer 3 1"))[3]);
        Assert.Equal("*.R.*", Board(After(output, "drag bomb 0 4"))[0]);
        Assert.Contains("[XinShouUI] Nice,Start New Game~", After(output, "wait 0.5"));
        string fresh = After(output, "wait 2.5");
        Assert.Equal(61, Board(fresh).Sum(r => r.Count(c => c == '.')));
        Assert.Contains("level 1  target 500  coins 0", fresh);
        Assert.Contains("items: bomb 0  hammer 0  key 0  wand 0\n", fresh);
        Assert.Contains("buttons: PayDialogOpen PauseDialogOpen ResetDialog Prompt Change", fresh);
        Assert.DoesNotContain("[XinShouUI]", fresh);
    }

    [Fact]
    public void WithThisBundlesPayStyleOnATouchAnywhereOnTheOpenPayDialogReachesAPayButton()
    {
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        string url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
        probe.Stop();
        using (HttpListener server = new HttpListener())
        {
            server.Prefixes.Add(url);
            server.Start();
            Task.Run(() =>
            {
                while (server.IsListening)
                {
                    HttpListenerContext call = server.GetContext();
                    string style = call.Request.Url.AbsolutePath.Trim('/');
                    byte[] body = Encoding.UTF8.GetBytes("{\"games\":[{\"bundleID\":\"com.other\",\"payStyle\":\"1\",\"showStyle\":\"1\"}," +
                        "{\"bundleID\":\"com.belvinia.hexfrvr\",\"payStyle\":\"" + style + "\",\"showStyle\":\"0\"}]}");
                    call.Response.OutputStream.Write(body, 0, body.Length);
                    call.Response.Close();
                }
            });
            string[] touch = { Start, "wait 1", "tap PayDialogOpen", "wait 0.3", "click 300 -500" };
            string paying = After(Play(3, null, touch, gamesUrl: url + "1"), "click 300 -500");
            Assert.Contains("the touch reaches 001", paying);
            Assert.Contains("log: Egame: pay TOOL1: not paid", paying);
            Assert.DoesNotContain("the touch reaches", Play(3, null, touch, gamesUrl: url + "0"));
        }
    }
}
