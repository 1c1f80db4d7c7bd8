using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The game as the example starts it: server stand-in, scene, typed lines.
public class Game : IDisposable
{
    /// <summary>
    /// Every line the stubs print lands here, because the constructor points Runner.Print at this
    /// list, and Printed and Screen search it.
    /// </summary>
    public readonly List<string> output = new List<string>();
    public readonly GameServer.Server server = GameServer.Server.Start();
    /// <summary>
    /// A fresh folder for each game keeps the pref files of different tests apart.
    /// </summary>
    public readonly string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
    public Host host;

    public Game(bool consented = true)
    {
        // This is set before SetInt so that the pref file is written in this game's folder,
        // because PlayerPrefs works out its file path from the variable on every access.
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", folder);
        if (consented)
        {
            // Without this saved key the game opens on the privacy screen, as
            // FirstLaunchNeedsConsentOnce shows.
            PlayerPrefs.SetInt("istheone", 1);
        }
        Runner.Print = output.Add;
        host = new Host(server.Url);
    }

    public GameManager game => host.game;
    public HttpManager http => host.manager.GetComponent<HttpManager>();

    /// <summary>
    /// Each line goes to the host in order, and the same game is returned so that calls can chain.
    /// </summary>
    public Game Run(params string[] lines)
    {
        foreach (string line in lines)
        {
            host.Command(line);
        }
        return this;
    }

    public Game Login(string account, string password)
    {
        return Run("type GameManager.account_login " + account, "type GameManager.password_login " + password, "GameManager.Login");
    }

    // Starts a level and waits for the load bar.
    public Game Play(string mode, int lv)
    {
        return Run(mode, "GameManager.GameStart " + lv, "wait 0.5");
    }

    public bool Printed(string line)
    {
        // This is true if the line was printed at any time since output was last cleared, so
        // screens passed on the way still count.
        return output.Contains(line);
    }

    public string Screen()
    {
        // This is the latest screen line, or null when none has been printed.
        return output.FindLast(l => l.StartsWith("screen: "));
    }

    public void Dispose()
    {
        server.Dispose();
    }
}

public class JobTests
{
    [Fact]
    public void FirstLaunchNeedsConsentOnce()
    {
        using Game first = new Game(false);
        Assert.Equal("screen: canvas_enter, canvas_privacy_open", first.Screen());
        first.Run("GameManager.Iknow");
        Assert.True(first.Printed("toast: 同意协议才可继续使用"));
        // Agreeing and then acknowledging moves on to the user agreement, the second of the two
        // pages.
        first.Run("GameManager.Agree true", "GameManager.Iknow");
        Assert.Equal("screen: canvas_enter, canvas_useragreement_open", first.Screen());
        // Output is cleared so that the same toast from the privacy page cannot satisfy the next
        // check.
        first.output.Clear();
        first.Run("GameManager.Iknow");
        Assert.True(first.Printed("toast: 同意协议才可继续使用"));
        first.Run("GameManager.Agree true", "GameManager.Iknow");
        Assert.Equal("screen: canvas_enter", first.Screen());

        // A second Host over the same server and the same persistent folder must start without
        // asking again, so the consent has to outlast the first host.
        first.host = new Host(first.server.Url);
        Assert.Equal("screen: canvas_enter", first.Screen());
        first.Run("GameManager.ToPrivacyclause_open");
        Assert.Equal("screen: canvas_enter, canvas_privacy_open", first.Screen());
    }

    [Fact]
    public void AndroidCallbackSetsServerAndLoginType()
    {
        using Game g = new Game();
        Assert.Equal(g.server.Url, g.http.theURL);
        // The callback value is the login type and the server address, joined by a comma.
        g.host.manager.SendMessage("CallBackModifyLoginType", "1," + g.server.Url);
        Assert.Equal(1, g.http.logintype);
    }

