/*
 * Runs end-to-end game sessions through Check, which takes a random seed, an optional preferences
 * store and a script of taps, drags, keys, clicks and waits. Text after "=>" in a step is what
 * that step must produce, and a leading "!" marks text that must not appear. Check returns the
 * session output, which echoes each step after "> ". ToGameOver appends extra steps to a fixed
 * seed-8 script that ends on the continue prompt, so several runs can branch from the same game
 * over.
 */
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using Xunit;
using static Player;

public class GameTests
{
    /// <summary>
    /// First step of most scripts; with "=&gt;" appended it also checks the opening state.
    /// </summary>
    const string Start = "tap StartGame";

    // Seed 8, board size 3: one placement left before the last move, then none.
    static string[] ToGameOver(params string[] more) => new[]
    {
        "tap SheZhiOpen", "tap SizeSub", "tap SizeSub", "tap Close", "wait 0.5", Start, "wait 1", "drag 0 1 3", "wait 1", "drag 0 2 2", "wait 1",
        "drag 0 0 6", "wait 1", "drag 0 1 7", "wait 1", "drag 0 2 0", "wait 1", "drag 2 1 1", "wait 1", "drag 0 4 6", "wait 1", "drag 0 0 4", "wait 1",
        "drag 0 0 4", "wait 1", "drag 2 3 1", "wait 1", "drag 1 2 2 => WARNING FLASH", "wait 1", "drag 1 0 4",
        "wait 4.5 => sounds: gameover && [OverInfo2] Continue? | x40 | 10  buttons: JiXu FangQi",
    }.Concat(more).ToArray();

    /// <summary>
    /// The default board has nine rows, so row 0 is the five-cell top edge and row 4 the nine-cell
    /// middle row.
    /// </summary>
    [Fact]
    public void StartGameLaysTheEmptyBoardDealsThreePiecesAndFliesTheGiftPackIn() => Check(3, null,
        Start + " => score 0  best 0  level 1  target 500 && 0      . . . . .  && 4  . . . . . . . . . && piece 2 ( && XianShiLiBaoOpen && ![StartUI]");

    /// <summary>
    /// Piece 2 at row 4, column 0 fills three red cells worth 30; piece 0 no longer fits there, so
    /// the score and the row stay the same.
    /// </summary>
    [Fact]
    public void APieceFillsWhereItFitsAndGoesBackWhereItDoesNot() => Check(3, null, Start, "wait 1",
        "drag 2 4 0 => 4  R R R . . && score 30  && sounds: pickup place  && piece 2 (Violet",
        "drag 0 4 0 => score 30  && sounds: pickup placewrong  && 4  R R R . . . . . .");

    /// <summary>
    /// The two clears are announced a second apart, so the second sound, the 490 score and the
    /// emptied rows are only checked after the wait.
    /// </summary>
    [Fact]
    public void FullLinesClearLineByLineAndAOneColourLineScoresThreeTimes() => Check(5, null, Start, "wait 1", "drag 1 0 6", "drag 2 3 1", "drag 0 0 12",
        "drag 1 4 0 => score 80 ", "drag 1 0 4 => sounds: pickup place row1 good ",
        "wait 1 => sounds: row2 unbelievable  && score 490  && 0      . . . . .  && 4  . . . . . . . . .");

    /// <summary>
    /// Passing 500 raises the target to 1500. The bar's 18% matches progress from the old target:
    /// (680 − 500) / (1500 − 500). The rows left (P; R, B; R, R, R) make up the six remaining
    /// cells.
    /// </summary>
    [Fact]
    public void LevelTwoAt500ThinsTheBoardToSixCells() => Check(2, null, Start, "wait 1", "drag 1 8 4", "drag 0 7 9", "drag 0 6 2", "drag 0 6 6",
        "drag 2 3 1", "drag 2 0 6", "drag 1 6 12", "drag 1 0 8", "drag 1 4 0 => level 1  target 500", "drag 0 0 4 => level 2  target 1500",
        "wait 0.4 => [PassBoard] Level up!", "wait 2 => score 680  && bar 18% && 2    . . P . . . .  && 4  . . . . . . . . . && 7     . . . R . B  && 8      R R R . .");

    [Fact]
    public void GameOverOffersToContinueForLevelTimes20CoinsElseShowsTheFinalScoreAndTheBestOutlivesARestart()
    {
        // This one store is shared by the give-up run and the last run, so the best score of 1040
        // saved by the first is read back by the second.
        string prefs = Prefs();
        // The game ends on level 2, so continuing costs 2 × 20 = 40 coins and 100 leaves 60; the
        // board then reopens.
        Check(8, Prefs("Money 100"), ToGameOver("tap JiXu", "wait 2 => coins 60  && ![OverInfo3] && 0    . . B  && 2  . Y . Y ."));
        // With no coins, continuing opens the gift pack instead. Once it is closed, the countdown
        // runs out to the final score, and a reset keeps 1040 as best.
        Check(8, null, ToGameOver("tap JiXu", "wait 0.5 => [XianShiLiBaoUI] && message: 游戏币不足,无法继续", "tap XianShiLiBaoClose",
            "wait 3 => [OverInfo3] Final score | 1040 | 1040", "tap Reset => score 0  best 1040  level 1"));
        // Giving up skips the countdown and goes straight to the final score, whose only button is
        // Reset.
        Check(8, prefs, ToGameOver("tap FangQi", "wait 3 => [OverInfo3] Final score | 1040 | 1040  buttons: Reset"));
        // With no input, the countdown shows 10 at first and 5 five seconds later, then falls
        // through to the final score.
        Check(8, null, ToGameOver("wait 5 => | x40 | 5  buttons: JiXu FangQi", "wait 8 => [OverInfo3] Final score | 1040 | 1040"));
        Check(1, prefs, Start + " => score 0  best 1040  level 1");
    }

