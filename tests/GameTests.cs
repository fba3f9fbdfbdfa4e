/*
 * Drives the quiz game scene the way a player would, by sending text commands through
 * Program.Input to a QuizServer running on a loopback port. The static constructor runs once,
 * before any test, and sets up the data directory, port and server that every test shares. xUnit
 * builds a new instance for each test, so the constructor gives each one a fresh console capture,
 * empty PlayerPrefs and a newly built scene. Tests then check GetToken fields, QuizServer.users
 * and bank, and the captured log; Register, Answer, Me and Total bundle the common steps.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using Xunit;

/// <summary>
/// 每个测试用 example 的场景连本机的服务器替身，像玩家一样输入，再看 GetToken、服务器和日志。
/// 引擎替身的状态是静态的，所以都在一个类里依次运行。
/// </summary>
public class GameTests
{
    /// <summary>
    /// Assigned only in the static constructor, so every scene and every command that resets theURL
    /// points at the same server.
    /// </summary>
    private static readonly string url;
    /// <summary>
    /// Static so it keeps counting across test instances, giving each Register call a phone number
    /// not yet on the server.
    /// </summary>
    private static int phones;
    /// <summary>
    /// Collects everything the scene prints; tests use Contains for earlier messages and EndsWith
    /// on the trimmed text for the last one.
    /// </summary>
    private readonly StringWriter log = new StringWriter();
    private readonly GetToken gettoken;

    public GameTests()
    {
        // Redirecting before BuildScene means messages printed while the scene starts up are
        // captured too, such as the GetPhoneBaseData call checked by the device login test.
        Console.SetOut(log);
        // Clears any account saved by an earlier test, because a saved account would change what
        // OpenLogin and Login do.
        PlayerPrefs.DeleteAll();
        gettoken = Program.BuildScene(url);
    }

    //在第一个测试之前：存档放到临时目录，不动本机玩家的存档；服务器替身开在本机的空闲端口
    static GameTests()
    {
        Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(Path.GetTempPath(), "QuizGameTests"));
        TcpListener free = new TcpListener(IPAddress.Loopback, 0);
        free.Start();
        url = "http://127.0.0.1:" + ((IPEndPoint)free.LocalEndpoint).Port;
        free.Stop();
        QuizServer.Start(url);
    }

    /// <summary>
    /// Lines run in order, so field setters such as "GetToken account X" must come before the
    /// command that reads them.
    /// </summary>
    private static void Input(params string[] lines)
    {
        foreach (string line in lines)
        {
            Program.Input(line);
        }
    }

    private string Register()
    {
        // Seven fixed digits plus a four-digit counter give 11 digits, such as 13900000001 for the
        // first call, which passes the 11-digit check the field tests expect.
        string phone = "1390000" + (++phones).ToString("D4");
        Input("GetToken account " + phone, "GetToken password 12345678", "GetToken passwordagain 12345678",
            "GetToken email p@example.com", "GetToken Register");
        return phone;
    }

    private User Me
    {
        // Single throws unless exactly one server user has the scene's appid, so use this only
        // after a successful login.
        get { return QuizServer.users.Single(u => u.appid == gettoken.theappid); }
    }

    private decimal Total
    {
        // Invariant culture makes "0.05" parse as 0.05 whatever the machine's locale.
        get { return decimal.Parse(gettoken.thetotalprice, CultureInfo.InvariantCulture); }
    }

    //选当前题目的对或错的选项
    private void Answer(bool right)
    {
        // The current question is found by matching its text against the bank. Its two displayed
        // options sit at currentanswer*2 and currentanswer*2+1 in choose. JudgeOid1 picks the
        // first option and JudgeOid2 the second, so when the first option is the right one, asking
        // for a wrong answer sends JudgeOid2.
        Question question = QuizServer.bank.Single(q => q.content == gettoken.theanswer[gettoken.currentanswer]);
        bool first = gettoken.choose[gettoken.currentanswer * 2] == question.options[question.right];
        Input(first == right ? "GetToken JudgeOid1" : "GetToken JudgeOid2");
    }

    [Fact]
    public void SigningIsUppercaseMd5OfParametersSortedByKey()
    {
        // This is the standard MD5 digest of "abc", written in uppercase hex.
        Assert.Equal("900150983CD24FB0D6963F7D28E17F72", gettoken.Encryption("abc"));
        Assert.Equal(new[] { "affirmpassword", "email", "password", "userphone" },
            gettoken.GetDictionaryString(new[] { "userphone", "password", "affirmpassword", "email" }, new[] { "1", "2", "3", "4" }).Keys);
        // When the key and value arrays differ in length, no dictionary is returned.
        Assert.Null(gettoken.GetDictionaryString(new[] { "a", "b" }, new[] { "1" }));
    }

    [Fact]
    public void DeviceLoginUsesTheAndroidIdReadAtStartUp()
    {
        Input("GetToken LoginToAndroidid");

        Assert.Contains("Unity2AndroidAD.GetPhoneBaseData()", log.ToString());
        // The device id sent at login begins with the machine name.
        Assert.StartsWith(Environment.MachineName, Me.androidid);
        Assert.Equal(Me.nickname, gettoken.thenickname);
        Assert.NotNull(gettoken.theanswer[0]);
    }

    [Fact]
    public void RegisterKeepsTheAccountOnServerAndPhone()
    {
        string phone = Register();

        Assert.Contains("【注册成功】", log.ToString());
        Assert.Equal("p@example.com", QuizServer.users.Single(u => u.phone == phone).email);
        Assert.Equal(phone, PlayerPrefs.GetString("userphone", ""));
        // The default equals the plain password, so the check fails both when nothing is saved and
        // when the plain text is saved.
        Assert.NotEqual("12345678", PlayerPrefs.GetString("password", "12345678"));
    }

    [Fact]
    public void LoginLoadsQuestionsUserTasksLampAndRankings()
    {
        string phone = Register();
        Input("GetToken Login");

        Assert.Equal(phone, Me.phone);
        Assert.NotEqual("12345678", PlayerPrefs.GetString("password", "12345678"));
        Assert.Equal("1", gettoken.thelevel);
        Assert.Equal(30, gettoken.txamount);
        Assert.Contains("【题目1】" + gettoken.theanswer[0], log.ToString());
        Assert.Equal(5, gettoken.theanswer.Count(a => a != null));
        Assert.NotNull(gettoken.headimage.texture);
        Assert.Equal("False", gettoken.todayIsPull[1]);
        Assert.Equal("a1", gettoken.taskcachecode[0]);
        Assert.Equal("1", gettoken.rewardprice[7]);
        Assert.NotNull(gettoken.rankdaily);
        Assert.NotNull(gettoken.rankall);
    }

    [Fact]
    public void OpenLoginUsesTheSavedAccountUntilQuitLogin()
    {
        Register();
        // Rebuilding the scene stands for restarting the game with the saved PlayerPrefs; the new
        // scene is reached through Instance_gettokn because the gettoken field still holds the old
        // one.
        Program.BuildScene(url);
        Input("GetToken OpenLogin");
        Assert.NotEmpty(GetToken.Instance_gettokn.token);

        Input("GetToken QuitLogin");
        Program.BuildScene(url);
        Input("GetToken OpenLogin");
        Assert.Empty(GetToken.Instance_gettokn.token);
        Assert.EndsWith("【登录界面】", log.ToString().Trim());
    }

    [Fact]
    public void WeChatLoginAsksForRealNameThenLogsIn()
    {
        Input("GetToken WXLogin", "GetToken CallbackWxLogin wechat-code");
        Assert.Contains("currentActivity.SdkLogin()", log.ToString());
        Assert.Contains("currentActivity.RealnameLogin()", log.ToString());
        // The WeChat callback alone does not log in; nickname stays empty until ReadyToLogin
        // finishes the real-name step.
        Assert.Empty(gettoken.thenickname);

        Input("GetToken ReadyToLogin device1");
        Assert.True(Me.isadult && Me.iscertification);
        Assert.Equal(Me.openid, gettoken.openid);

        Input("GetToken WXUninstall 0");
        Assert.EndsWith("【提示】没有安装微信", log.ToString().Trim());
    }

    [Fact]
    public void VisitorLoginLogsInByTheDevice()
    {
        Input("GetToken VisitorsLogin", "GetToken CallbackVisitorsLogin 02:00:00:00:00:00,android1");

        Assert.Contains("currentActivity.VisitorsLogin()", log.ToString());
        Assert.StartsWith(Environment.MachineName, Me.androidid);
        Assert.NotNull(gettoken.theanswer[0]);
    }

    [Fact]
    public void AnsweringScoresTheChosenOption()
    {
        Register();
        Input("GetToken Login");

        //题库里对的选项有在前的也有在后的，每题都答对
        for (int i = 0; i < 5; i++)
        {
            // Setting currentanswer moves to each of the five loaded questions; five right answers
            // at 0.01 each give the 0.05 total.
            Input("GetToken currentanswer " + i);
            Answer(true);
        }
        Assert.Equal(0.05m, Total);
        Assert.Equal(5, Me.correct);
        // A wrong answer leaves the total unchanged and counts once in differ.
        Answer(false);
        Assert.Equal(0.05m, Total);
        Assert.Equal(1, Me.differ);
        Assert.Contains("【答题完成】等级1 累计金额0.05", log.ToString());
    }

    [Fact]
    public void TasksPayOnceWhenReachedAndRefuseBefore()
    {
        Register();
        Input("GetToken Login", "GetToken AddpullTaskLibrary");
        // With no answers yet, the task is refused and nothing is paid.
        Assert.Contains("ShowToast(任务未完成)", log.ToString());

        Answer(true);
        Input("GetToken AddDailypullTaskLibrary");
        // One answer at 0.01 plus the daily task gives 0.06; a second answer brings it to 0.07, so
        // the 0.17 checked below means the task paid 0.10.
        Assert.Equal(0.06m, Total);
        Assert.Equal("True", gettoken.todayIsPull[0]);

        Answer(true);
        Input("GetToken AddpullTaskLibrary");
        Assert.Equal(0.17m, Total);
        // Claiming the task moves its cache code from a1 to a2.
        Assert.Equal("a2", gettoken.taskcachecode[0]);
        Assert.True(gettoken.taskispull[2]);
    }

    [Fact]
    public void RankingsPutTheBestPlayerFirst()
    {
        Register();
        Input("GetToken Login");
        for (int i = 0; i < 6; i++)
        {
            Answer(true);
        }
        // With six right answers the new player ranks first on both lists, with "6" as today's
        // amount.
        Input("GetToken UpdateRankList");

        Assert.Equal("1", gettoken.rankdaily);
        Assert.Equal("1", gettoken.rankall);
        Assert.Equal(gettoken.thenickname, gettoken.ranklistnameall[0]);
        Assert.Equal("6", gettoken.ranklistamounttoday[0]);
    }

    [Fact]
    public void LampAndWheelAddTheirRewardToTheTotal()
    {
        Register();
        Input("GetToken Login", "GetToken GetSpeedDial");
        Assert.Contains(gettoken.horseracelampreward.ToString(CultureInfo.InvariantCulture), gettoken.rewardprice);
        Assert.Equal((decimal)gettoken.horseracelampreward, Total);
        // txamount is the number of cents still needed to reach 0.30, never below zero; a total of
        // 0.12 gives 30 - 12 = 18.
        Assert.Equal(Math.Max(0, 30 - (int)(Total * 100)), gettoken.txamount);

        Input("GetToken GetDial");
        // After the wheel, the server total equals turntablereward and is larger than the scene's
        // thetotalprice.
        Assert.Equal(Me.totalprice, (decimal)gettoken.turntablereward);
        Assert.True(Me.totalprice > Total);
    }

    [Fact]
    public void AdRewardsFollowTheRewardType()
    {
        Register();
        // The GameManager rewardtype chosen before CallBackReward decides what the ad pays: 1 the
        // bubble, 2 the task, 3 the answer reward, 4 the streak, 5 the grid.
        Input("GetToken Login", "GameManager rewardtype 1", "GetToken CallBackReward");
        Assert.Equal(Me.totalprice, (decimal)gettoken.qipaoprice);

        Input("GameManager rewardtype 2", "GetToken CallBackReward");
        Assert.Contains("ShowToast(任务未完成)", log.ToString());

        Answer(true);
        Input("GameManager rewardtype 3", "GetToken CallBackReward");
        Assert.Contains("【答题奖励】0.01", log.ToString());
        // Taking the answer reward also moves on to the next question.
        Assert.Equal(1, gettoken.currentanswer);

        Answer(true);
        Answer(false);
        Input("GameManager rewardtype 4", "GetToken CallBackReward");
        Assert.Equal(2, Me.series);
        Assert.Equal(2, gettoken.currentanswer);

        Input("GameManager rewardtype 5", "GetToken CallBackReward");
        Assert.Contains("【九宫格】0.01 0.02", log.ToString());
        Assert.Contains(gettoken.horseracelampreward.ToString(CultureInfo.InvariantCulture), gettoken.rewardprice);
    }

    [Fact]
    public void WithdrawalPaysOutWhenTheTotalCoversIt()
    {
        Register();
        Input("GetToken Login", "GetToken Tixian");
        Assert.Contains("【提示】余额不足，无法提现", log.ToString());
        Assert.False(gettoken.isxinshou);

        // Collects bubbles until the server total reaches 0.3, trying at most 30 times, so that
        // the withdrawal below has enough to cover it.
        for (int i = 0; i < 30 && Me.totalprice < 0.3m; i++)
        {
            Input("GetToken KTQipao");
        }
        decimal before = Me.totalprice;
        Input("GetToken Tixian");
        Assert.True(gettoken.isxinshou);
        Assert.Equal(before - 0.3m, Me.totalprice);
    }

    [Fact]
    public void RegisterAndLoginCheckTheirFields()
    {
        (string account, string password, string again, string email, string message)[] registers =
        {
            ("", "12345678", "12345678", "e", "手机号不能为空"),
            ("1380000000", "12345678", "12345678", "e", "请输入11位手机号"),
            ("13800000000", "", "12345678", "e", "密码不能为空"),
            ("13800000000", "1234567", "1234567", "e", "密码需要大于等于8位"),
            ("13800000000", "12345678", "", "e", "确认密码不能为空"),
            ("13800000000", "12345678", "12345679", "e", "两次密码不一致"),
            ("13800000000", "12345678", "12345678", "", "邮箱不能为空"),
        };
        // Each row breaks one rule; its message must be the last thing printed after Register.
        foreach (var r in registers)
        {
            Input("GetToken account " + r.account, "GetToken password " + r.password, "GetToken passwordagain " + r.again,
                "GetToken email " + r.email, "GetToken Register");
            Assert.EndsWith("【提示】" + r.message, log.ToString().Trim());
        }
        (string account, string password, string message)[] logins =
        {
            ("", "12345678", "手机号不能为空"),
            ("138 0000 000", "12345678", "您输入的手机号格式不正确"),
            ("13800000000", "", "密码不能为空"),
        };
        // The spaced number is 11 characters long but not all digits, so it fails the format
        // check.
        foreach (var l in logins)
        {
            Input("GetToken account " + l.account, "GetToken password " + l.password, "GetToken Login");
            Assert.EndsWith("【提示】" + l.message, log.ToString().Trim());
        }
        // None of the refused attempts created the account on the server.
        Assert.Empty(QuizServer.users.Where(u => u.phone == "13800000000"));
    }

    //断网时每个登录都关掉加载、回到可再登录的界面；联网后不用重输密码（账号在别的手机上注册，这里没有存档）
    [Fact]
    public void LoginsOfflineCloseTheLoaderAndCanBeRetried()
    {
        Register();
        PlayerPrefs.DeleteAll();
        // Nothing listens on loopback port 1, so every request made by these login paths fails.
        Input("GetToken theURL http://127.0.0.1:1", "GetToken Login", "GetToken CallbackWxLogin wechat-code",
            "GetToken CallbackVisitorsLogin 02:00:00:00:00:00,android1", "GetToken LoginToAndroidid", "GetToken Register");
        Assert.DoesNotContain("Exception", log.ToString());
        // Equal split counts mean each loading start was matched by a loading end.
        Assert.Equal(log.ToString().Split("【加载中】").Length, log.ToString().Split("【加载结束】").Length);
        Assert.Contains("【登录失败】回到登录界面", log.ToString());

        // The account and password fields are still set, so Login works again once the URL points
        // back at the server.
        Input("GetToken theURL " + url, "GetToken Login");
        Assert.NotEmpty(gettoken.token);
    }

    [Fact]
    public void WrongPasswordIsRefused()
    {
        Register();
        // Only the password changes; the account field still holds the phone number set by
        // Register.
        Input("GetToken password 87654321", "GetToken Login");

        Assert.Contains("【提示】账号或密码错误", log.ToString());
        Assert.EndsWith("【登录失败】回到登录界面", log.ToString().Trim());
        Assert.Empty(gettoken.token);
    }

    [Fact]
    public void MinorGetsTheAntiAddictionPanelAndNoLogin()
    {
        // StopLogin takes comma-separated values: the underage type, the title, the message and
        // the login type.
        Input("GetToken CallbackWxLogin minor-code", "GetToken StopLogin 1,防沉迷提示,未成年人不能登录,2");
        Assert.EndsWith("【防沉迷】防沉迷提示：未成年人不能登录", log.ToString().Trim());
        Assert.Equal(1, gettoken.underagetype);
        Assert.Equal(2, gettoken.logintype);

        Input("GetToken ReadyToLogin device1");
        Assert.EndsWith("【防沉迷】未成年不能登录", log.ToString().Trim());
        // The server keeps the minor's account, marked as not adult, but the scene stays logged
        // out.
        Assert.False(QuizServer.users.Single(u => u.openid == gettoken.openid).isadult);
        Assert.Empty(gettoken.thenickname);
    }
}