    [Fact]
    public void WeChatLoginNeedsTheAgreeBox()
    {
        using Game g = new Game();
        g.Run("GameManager.AgreeLogin false", "GameManager.ToLogin");
        Assert.True(g.Printed("toast: 同意协议后才能登录"));
        g.Run("GameManager.AgreeLogin true", "GameManager.ToLogin", "wait 0.1");
        // Printed finds the loading screen shown on the way, while Screen checks the final one.
        Assert.True(g.Printed("screen: canvas_enter, canvas_loading"));
        Assert.Equal("screen: canvas_home", g.Screen());
        Assert.True(g.Printed("text nickname: 微信用户0004"));
        Assert.True(g.Printed("text redpaper_home: 0"));
        Assert.NotNull(g.game.head.texture);

        // The same device signs in as the same user.
        g.output.Clear();
        g.Run("GameManager.Quit", "GameManager.ToLogin");
        Assert.Equal("screen: canvas_home", g.Screen());
        Assert.False(g.Printed("text nickname: 微信用户0005"));
    }

    [Fact]
    public void RegisterLoginAndLogOut()
    {
        using Game g = new Game();
        g.Run("GameManager.LoginToRegister", "GameManager.Register");
        Assert.True(g.Printed("toast: 请填写完整的注册信息"));
        // The passwords differ on purpose, a1 against a2, to get the mismatch toast.
        g.Run("type GameManager.account_register alice", "type GameManager.password_register a1",
            "type GameManager.passwordagain_register a2", "type GameManager.email_register a@b.c", "GameManager.Register");
        Assert.True(g.Printed("toast: 两次输入的密码不一致"));
        g.Run("type GameManager.passwordagain_register a1", "GameManager.Register");
        Assert.True(g.Printed("toast: 该用户名已被注册"));
        g.Run("type GameManager.account_register carol", "GameManager.Register");
        Assert.Equal("screen: canvas_enter, canvas_login", g.Screen());
        Assert.Equal("carol", g.game.account_login.text);

        g.Run("type GameManager.password_login wrong", "GameManager.Login");
        Assert.True(g.Printed("toast: 密码错误"));
        g.Login("carol", "a1");
        Assert.True(g.Printed("text nickname: carol"));
        g.Run("GameManager.Quit");
        Assert.Equal("screen: canvas_login", g.Screen());
    }

    [Fact]
    public void MinorGetsTheNoticeAndClosingFollowsLoginType()
    {
        using Game g = new Game();
        // tom is expected to be a minor, who gets the anti-addiction notice on login.
        g.Login("tom", "tom123");
        Assert.Contains("canvas_fcm", g.Screen());
        Assert.True(g.Printed("text canvas_fcm.1.0: 防沉迷提示"));
        // With login type 1, closing the notice only hides it, and it can be opened again.
        g.host.manager.SendMessage("CallBackModifyLoginType", "1," + g.server.Url);
        g.Run("GameManager.FCM_Close");
        Assert.DoesNotContain("canvas_fcm", g.Screen());
        g.Run("GameManager.FCM_ToOpen");
        Assert.Contains("canvas_fcm", g.Screen());

        // With login type 0, closing quits, which shows as the quit line that Application.Quit
        // prints.
        g.host.manager.SendMessage("CallBackModifyLoginType", "0," + g.server.Url);
        g.Run("GameManager.FCM_Close");
        Assert.True(g.Printed("quit"));
    }

    [Fact]
    public void LevelSelectPagesAndLocks()
    {
        using Game g = new Game();
        g.Login("alice", "alice123");
        // The last page line must be 3/4 and 4/4 must have been shown, so the four steps down stop
        // at the last page and the one step up returns to 3/4.
        g.Run("GameManager.ToLevelFindDifferent", "GameManager.PageDown", "GameManager.PageDown",
            "GameManager.PageDown", "GameManager.PageDown", "GameManager.PageUp");
        Assert.Equal("text leveldifferentpage: 3/4", g.output.FindLast(l => l.StartsWith("text leveldifferentpage")));
        Assert.True(g.Printed("text leveldifferentpage: 4/4"));
        g.Run("GameManager.GameStart 8");
        Assert.True(g.Printed("toast: 关卡尚未解锁"));
        // With the best level set to 100, starting level 101 is refused with the top-level toast
        // rather than the locked one.
        g.game.finddifferentbestlv = 100;
        g.Run("GameManager.GameStart 101");
        Assert.True(g.Printed("toast: 已达到当前最高关卡"));
        g.Run("GameManager.BackHome", "GameManager.ToLevelFindThing");
        // Six steps from the first page would pass page 6, so a last line of 6/6 shows that paging
        // stops there.
        for (int i = 0; i < 6; i++)
        {
            g.Run("GameManager.PageDown");
        }
        Assert.Equal("text levelthingpage: 6/6", g.output.FindLast(l => l.StartsWith("text levelthingpage")));
    }