    /// <summary>
    /// Each tool starts at one. Prompt spends the key and marks a fitting spot with "*", the hammer
    /// clears one cell, the bomb clears the area it is dropped on, and Change spends the wand to
    /// deal new pieces. Using a tool that has run out opens the shop at 20, 100 and 200.
    /// </summary>
    [Fact]
    public void ToolsSpendOneEachAndWithNoneLeftTheShopOpens() => Check(3, Prefs("ZhaDan 1", "ChuiZi 1", "YaoShi 1", "MoBang 1"), Start, "wait 1",
        "drag 2 4 0", "drag 1 5 1", "tap Prompt => 0      * . . . .  && 1     * * . . . .  && items: bomb 1  hammer 1  key 0  wand 1",
        "drag hammer 4 2 => 4  R * R && items: bomb 1  hammer 0", "wait 1", "drag bomb 4 0 => sounds: bomb && items: bomb 0",
        "wait 1 => 4  . . . . . . . . . && 5   Y Y .", "tap Change => wand 0 && piece 1 (Green && piece 2 (Red",
        "drag hammer 3 3 => [ItemUI] Out of items | 20 | 100 | 200");

    /// <summary>
    /// Buy1 costs 10 (100 to 90) and Buy2 costs 50 for five keys (90 to 40). Buy3 is refused at 40
    /// coins and swaps the shop for the pay screen.
    /// </summary>
    [Fact]
    public void TheShopSells1_5And10ItemsForCoinsAndSendsAShortPlayerToPay()
    {
        string prefs = Prefs("Money 100");
        Check(3, prefs, Start, "wait 1", "tap Prompt", "tap Buy1 => coins 90 ", "tap Buy2 => coins 40  && key 6 && message: 购买成功,钥匙+5",
            "tap Buy3 => coins 40  && message: 游戏币不足 && [PayUI] && ![ItemUI]");
        // A new run on the same store starts with the 40 coins and 6 keys left by the first.
        Check(3, prefs, Start + " => coins 40  && key 6");
    }

    /// <summary>
    /// Each pay button asks for payment under its own item code; every request comes back unpaid
    /// and grants no coins or items.
    /// </summary>
    [Fact]
    public void PaymentsGoToTheBillingStandInWhichAnswersUnpaid() => Check(3, null, "tap XinShouLiBaoOpen",
        "tap XinShouLiBaoBuy => Egame: pay TOOL9: not paid && event ClickToPay", "tap XinShouLiBaoClose", "tap HaoHuaLiBaoOpen",
        "tap HaoHuaLiBaoBuy => TOOL8: not paid", "tap HaoHuaLiBaoClose", Start, "wait 1", "tap XianShiLiBaoOpen",
        "tap XianShiLiBaoBuy => TOOL7: not paid", "tap XianShiLiBaoClose", "tap PayDialogOpen",
        "tap 005 => TOOL5: not paid && event ClickToPay && coins 0  && bomb 0  hammer 0  key 0  wand 0");

    /// <summary>
    /// ChongKai reports the level as failed before starting it again. Opened from the start screen,
    /// the settings panel offers Close and SizeSub in place of the in-game buttons. The About panel
    /// closes on any click.
    /// </summary>
    [Fact]
    public void PauseSettingsHelpAboutAndTheRestartQuestion() => Check(3, null, Start, "wait 1",
        "tap PauseDialogOpen => [PauseUI] Settings  buttons: HuiJia ChongKai JiXu", "tap JiXu => ![PauseUI]", "drag 2 4 0",
        "tap ResetDialog => [ResetInfo] Restart the game?  buttons: ResetSure ResetCancel", "tap ResetCancel => score 30 ", "tap ResetDialog",
        "tap ResetSure => score 0 ", "drag 0 4 0", "tap PauseDialogOpen", "tap ChongKai => score 0  && fail level level_1\nlog: Umeng: start level level_1",
        "tap PauseDialogOpen", "tap HuiJia => [StartUI]", "tap SheZhiOpen => [PauseUI] Settings  buttons: Close SizeSub",
        "tap Close", "tap HelpDialogOpen => [HelpUI]", "tap HelpDialogClose => ![HelpUI]",
        "tap GuanYuOpen => [GuanYuUI] About this game", "tap Tutorial => Tutorial is behind ProtectBoard", "click => ![GuanYuUI]");