    [Fact]
    public void SpotTheDifferenceToThreeStars()
    {
        using Game g = new Game();
        g.Run("GameManager.ToLogin").Play("GameManager.ToLevelFindDifferent", 1).Run("GuideManager.GuideOver", "wait 1");
        Assert.Contains("canvas_game_finddifferent", g.Screen());
        // 02：00 is the full 120 seconds that the timed-out tests wait past with wait 125.
        Assert.True(g.Printed("text countdowntext: 02：00"));
        // After these three taps one difference is found, a second is not, and a 20-second penalty
        // is shown.
        g.Run("tap 36", "tap 37", "tap 0");
        Assert.True(g.Printed("text scoretext: 已找出1/5"));
        Assert.False(g.Printed("text scoretext: 已找出2/5"));
        Assert.True(g.Printed("text downtime: -20s"));
        // 120 less the 20-second penalty is 100, and the test expects one second fewer, 99.
        Assert.Equal(99, g.game.gametime);
        g.Run("tap 120", "tap 410", "tap 620", "tap 1000", "wait 1.5");
        Assert.Contains("canvas_gamesuccess", g.Screen());
        Assert.True(g.game.gameoverscore.transform.GetChild(5).gameObject.activeSelf);

        g.Run("GameManager.Next", "wait 0.5");
        Assert.Contains("canvas_game_finddifferent", g.Screen());
        g.Run("GameManager.Quit", "GameManager.ToLogin");
        // Level 1's stars sit at index 0 and are read back from the server after signing in again.
        Assert.Equal(3, g.http.starlv_different[0]);
    }

    [Fact]
    public void FindTheObjectMarksTheThings()
    {
        using Game g = new Game();
        g.Login("alice", "alice123").Play("GameManager.ToLevelFindThing", 2);
        Assert.Contains("canvas_game_findthing", g.Screen());
        Transform bar = g.game.thingparent.transform;
        // The count is checked first, so the children that GetChild returns below are ones the
        // game built, not ones the stub made on demand.
        Assert.Equal(5, bar.childCount);
        g.Run("tap 300");
        // The icon of the found thing turns grey while the others stay white.
        Assert.Equal(Color.grey, bar.GetChild(1).GetComponent<RawImage>().color);
        Assert.Equal(Color.white, bar.GetChild(0).GetComponent<RawImage>().color);
        g.Run("tap 20", "tap 440", "tap 760", "tap 1060", "wait 1.5");
        Assert.Contains("canvas_gamesuccess", g.Screen());
        Assert.Equal(0, bar.childCount);
        g.Login("alice", "alice123");
        // Level 2's stars sit at index 1, and the best level moves on to 3.
        Assert.Equal(3, g.http.starlv_thing[1]);
        Assert.Equal(3, g.game.findthingbestlv);
    }

    [Fact]
    public void TimeOutWinsWithTwoMissingAtMost()
    {
        using Game g = new Game();
        // wait 125 runs past the 120-second countdown, and level 2 is won by the five taps used in
        // LeaveAgainNextAndBack, so three found leave two missing, which is still a win.
        g.Login("alice", "alice123").Play("GameManager.ToLevelFindDifferent", 2).Run("tap 50", "tap 230", "tap 333", "wait 125");
        Assert.Contains("canvas_gamesuccess", g.Screen());
        Assert.DoesNotContain("canvas_gameover", g.Screen());
        Assert.False(g.game.gameoverscore.transform.GetChild(4).gameObject.activeSelf);

        // Two found leave three missing, which must end in game over.
        g.Run("GameManager.Again", "wait 0.5", "tap 50", "tap 230", "wait 125");
        Assert.Contains("canvas_gameover", g.Screen());
        Assert.DoesNotContain("canvas_gamesuccess", g.Screen());
    }

    [Fact]
    public void LevelOneGuideHoldsTheCountdown()
    {
        using Game g = new Game();
        // Level 1 shows its guide and holds the countdown, so no countdown line may be printed
        // yet.
        g.Run("GameManager.ToLogin").Play("GameManager.ToLevelFindThing", 1).Run("wait 3");
        Assert.Contains("canvas_guide_findthing", g.Screen());
        Assert.False(g.output.Exists(l => l.StartsWith("text countdowntext")));
        g.Run("GuideManager.GuideOver", "wait 1");
        Assert.DoesNotContain("canvas_guide_findthing", g.Screen());
        Assert.True(g.Printed("text countdowntext: 02：00"));

        // After a time-out, level 1 again waits for its guide.
        g.Run("wait 125", "GameManager.Again", "wait 3");
        Assert.Equal("screen: canvas_game_findthing, canvas_guide_findthing", g.Screen());
    }

    [Fact]
    public void PropsAreUsedThenAskedFor()
    {
        using Game g = new Game();
        g.Login("bob", "bob123").Play("GameManager.ToLevelFindDifferent", 2).Run("GameManager.ShowTips");
        Assert.True(g.Printed("sound: tips"));
        Assert.True(g.Printed("text prop_tipstext: 0"));
        Assert.True(g.Printed("log: 提示0"));

        // bob has no extra time: the server grants more, then one is used.
        g.Run("GameManager.AddTime");
        Assert.True(g.Printed("text prop_addtimetext: 3"));
        g.Run("GameManager.AddTime");
        Assert.True(g.Printed("text prop_addtimetext: 2"));
        Assert.True(g.Printed("text downtime: +20s"));
        // Tips run out the same way, and the next hint shows the 3 that were granted.
        g.Run("GameManager.ShowTips");
        Assert.True(g.Printed("text prop_tipstext: 3"));
        g.Login("bob", "bob123");
        // The counts read back after signing in again match the last ones shown, 3 and 2.
        Assert.Equal(3, g.http.prop1);
        Assert.Equal(2, g.http.prop2);
    }

    [Fact]
    public void LeaveAgainNextAndBack()
    {
        using Game g = new Game();
        // One tap finds one of level 3's ten differences before leaving is asked for.
        g.Login("alice", "alice123").Play("GameManager.ToLevelFindDifferent", 3).Run("tap 1170", "GameManager.ExitGame");
        Assert.True(g.Printed("text scoretext: 已找出1/10"));
        Assert.Contains("canvas_isexit", g.Screen());
        // Declining keeps the game running, confirming returns to the level list, and waiting past
        // the countdown must not bring up any result screen.
        g.Run("GameManager.NotExit", "GameManager.ExitGame", "GameManager.Exit", "wait 130");
        Assert.Equal("screen: canvas_level_finddifferent", g.Screen());

        string[] all = { "tap 50", "tap 230", "tap 333", "tap 700", "tap 1110", "wait 1.5" };
        g.Play("GameManager.ToLevelFindDifferent", 2).Run(all).Run("GameManager.Again", "wait 0.5");
        Assert.Equal("screen: canvas_game_finddifferent", g.Screen());
        Assert.Equal(6, g.game.finddifferentbestlv);
        g.Run(all).Run("GameManager.BackLevel");
        Assert.Equal("screen: canvas_level_finddifferent", g.Screen());
    }

    [Fact]
    public void MissingPicturesReportTheNetwork()
    {
        using Game g = new Game();
        g.Login("alice", "alice123").Play("GameManager.ToLevelFindDifferent", 4);
        Assert.Contains("canvas_load", g.Screen());
        // Level 4's pictures are expected to fail, and within five waited seconds the game must
        // report the network and close the load screen.
        g.Run("wait 5");
        Assert.True(g.Printed("toast: 加载失败，请检查网络"));
        Assert.DoesNotContain("canvas_load", g.Screen());
    }