    /// <summary>
    /// Tapping the OFF buttons mutes sound and music and flips their labels to ON. SizeSub waits
    /// for the next reset: row 8 keeps five cells until ResetSure, after which row 6 is the
    /// four-cell bottom row.
    /// </summary>
    [Fact]
    public void SoundAndMusicToggleAndTheBoardSizeChangesAtTheNextReset() => Check(3, null, Start, "wait 1", "tap PauseDialogOpen",
        "tap SoundOFF", "tap MusicOFF => SoundON MusicON", "tap SizeSub", "tap JiXu",
        "drag 2 4 0 => score 30  && sounds:   (music volume 0) && 8      . . . . .", "tap ResetDialog", "tap ResetSure => 6     . . . .   ",
        "tap PauseDialogOpen", "tap SoundON", "tap MusicON", "tap JiXu", "drag 0 3 0 => sounds: pickup  && (music volume 0.5)");

    [Fact]
    public void TheBackKeyOnTheStartScreenExitsThroughTheBillingSdkQuitEndsMoreGamesOpens()
    {
        // Escape on the start screen quits before the next step runs, so that step is never
        // echoed.
        Assert.DoesNotContain("> " + Start, Check(3, null, "key escape => log: Egame: exit && the game quits", Start));
        // In a game, escape does nothing. Quit ends the process, so the trailing wait is never
        // echoed and the output ends with the quit line.
        string output = Check(3, null, Start, "wait 1", "key escape => !Egame: exit", "tap PauseDialogOpen", "tap HuiJia",
            "tap MoveGame => Egame: the more-games page opens", "tap Quit => event WantToExit && kill process", "wait 2");
        Assert.EndsWith("the game quits\n", output);
        Assert.DoesNotContain("> wait 2", output);
    }

    [Fact]
    public void LabelsAreEnglishUnlessTheLanguageIsChinese()
    {
        Check(1, null, "wait 0 => [StartUI] Hexagon Puzzle");
        // This form takes a locale and a URL string; a Chinese locale switches the labels.
        Check(1, null, "zh_CN.UTF-8", "", new[] { "wait 0 => [StartUI] 六角消除", "tap Tutorial", "wait 1 => [XinShouUI] 滑动方块至格子中.." });
    }

    /// <summary>
    /// The tutorial hides Prompt and teaches a placement, the hammer and the bomb in turn. It then
    /// opens a normal game with an empty board, no coins and no items.
    /// </summary>
    [Fact]
    public void TheTutorialTeachesAPlacementTheHammerAndTheBombThenStartsAGame() => Check(3, null, "tap Tutorial",
        "wait 1 => 0      g - r - g  && 4  - - - - - - - - - && 7     G G . . R R  && [XinShouUI] Slide to the grid.. && tools: \n && !Prompt",
        "drag 1 6 8 => sounds: pickup place row1 good", "wait 3 => 7     . . . . . .  && tools: hammer", "drag hammer 3 1 => 3   * B . .",
        "wait 0.5", "tap Close", "wait 1.5", "drag bomb 0 4 => 0      * . R . *", "wait 0.5 => Nice,Start New Game~", "tap Close",
        "wait 2.5 => 0      . . . . .  && 4  . . . . . . . . . && level 1  target 500  coins 0 && items: bomb 0  hammer 0  key 0  wand 0\n"
        + " && buttons: PayDialogOpen PauseDialogOpen ResetDialog Prompt Change && ![XinShouUI]");

    [Fact]
    public void WithThisBundlesPayStyleOnATouchAnywhereOnTheOpenPayDialogReachesAPayButton()
    {
        // Binding port 0 lets the system pick a free port, which is released so HttpListener can
        // claim it.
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
                // Every request gets a two-game list. This game's entry takes its payStyle from
                // the request path, so ending the URL in "1" or "0" picks the style.
                for (HttpListenerContext call; server.IsListening; call.Response.Close())
                {
                    call = server.GetContext();
                    byte[] body = System.Text.Encoding.UTF8.GetBytes("{\"games\":[{\"bundleID\":\"com.other\",\"payStyle\":\"1\",\"showStyle\":\"1\"}," +
                        "{\"bundleID\":\"com.belvinia.hexfrvr\",\"payStyle\":\"" + call.Request.Url.AbsolutePath.Trim('/') + "\",\"showStyle\":\"0\"}]}");
                    call.Response.OutputStream.Write(body, 0, body.Length);
                }
            });
            string[] open = { Start, "wait 1", "tap PayDialogOpen" };
            // With payStyle 1, a touch far outside the dialog, at 300, -500, still lands on pay
            // button 001.
            Check(3, null, "C.UTF-8", url + "1", open.Append("click 300 -500 => the touch reaches 001 && Egame: pay TOOL1: not paid").ToArray());
            // With payStyle 0, the same touch reaches no button.
            Check(3, null, "C.UTF-8", url + "0", open.Append("click 300 -500 => !the touch reaches").ToArray());
        }
    }
}