    [Fact]
    public void RankingForBothModes()
    {
        using Game g = new Game();
        g.Login("alice", "alice123").Run("GameManager.Rank", "wait 0.1");
        Assert.Equal("screen: canvas_home, canvas_rank, canvas_rank_different", g.Screen());
        Assert.True(g.Printed("text canvas_rank_different.0.0.0.2: 爱丽丝"));
        Assert.True(g.Printed("text canvas_rank_different.0.0.0.4: 14"));
        Assert.True(g.Printed("text canvas_rank_thing.0.0.0.2: 小鲍"));
        Assert.True(g.Printed("text text_myrank_thing: 当前排名：2"));
        // GetComponent adds a RawImage on demand, so only the texture check shows that a picture
        // was actually set.
        Assert.NotNull(g.game.canvas_rank_different.transform.GetChild(0).GetChild(0).GetChild(2).GetChild(1).GetComponent<RawImage>().texture);
        g.Run("GameManager.Rank_thing");
        Assert.Equal("screen: canvas_home, canvas_rank, canvas_rank_thing", g.Screen());
        g.Run("GameManager.CloseRank");
        Assert.Equal("screen: canvas_home", g.Screen());
    }

    [Fact]
    public void WalletRewardAndWithdrawals()
    {
        using Game g = new Game();
        g.Login("alice", "alice123");
        Assert.True(g.Printed("text money: 约0.36元"));
        g.Run("GameManager.ToBubble", "GameManager.GetBubble", "RedPaperManager.GetRedPaper 37");
        RedPaperManager wallet = g.host.manager.GetComponent<RedPaperManager>();
        Assert.True(wallet.single.transform.GetChild(7).gameObject.activeSelf && wallet.ten.transform.GetChild(3).gameObject.activeSelf);
        Assert.True(g.Printed("text redpaper_mywallet: 3637红包券"));
        g.Run("GameManager.CloseGetBubble");
        Assert.False(wallet.single.transform.GetChild(7).gameObject.activeSelf);

        g.Run("GameManager.ToWallet", "GameManager.ToWithdrawal", "RedPaperManager.M5", "RedPaperManager.Withdrawal");
        Assert.Equal(Color.red, wallet.withdrawalbuttonall.transform.GetChild(1).GetComponent<Image>().color);
        Assert.Equal(Color.white, wallet.withdrawalbuttonall.transform.GetChild(0).GetComponent<Image>().color);
        Assert.True(g.Printed("toast: 未满足提现条件"));
        g.Run("RedPaperManager.M3", "RedPaperManager.Withdrawal");
        Transform records = wallet.record_parent.transform;
        Assert.Equal(3, records.childCount);
        Assert.Equal("提现成功", records.GetChild(0).GetChild(1).GetComponent<Text>().text);
        Assert.Equal("余额不足", records.GetChild(1).GetChild(1).GetComponent<Text>().text);
        Assert.True(g.Printed("text money: 约0.06元"));
    }

    [Fact]
    public void SettingsTogglesAndPages()
    {
        using Game g = new Game();
        g.Login("alice", "alice123").Run("GameManager.SetUp", "GameManager.BGM");
        Assert.True(g.Printed("sound: stop"));
        Assert.Equal(Color.grey, g.game.button_BGM.GetComponent<Image>().color);
        g.Run("GameManager.Source");
        Assert.Equal(Color.grey, g.game.button_Source.GetComponent<Image>().color);

        g.Run("GameManager.Privacy", "GameManager.ClosePrivacyClause");
        // Closing the privacy page without agreeing is refused with a toast.
        Assert.True(g.Printed("toast: 同意协议后才能继续使用"));
        g.Run("GameManager.Agree true", "GameManager.ClosePrivacyClause", "GameManager.Privacy", "GameManager.ClosePrivacyClause");
        Assert.Contains("canvas_setup", g.Screen());
        g.Run("GameManager.UserAgreement", "GameManager.CloseUserAgreement");
        Assert.Contains("canvas_useragreement", g.Screen());
        g.Run("GameManager.Agree true", "GameManager.CloseUserAgreement", "GameManager.AboutUs");
        Assert.Equal("screen: canvas_aboutus, canvas_home", g.Screen());
        g.Run("GameManager.BackSetUp", "GameManager.BackHome");
        Assert.Equal("screen: canvas_home", g.Screen());
    }

    [Fact]
    public void TipBoxShowsForOneSecond()
    {
        using Game g = new Game();
        // The word after TipsBox is the message, printed through the Text on the box's child 1.
        g.Run("GameManager.TipsBox 你好");
        Assert.True(g.game.tipsbox.activeSelf);
        Assert.True(g.Printed("text tipsbox.1: 你好"));
        g.Run("wait 1");
        Assert.False(g.game.tipsbox.activeSelf);
    }
}
