/*
 * Client-side network layer for a quiz game: it logs the player in by phone and password, by a
 * device ID, as a visitor, or with a Wx code followed by an adult check, and keeps the returned
 * bearer token. It then fetches questions, user stats, task lists, reward amounts and rankings
 * into public fields, and calls GameManager so the screen can read them. Each request to theURL is
 * signed the same way: GetDictionaryString sorts the query or form values into the shared
 * parameter field, and Encryption hashes publickey, timespan, nonce, parameter and privatekey into
 * the sign header. Android code drives the Wx, visitor and real-name steps and reports back
 * through public callbacks such as CallbackWxLogin, ReadyToLogin and StopLogin.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// Most request coroutines overwrite the shared fields timespan, nonce, parameter, sign and code.
/// This works because each one builds its signature and headers before its first yield, and Unity
/// runs coroutines on one thread, so two requests cannot interleave between those steps. The code
/// field only keeps the status of whichever response was parsed last.
/// </summary>
public class GetToken : MonoBehaviour
{
    /// <summary>
    /// Set in Awake to the latest instance, so other scripts reach this component through it; a
    /// second instance would replace the first.
    /// </summary>
    public static GetToken Instance_gettokn;
    /// <summary>
    /// Filled only by a successful WxLogin, and cleared to empty when a Wx login starts or fails.
    /// </summary>
    public string openid ="";
    /// <summary>
    /// Looked up by name in Start; nearly every coroutine reports its result through this
    /// reference.
    /// </summary>
    private GameManager gameManager;
    /// <summary>
    /// Receives the same downloaded texture as headimage in UpdateHeadimg.
    /// </summary>
    public RawImage headimage_my;
    public RawImage headimage;
    public string account;
    /// <summary>
    /// Holds the typed password until Login replaces it with the salted uppercase MD5 hex that the
    /// server and PlayerPrefs receive.
    /// </summary>
    public string password;
    public string passwordagain;
    public string email;
    private string toMD5;
    /// <summary>
    /// Written by GetModelAntiobsession; isadult chooses between loading data and starting the
    /// real-name step, while iscertification is stored but never read here.
    /// </summary>
    private bool isadult;
    private bool iscertification;

    /// <summary>
    /// Set by every successful login path, sent as the Bearer value on later requests, and also
    /// handed to ADHTTP.
    /// </summary>
    public string token;
    public string theappid;//用户id
    public int logdays;//登录天数
    public int nextlvamount;
    public string thechoose;
    public string theheadimg;
    public string thenickname;
    public string thelevel;
    /// <summary>
    /// Counts and prices from the user-basic response are kept as raw text, without parsing.
    /// </summary>
    public string thecorrectamount;
    public string thedifferamount;
    public string theseriesamount;
    public string thetotalamount;
    /// <summary>
    /// Also refreshed by answer submission, the speed-dial claim and task claims, so it tracks the
    /// most recent server total.
    /// </summary>
    public string thetotalprice;
    public string thetodaytrueamount;//今日累计回答正确
    public string thetodayamount;//今日累计回答错误
    public string theaccuamount;//累计答题量
    public bool thechoosebool;//获取选择
    public int danqianprice;
    /// <summary>
    /// Order ID returned by the last successful answer submission; KTGuangGao signs and posts this
    /// value.
    /// </summary>
    public string answerorderid;
    public float qipaoprice;//气泡红包金额
    public int qid;
    public int thetask;//是否是日常任务
    public int thecurrid;//日常任务的位置
    /// <summary>
    /// Write index into todayIsPull; reset to 0 before each daily task list is copied.
    /// </summary>
    private int ispull = 0;
    public bool todayIsPulla=false;
    public bool todayIsPullb=false;
    public int pageSize;
    /// <summary>
    /// Set to 1 or 2 by AddDailypullTaskLibrary to match the daily task it claims.
    /// </summary>
    public int currtid;//单独的累积任务的位置
    public int thetid;//任务id
    public float lasttime;
    /// <summary>
    /// Parsed as an int from both the user-basic and the speed-dial responses.
    /// </summary>
    public int txamount;//距离提现所需金额
    public string rankdaily;//今天的排名
    public string rankall;//累计总排名

    /// <summary>
    /// Status from the most recently parsed response of any coroutine; 200 means success, and 0
    /// comes from ParseResult's network-failure fallback.
    /// </summary>
    public int code;
    /// <summary>
    /// Fixed at 0.3 by TiXian before each withdrawal request.
    /// </summary>
    public float payprice;

    /// <summary>
    /// 100 slots, matching the pageSize of 100 that OnGetAnswer requests.
    /// </summary>
    public string[] theanswer = new string[100];//题目
    /// <summary>
    /// Two slots per question at index i*2+j; question 5's options land at 10 and 11, so the 200
    /// slots hold 100 two-option questions.
    /// </summary>
    public string[] choose = new string[200];//选项
    public string[] choosecontent = new string[200];//选项
    public int[] theoid = new int[2];
    /// <summary>
    /// Two slots for the daily task "isfinnish" flags; a daily list with more than two items throws
    /// IndexOutOfRangeException on the third.
    /// </summary>
    public string[] todayIsPull = new string[2];
    /// <summary>
    /// Eight prices for the speed-dial grid, filled in response order by GetlistSpeedDial.
    /// </summary>
    public string[] rewardprice = new string[8];//光圈奖励金额
    //累积奖励
    public int[] tid = new int[10];
    /// <summary>
    /// The accumulated-task arrays are parallel: index i in each describes the i-th item of a
    /// 10-item page.
    /// </summary>
    public string[] taskorderid = new string[10];
    public bool[] taskisfinnish = new bool[10];
    public bool[] taskispull = new bool[10];
    public float[]  taskprice = new float[10];
    public int[] taskamount = new int[10];
    public string[] isfinnish = new string[200];
    //排行榜
    public string[] ranklistnametoday = new string[10];
    /// <summary>
    /// Ranking arrays hold up to 10 entries each; a shorter list leaves older entries from an
    /// earlier fetch in the remaining slots.
    /// </summary>
    public string[] ranklistamounttoday = new string[10];
    public string[] ranklistnameall = new string[10];
    public string[] ranklistamountall = new string[10];

    //url
    public string theURL = "https://api.quizgame.example";

    /// <summary>
    /// Endpoint paths are appended to theURL when each request is built.
    /// </summary>
    private string getAnswer = "/api/answer/getlistRandomQuestion";//获取题目列表
    private string getUserbasic = "/api/answer/getUserbasic";//获取用户基础数据
    private string getListTaskLibraryBytoday = "/api/answer/getlisttasklibraryBytoday";//今日任务列表
    private string getlisttasklibraryByaccu = "/api/answer/getlisttasklibraryByaccu";//累积任务列表
    private string postaddpullYxquestion = "/api/answer/addpullYxquestion";//提交题目
    private string postaddpullTasklibrary = "/api/answer/addpullTasklibrary";//领取任务
    private string getlistSpeedDial = "/api/answer/getlistSpeedDial";//获取光圈金额
    private string getSpeedDial = "/api/answer/getSpeedDial";//光圈跑马灯领取奖励
    private string getDial = "/api/answer/getDial";//每日看广告转盘
    private string getlistRanklist = "/api/answer/getlistRanklist";//排行榜

    private string postregister = "/api/secret/register";//注册
    private string getloginByToken = "/api/secret/loginByToken";//登录
    private string getwxlogin = "/api/secret/Wxlogin";//微信登录
    private string getvisitorslogin= "/api/secret/Visitorslogin";//游客登录
    private string ktguanggao = "/api/answer/ktguanggao";//广告奖励领取
    private string ktqipao = "/api/answer/ktqipao";//气泡红包领取
    private string tixian = "/api/answer/tixian";//提现
    private string fuhuoliandui = "/api/answer/fuhuoliandui";//复活连对

    private string getmodelantiobsession = "/api/secret/GetModelAntiobsession";
    private string editantiobsession= "/api/secret/EditAntiobsession";
    private string loginToAndroidid = "/api/secret/loginToAndroidid";//androidid登录接口

    //加密
    private string paycode = "WX_APP_ID_PLACEHOLDER";
    /// <summary>
    /// publickey opens the signed string and is also sent as the secretid header; privatekey closes
    /// the signed string and is never sent itself.
    /// </summary>
    private string publickey = "PUBLIC_KEY_PLACEHOLDER";
    private string privatekey = "PRIVATE_KEY_PLACEHOLDER";
    /// <summary>
    /// Concatenation of sorted key and value pairs written by GetDictionaryString; each caller must
    /// fold it into a signature before the next GetDictionaryString call replaces it.
    /// </summary>
    private string parameter;
    /// <summary>
    /// Unix time in whole seconds as text; some coroutines use a local copy instead of this field.
    /// </summary>
    private string timespan;
    /// <summary>
    /// A fresh GUID per request, so two requests in the same second still sign different strings.
    /// </summary>
    private string nonce;
    private string sign;

    /// <summary>
    /// Code handed over by CallbackWxLogin and sent, with yxtype 5, to the Wx login endpoint.
    /// </summary>
    private string wxlogincode;
    private string mac;
    /// <summary>
    /// Built once in Start from the phone data; used by both the device-ID login and the visitor
    /// login.
    /// </summary>
    private string androidid;
    //任务
    public string[] taskcachecode = new string[10];
    /// <summary>
    /// Code and type used by AddpullTasklibrary, shared by the daily claim (type 2) and the
    /// accumulated claim (type 3).
    /// </summary>
    public string taskcachecodetoday;//今日任务上报码
    public int taskptypetoday;//今日任务类型
    public int[] taskptype = new int[10];//累积任务类型
    /// <summary>
    /// Per-option report codes in the same i*2+j layout as choose; JudgeOid1 and JudgeOid2 pick one
    /// for the current question.
    /// </summary>
    private string[] thecachecode = new string[200];//题目上报
    private string[] sappid = new string[100];//题目唯一标识
    private int[] ptype = new int[100];//题目类型
    private float h = 3f;
    /// <summary>
    /// Report code of the chosen option, set by JudgeOid1 or JudgeOid2 just before
    /// AddpullYxquestion runs.
    /// </summary>
    private string thecache;//上报码

    //金额奖励控制
    public float horseracelampreward;
    public float turntablereward;

    private string sss = "false";
    /// <summary>
    /// Read from user basics and set to true after a successful withdrawal.
    /// </summary>
    public bool isxinshou;
    private bool isfind;
    private int cachecode;
    private bool iswx;

    /// <summary>
    /// Reset to true before the real-name step; StopLogin sets it to false, and DelayLogin reads it
    /// one second after ReadyToLogin.
    /// </summary>
    private bool normallogin = true;
    /// <summary>
    /// Question index used to select sappid, ptype and option codes on submission; OnGetAnswer
    /// resets it to 0 with each new batch.
    /// </summary>
    public int currentanswer;  

    public int underagetype;
    public int logintype;

    #region 生命周期
    /// <summary>
    /// Publishes this instance before any Start runs, so scripts that reach it in their own Start
    /// find it set.
    /// </summary>
    private void Awake()
    {
        Instance_gettokn = this;
    }

    private void OnDestroy()
    {
    }
    private void Start()
    {       
        // Requires a scene object named GameManager that carries a GameManager component.
        gameManager = GameObject.Find("GameManager").transform.GetComponent<GameManager>();
        thecurrid = 0;
        iswx = false;
        // The Android bridge object is kept in _ajc for GetPhoneBaseData.
        _ajc = new AndroidJavaObject("com.selviro.adunitylib.Unity2AndroidAD");
        GetPhoneBaseData();
    }
    private AndroidJavaObject _ajc;
    /// <summary>
    /// Reads a comma-separated phone info string from the Android bridge and keeps its first field.
    /// </summary>
    void GetPhoneBaseData()
    {
        string sdkinfo = _ajc.Call<string>("GetPhoneBaseData");
        string[] results = sdkinfo.Split(',');
        // The first field plus a fixed suffix becomes androidid; for "abc,x,y" it is "abc"
        // followed by that suffix.
        androidid = results[0] + "com.yf.quannengxueba";
    }
    #endregion
    #region 加密
    /// <summary>
    /// Hashes the UTF-8 bytes with MD5 and returns 32 uppercase hex characters; the server
    /// signatures and the stored password both rely on this exact format.
    /// </summary>
    public string Encryption(string toMD5)
    {
        MD5 md5Hash = MD5.Create();
        byte[] bs = Encoding.UTF8.GetBytes(toMD5);
        byte[] hs = md5Hash.ComputeHash(bs);
        StringBuilder stb = new StringBuilder();

        foreach (byte b in hs)
        {
            // "X2" pads each byte to two uppercase digits, so byte 10 becomes "0A" and the result
            // is always 32 characters long.
            stb.Append(b.ToString("X2"));
        }
        return stb.ToString();
    }
    /// <summary>
    /// 字典根据key排序
    /// </summary>
    public Dictionary<string, string> GetDictionaryString(string[] keys, string[] values)
    {
        // When the lengths differ, this returns null before parameter is reset, so parameter still
        // holds the previous request's string.
        if (keys.Length != values.Length)
        {
            Debug.LogError("字典的键值数量不一致！");
            return null;
        }
        // Starting from null works because string concatenation treats null as empty.
        parameter = null;
        Dictionary<string, string> dic = new Dictionary<string, string>();
        Dictionary<string, string> result;
        for (int i = 0; i < keys.Length; i++)
        {
            // Dictionary.Add throws ArgumentException on a duplicate key, so keys must be
            // distinct.
            dic.Add(keys[i], values[i]);
        }
        // Keys are ordered with the default string comparer; for example, "userphone" and
        // "password" become "password" first, then "userphone".
        result = dic.OrderBy(p => p.Key).ToDictionary(p => p.Key, o => o.Value);
        foreach (KeyValuePair<string, string> p in result)
        {
            // For currentPage 1, pageSize 10 and ptype 1, parameter becomes
            // "currentPage1pageSize10ptype1".
            parameter = parameter + p.Key + p.Value;
        }
        return result;
    }
    #endregion
    /// <summary>
    /// 解析服务器的返回；断网或返回的不是 JSON（如错误页）时当作失败：code 为 0，message 为网络的错误
    /// </summary>
    JObject ParseResult(string result, string error)
    {
        // Falls back to a failure object when the text is not valid JSON, or when it is valid JSON
        // but not an object, such as an array.
        JObject results = null;
        try
        {
            results = JsonConvert.DeserializeObject(result) as JObject;
        }
        catch (JsonException)
        {
        }
        // The fallback status of 0 sends callers down their error branch, with the network error
        // as the message.
        return results ?? new JObject { { "code", 0 }, { "message", error } };
    }
    #region 登录注册绑定
    public static string GetAndroidID()
    {
        string sAndroidID = "none";
        if (string.IsNullOrEmpty(sAndroidID))
        {
            sAndroidID = "none";
            try
            {
                using (AndroidJavaClass up = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
                {
                    using (AndroidJavaObject currentActivity = up.GetStatic<AndroidJavaObject>("currentActivity"))
                    {
                        using (AndroidJavaObject contentResolver = currentActivity.Call<AndroidJavaObject>("getContentResolver"))
                        {
                            using (AndroidJavaClass secure = new AndroidJavaClass("android.provider.Settings$Secure"))
                            {
                                sAndroidID = secure.CallStatic<string>("getString", contentResolver, "android_id");
                                if (string.IsNullOrEmpty(sAndroidID))
                                {
                                    sAndroidID = "none";
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            return sAndroidID;
        }
        return sAndroidID;
    }
    #endregion
    #region 通过androidid直接登陆

    /// <summary>
    /// Starts the device-ID login; androidid must already be set by Start.
    /// </summary>
    public void LoginToAndroidid()
    {
        StartCoroutine(LoginToAndroidID(loginToAndroidid));
    }
    IEnumerator LoginToAndroidID(string url)
    {
        gameManager.OpenLoad();
        // The epoch ticks are subtracted and then divided by TicksPerSecond to give whole seconds;
        // a tick difference of 15,000,000,000 yields "1500".
        this.timespan = ((DateTime.Now.ToUniversalTime().Ticks - new DateTime(1970, 1, 1, 0, 0, 0).Ticks) / TimeSpan.TicksPerSecond).ToString();
        nonce = Guid.NewGuid().ToString();
        // The returned dictionary is discarded; only the parameter side effect, "androidid" plus
        // its value, is used.
        GetDictionaryString(new string[] { "androidid" }, new string[] { androidid });

        // The signed string is publickey, timespan, nonce, parameter and privatekey joined with no
        // separators, and the server must rebuild it the same way.
        sign = publickey + timespan + nonce + parameter + privatekey;
        sign = Encryption(sign);

        Dictionary<string, string> headers = new Dictionary<string, string>();
        headers["secretid"] = publickey;
        headers["timespan"] = timespan;
        headers["nonce"] = nonce;
        headers["sign"] = sign;

        // The query string carries the same androidid that went into the signature; a mismatch
        // between the two would give a different sign.
        string furl = theURL + url +"?androidid=" + androidid;
        WWW www = new WWW(furl, null, headers);
        yield return www;
        if (www.isDone)
        {
            string loginresult = www.text;
            Debug.Log("登录" + loginresult);
            JObject loginresultresult = ParseResult(loginresult, www.error);
            // int.Parse throws on a non-numeric code; ParseResult's fallback supplies 0.
            code = int.Parse(loginresultresult["code"].ToString());
            string message = loginresultresult["message"].ToString();
            if (code == 200)
            {

                gameManager.LoginSuccess();

                token = loginresultresult["data"]["token"].ToString();
                UnitySingleton<ADHTTP>.Instance.SetToken(token);

                gameManager.CloseLoad();

                // This path loads only questions and user basics; the task, speed-dial and ranking
                // lists are not requested here.
                StartCoroutine(OnGetAnswer(getAnswer));
                StartCoroutine(OnGetUserbasic(getUserbasic));
               


            }
            else
            {
                gameManager.message = message;
                gameManager.LoginRegisterError();
                gameManager.CloseLoad();
            }
            www.Dispose();
        }
    }
    #endregion
    #region 手机账号密码注册登录
    //注册
    public void Register()
    {
        // Replace removes every space, not just the ends, so "138 0000 0000" is checked as 11
        // digits.
        account = account.Replace(" ", "");
        password = password.Replace(" ", "");
        passwordagain = passwordagain.Replace(" ", "");
        email = email.Replace(" ", "");

        // Checks run in order and stop at the first failure, so only one error message is shown.
        if (account.Length == 0)//账号验证
        {
            gameManager.message = "手机号不能为空";
            gameManager.LoginRegisterError();
            return;
        }
        if (account.Length != 11 && account != null)
        {
            gameManager.message = "请输入11位手机号";
            gameManager.LoginRegisterError();
            return;
        }
        if (password.Length == 0)//密码验证
        {
            gameManager.message = "密码不能为空";
            gameManager.LoginRegisterError();
            return;
        }
        if (password.Length < 8 && password != null)
        {
            gameManager.message = "密码需要大于等于8位";
            gameManager.LoginRegisterError();
            return;
        }
        if (passwordagain.Length == 0)//再次密码验证
        {
            gameManager.message = "确认密码不能为空";
            gameManager.LoginRegisterError();
            return;
        }
        if (password != passwordagain && passwordagain != null)
        {
            gameManager.message = "两次密码不一致";
            gameManager.LoginRegisterError();
            return;

        }
        if (email.Length == 0)//邮箱验证
        {
            gameManager.message = "邮箱不能为空";
            gameManager.LoginRegisterError();
            return;
        }

        // The loading overlay opened here is closed in both outcomes of the Register coroutine.
        gameManager.OpenLoad();
        StartCoroutine(Register(postregister));
    }
    IEnumerator Register(string url)
    {
        this.timespan = ((DateTime.Now.ToUniversalTime().Ticks - new DateTime(1970, 1, 1, 0, 0, 0).Ticks) / TimeSpan.TicksPerSecond).ToString();
        nonce = Guid.NewGuid().ToString();
        // Sorted, the signed parameter is affirmpassword, email, password and userphone with their
        // values.
        GetDictionaryString(new string[] { "userphone", "password", "affirmpassword", "email" }, new string[] { account, password, passwordagain, email });

        string sign = publickey + timespan + nonce + parameter + privatekey;
        sign = Encryption(sign);
        Dictionary<string, string> headers = new Dictionary<string, string>();
        headers["secretid"] = publickey;
        headers["timespan"] = timespan;
        headers["nonce"] = nonce;
        headers["sign"] = sign;

        // The form fields must carry the same four values as the signature, or the server's sign
        // check would disagree.
        WWWForm form = new WWWForm();
        form.AddField("userphone", account);
        form.AddField("password", password);
        form.AddField("affirmpassword", passwordagain);
        form.AddField("email", email);
        string furl = theURL + url;
        WWW www = new WWW(furl, form.data, headers);
        yield return www;
        if (www.isDone)
        {
            string registerResult = www.text;
            Debug.Log(www.text);
            JObject registerResults = ParseResult(registerResult, www.error);
            string value = registerResults["code"].ToString();
            string value1 = registerResults["message"].ToString();
            // Unlike the login paths, a successful registration stores credentials but does not
            // log in or fetch any data.
            code = int.Parse(value);
            if (code == 200)
            {
                gameManager.RegisterSuccess();
                gameManager.CloseLoad();
                PlayerPrefs.SetString("userphone", account);
                // Encryption(password + salt) produces the same uppercase hex as Login's inline
                // hash, so OpenLogin can later send this stored value unchanged.
                PlayerPrefs.SetString("password", Encryption(password + "SALT_PLACEHOLDER"));//只存加盐的MD5，不存明文
            }
            else
            {
                gameManager.message = value1;
                gameManager.LoginRegisterError();
                gameManager.CloseLoad();
            }
            www.Dispose();
        }
    }
    //登录
    #region  登录
    public void Login()
    {
        // Spaces are removed from the input before the 11-character phone check.
        account = account.Replace(" ", "");
        password = password.Replace(" ", "");

        if (account.Length == 0)//账号验证
        {
            gameManager.message = "手机号不能为空";
            gameManager.LoginRegisterError();
            return;
        }
        if (account.Length != 11)
        {
            gameManager.message = "您输入的手机号格式不正确";
            gameManager.LoginRegisterError();
            return;
        }
        if (password.Length == 0)//密码验证
        {
            gameManager.message = "密码不能为空";
            gameManager.LoginRegisterError();
            return;
        }
        // OpenLogin skips this overlay, so auto-login shows no loading screen.
        gameManager.OpenLoad();
        StartCoroutine(Login(getloginByToken));
    }
    public void OpenLogin()
    {
        // Falls back to the current field values when nothing is stored; the stored password is
        // already the salted hash.
        account = PlayerPrefs.GetString("userphone", account);
        password = PlayerPrefs.GetString("password", password);
        Debug.Log("自动登录账号密码" + account);
        // If either value is empty, control goes to the login screen instead of sending a request.
        if (account.Length != 0 && password.Length != 0)
        {
            StartCoroutine(Login(getloginByToken));
        }
        else
        {
            gameManager.ToLogin();
        }
    }
    /// <summary>
    /// 退出登录
    /// </summary>
    public void QuitLogin()
    {
        // DeleteAll clears every PlayerPrefs key, not only the stored phone and password.
        PlayerPrefs.DeleteAll();
        gameManager.QuitLogin();
    }
    IEnumerator Login(string url)
    {
        // Copies are kept so the stored phone and the pre-hash password can be restored after the
        // request.
        string setaccount = account;
        string setpassword = password;
        this.timespan = ((DateTime.Now.ToUniversalTime().Ticks - new DateTime(1970, 1, 1, 0, 0, 0).Ticks) / TimeSpan.TicksPerSecond).ToString();
        nonce = Guid.NewGuid().ToString();
        // This string, the account plus the salt after the timestamp, feeds the "activate" header
        // rather than the signature.
        string userTimespan = timespan + account + "SALT_PLACEHOLDER";//timespan+账号+盐

        // A value equal to the stored hash is sent as is; any other value is treated as typed text
        // and hashed once, so a password is never hashed twice.
        if (password != PlayerPrefs.GetString("password", ""))//存下的已是加盐的MD5，不再加密
        {
            password = password + "SALT_PLACEHOLDER";
            /*****MD5加密*****/
            MD5 md5Hasha = MD5.Create();
            byte[] bsa = Encoding.UTF8.GetBytes(password);
            byte[] hsa = md5Hasha.ComputeHash(bsa);
            StringBuilder stba = new StringBuilder();

            foreach (byte b in hsa)
            {
                stba.Append(b.ToString("X2"));
            }
            /******************/

            password = stba.ToString();
        }

        /*****MD5加密*****/
        MD5 md5Hash = MD5.Create();
        byte[] bs = Encoding.UTF8.GetBytes(userTimespan);
        byte[] hs = md5Hash.ComputeHash(bs);
        StringBuilder stb = new StringBuilder();

        foreach (byte b in hs)
        {
            stb.Append(b.ToString("X2"));
        }
        // The timestamp is inserted after the 13th hex character; a 32-character hash and a
        // 10-digit timespan give a 42-character value of 13 hash characters, the timespan, and the
        // last 19.
        string activate = stb.ToString().Insert(13, timespan);//将time插入到字符串的第十三位
        /******************/

        GetDictionaryString(new string[] { "userphone", "password" }, new string[] { account, password });

        // Sorted, the signed parameter is "password" plus the hash, then "userphone" plus the
        // account.
        string sign = publickey + timespan + nonce + parameter + privatekey;
        /*****MD5加密*****/

        MD5 md5Hash1 = MD5.Create();
        byte[] bs1 = Encoding.UTF8.GetBytes(sign);
        byte[] hs1 = md5Hash1.ComputeHash(bs1);
        StringBuilder stb1 = new StringBuilder();

        foreach (byte b in hs1)
        {
            stb1.Append(b.ToString("X2"));
        }
        /******************/
        sign = stb1.ToString();

        Dictionary<string, string> headers = new Dictionary<string, string>();
        headers["secretid"] = publickey;
        headers["timespan"] = timespan;
        headers["nonce"] = nonce;
        headers["sign"] = sign;

        headers["activate"] = activate;

        // The query values match the signed ones, with the hashed password rather than the typed
        // text.
        string furl = theURL + url + "?userphone=" + account + "&password=" + password;

        WWW www = new WWW(furl, null, headers);
        yield return www;
        if (www.isDone)
        {
            string loginresult = www.text;
            Debug.Log("账号密码登录" + www.text);
            JObject loginresultresult = ParseResult(loginresult, www.error);
            string value = loginresultresult["code"].ToString();
            string value1 = loginresultresult["message"].ToString();
            code = int.Parse(value);
            if (code == 200)
            {
                gameManager.LoginSuccess();
                token = loginresultresult["data"]["token"].ToString();
                UnitySingleton<ADHTTP>.Instance.SetToken(token);
                gameManager.CloseLoad();

                PlayerPrefs.SetString("userphone", setaccount);
                // password now holds the hash, which makes the next OpenLogin comparison succeed.
                PlayerPrefs.SetString("password", password);

                // All seven data requests start at once and finish in any order, each updating its
                // own fields and calling GameManager separately.
                StartCoroutine(OnGetAnswer(getAnswer));
                StartCoroutine(OnGetUserbasic(getUserbasic));
                StartCoroutine(OnGetListTaskLibraryBytoday(getListTaskLibraryBytoday));
                StartCoroutine(OnGetlisttasklibraryByaccu(getlisttasklibraryByaccu));
                StartCoroutine(GetlistSpeedDial(getlistSpeedDial));//获取光圈跑马灯数组
                StartCoroutine(GetlistRanklistDaily(getlistRanklist));
                StartCoroutine(GetlistRanklistAll(getlistRanklist));
            }
            else
            {
                password = setpassword;//失败后再登录时不把MD5再加密一次
                gameManager.message = value1;
                gameManager.LoginRegisterError();
                gameManager.CloseLoad();
                // Both LoginRegisterError and LoginLose run on failure, so the screen gets the
                // message and the failed-login state.
                gameManager.LoginLose();
            }
            www.Dispose();
        }
    }
    #endregion
    #endregion
    #region 微信登录
    /// <summary>
    /// Asks the Android activity to start the Wx sign-in; the result comes back through
    /// CallbackWxLogin or WXUninstall.
    /// </summary>
    public void WXLogin()
    {
        Debug.Log("微信登陆");
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject ajc = jc.GetStatic<AndroidJavaObject>("currentActivity");
        ajc.Call("SdkLogin");
    }
    /// <summary>
    /// Android reports the Wx code here; the parameter named code is separate from the code field.
    /// </summary>
    public void CallbackWxLogin(string code)
    {
        wxlogincode = code;
        Debug.Log("拿到code" + code);
        StartCoroutine(WxLogin(getwxlogin));
    }
    public void WXUninstall(string code)
    {
        Debug.Log("没有安装微信：" + code);
        gameManager.WXUninstall();
    }
    /// <summary>
    /// Uses local timespan and nonce variables instead of the shared fields, so other coroutines'
    /// values cannot leak into this signature.
    /// </summary>
    IEnumerator WxLogin(string url)
    {
        gameManager.OpenLoad();
        Debug.Log("发送登录请求");
        string timespan = ((DateTime.Now.ToUniversalTime().Ticks - new DateTime(1970, 1, 1, 0, 0, 0).Ticks) / TimeSpan.TicksPerSecond).ToString();
        string nonce = Guid.NewGuid().ToString();
        openid = "";
        // Sorted, the signed parameter is "code" plus the Wx code, then "yxtype5".
        GetDictionaryString(new string[] { "code", "yxtype" }, new string[] { wxlogincode, 5.ToString() });
       
        string sign = publickey + timespan + nonce + parameter + privatekey;
        MD5 md5Hash1 = MD5.Create();
        byte[] bs1 = Encoding.UTF8.GetBytes(sign);
        byte[] hs1 = md5Hash1.ComputeHash(bs1);
        StringBuilder stb1 = new StringBuilder();

        foreach (byte b in hs1)
        {
            stb1.Append(b.ToString("X2"));
        }
        sign = stb1.ToString();
        url = theURL + url+"?code="+ wxlogincode + "&yxtype=" + 5.ToString();
        UnityWebRequest request = UnityWebRequest.Get(url);
        request.SetRequestHeader("secretid", publickey);
        request.SetRequestHeader("timespan", timespan);//时间戳
        request.SetRequestHeader("nonce", nonce);//随机串
        request.SetRequestHeader("sign", sign);
        //发送请求并等待返回结果
        yield return request.SendWebRequest();
        // No request.result check is made here; a failed request falls through to ParseResult,
        // which turns missing or non-JSON text into code 0.
        string message = request.downloadHandler.text;
        Debug.Log("微信登录" + message);
        JObject loginresultresult = ParseResult(message, request.error);
        code = int.Parse(loginresultresult["code"].ToString());
        string codemessage = loginresultresult["message"].ToString();
       
        if (code == 200)
        {
            iswx = true;
            token = loginresultresult["data"]["token"].ToString();
            openid= loginresultresult["data"]["openid"].ToString();
            UnitySingleton<ADHTTP>.Instance.SetToken(token);

            Debug.Log("openid:::"+openid);

            // A Wx login is not finished until the adult check passes; data loading waits for
            // GetModelAntiobsession or the real-name callbacks.
            StartCoroutine(GetModelAntiobsession(getmodelantiobsession));
        }
        else
        {
            openid = "";
            Debug.Log("登录失败");
            // The failure message is shown through TiXianLose, the same dialog the withdrawal flow
            // uses.
            gameManager.TiXianLose(codemessage);
            gameManager.CloseLoad();
        }
    }
    #endregion
    #region 游客登录
    /// <summary>
    /// Asks the Android activity for device identifiers, which come back through
    /// CallbackVisitorsLogin.
    /// </summary>
    public void VisitorsLogin()
    {
        Debug.Log("游客登录");
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject ajc = jc.GetStatic<AndroidJavaObject>("currentActivity");
        ajc.Call("VisitorsLogin");
    }
    public void CallbackVisitorsLogin(string macandandroidid)
    {
        // Only the text before the first comma is used, as mac; "aa:bb,xyz" gives "aa:bb". Input
        // without a comma makes IndexOf return -1, and Substring then throws.
        int centerIndex = macandandroidid.IndexOf(",");
        mac = macandandroidid.Substring(0, centerIndex);
        Debug.Log("游客登录回调成功" + macandandroidid + ":::" + mac + ":::" + androidid);
       
        StartCoroutine(VisitorLogin(getvisitorslogin));
    }
    IEnumerator VisitorLogin(string url)
    {
        gameManager.OpenLoad();
        this.timespan = ((DateTime.Now.ToUniversalTime().Ticks - new DateTime(1970, 1, 1, 0, 0, 0).Ticks) / TimeSpan.TicksPerSecond).ToString();
        nonce = Guid.NewGuid().ToString();
        // Sorted, the signed parameter is "androidid" followed by "mac", each with its value.
        GetDictionaryString(new string[] { "mac","androidid"}, new string[] { mac, androidid });
        sign = publickey + timespan + nonce + parameter + privatekey;
        MD5 md5Hash1 = MD5.Create();
        byte[] bs1 = Encoding.UTF8.GetBytes(sign);
        byte[] hs1 = md5Hash1.ComputeHash(bs1);
        StringBuilder stb1 = new StringBuilder();

        foreach (byte b in hs1)
        {
            stb1.Append(b.ToString("X2"));
        }
        sign = stb1.ToString();
        Dictionary<string, string> headers = new Dictionary<string, string>();
        headers["secretid"] = publickey;
        headers["timespan"] = timespan;//时间戳
        headers["nonce"] = nonce;//随机串
        headers["sign"] = sign;
        // androidid and mac are sent three ways: inside the signature, as extra headers, and in
        // the query string.
        headers["androidid"] = androidid;
        headers["mac"] = mac;
        string furl = theURL + url + "?mac=" + mac + "&androidid=" + androidid;
        WWW www = new WWW(furl, null, headers);
        yield return www;
        if (www.isDone)
        {
            string loginresult = www.text;
            Debug.Log("游客登录"+loginresult);
            JObject loginresultresult = ParseResult(loginresult, www.error);
            string value = loginresultresult["code"].ToString();
            string value1 = loginresultresult["message"].ToString();
            code = int.Parse(value);
            if (code == 200)
            {
                Debug.Log("游客登录成功");
                token = loginresultresult["data"]["token"].ToString();
                UnitySingleton<ADHTTP>.Instance.SetToken(token);
                gameManager.CloseLoad();
                gameManager.LoginSuccess();

                StartCoroutine(OnGetAnswer(getAnswer));//获取题目
                StartCoroutine(OnGetUserbasic(getUserbasic));//获取个人用户数据
                StartCoroutine(OnGetListTaskLibraryBytoday(getListTaskLibraryBytoday));//获取今日任务列表
                StartCoroutine(OnGetlisttasklibraryByaccu(getlisttasklibraryByaccu));//获取累积任务列表
                StartCoroutine(GetlistSpeedDial(getlistSpeedDial));//获取光圈跑马灯数组
                StartCoroutine(GetlistRanklistDaily(getlistRanklist));//获取日常排行榜
                StartCoroutine(GetlistRanklistAll(getlistRanklist));//获取累计排行榜
            }
            else
            {
                Debug.Log("游客登录失败");
                // Failure closes the overlay but shows no message.
                gameManager.CloseLoad();
            }
            www.Dispose();
        }
    }
    #endregion
    #region 请求题目
    public void GetAnswer()
    {
        StartCoroutine(OnGetAnswer(getAnswer));
    }
    IEnumerator OnGetAnswer(string url)
    {
        // Each new batch starts answering from the first question.
        currentanswer = 0;//当前题目id
        string timespan = ((DateTime.Now.ToUniversalTime().Ticks - new DateTime(1970, 1, 1, 0, 0, 0).Ticks) / TimeSpan.TicksPerSecond).ToString();
        string nonce = Guid.NewGuid().ToString();

        // Page size 100 fits theanswer's 100 slots, and choose and thecachecode's 200 slots at two
        // options per question.
        GetDictionaryString(new string[] { "pageSize" }, new string[] { 100.ToString() });
        string sign = publickey + timespan + nonce + parameter + privatekey;

        sign = Encryption(sign);
        url = theURL + url + "?pageSize=" + 100.ToString();
        UnityWebRequest request = UnityWebRequest.Get(url);
        request.SetRequestHeader("Authorization", "Bearer " + token);//加入账户上下文，非常重要 
        request.SetRequestHeader("secretid", publickey);
        request.SetRequestHeader("timespan", timespan);
        request.SetRequestHeader("nonce", nonce);
        request.SetRequestHeader("sign", sign);

        yield return request.SendWebRequest();
       

        // Connection and protocol errors are only logged; no GameManager method is called, so the
        // screen is not told.
        if (request.result == UnityWebRequest.Result.ConnectionError || request.result == UnityWebRequest.Result.ProtocolError)
        {
            Debug.Log(request.error);
        }
        else
        {
            string result = request.downloadHandler.text;
            Debug.Log("获取题目" + result);
            JObject getAnswerresults = (JObject)JsonConvert.DeserializeObject(result);
            string value = getAnswerresults["code"].ToString();
            string value1 = getAnswerresults["message"].ToString();
            code = int.Parse(value);
            if (code == 200)
            {
                gameManager.GetHttpOK();
                JArray getAnswerJsonArray = JArray.Parse(getAnswerresults["data"]["mlist"].ToString());
                for (int i = 0; i < getAnswerJsonArray.Count; i++)
                {
                    JObject getAnswerJsonArray1 = JObject.Parse(getAnswerJsonArray[i].ToString());
                    theanswer[i] = getAnswerJsonArray1["content"].ToString();

                    sappid[i] = getAnswerJsonArray1["appid"].ToString();
                    ptype[i] = int.Parse(getAnswerJsonArray1["ptype"].ToString());

                    JArray getAnswerJsonArray2 = JArray.Parse(getAnswerJsonArray1["listoption"].ToString());
                    for (int j = 0; j < getAnswerJsonArray2.Count; j++)
                    {
                        JObject getAnswerJsonArray3 = JObject.Parse(getAnswerJsonArray2[j].ToString());
                        // The index i*2+j holds only while each question has at most two options;
                        // a third option would overwrite the next question's first slot.
                        choose[i * 2 + j] = getAnswerJsonArray3["answer"].ToString();
                        choosecontent[i * 2 + j] = getAnswerJsonArray3["content"].ToString();//ABCD选项
                        thecachecode[i * 2 + j] = getAnswerJsonArray3["cachecode"].ToString();
                        

                    }
                }

                // Called after the whole batch is copied, so UpdateAnswer sees every question at
                // once.
                gameManager.UpdateAnswer();
            }
            else
            {
                Debug.Log("获取题目失败" + value1);
                gameManager.GetError();

            }
        }

    }
    #endregion
    #region 获取用户信息
    /// <summary>
    /// Has no query parameters, so the signature leaves out parameter entirely.
    /// </summary>
    IEnumerator OnGetUserbasic(string url)
    {
        this.timespan = ((DateTime.Now.ToUniversalTime().Ticks - new DateTime(1970, 1, 1, 0, 0, 0).Ticks) / TimeSpan.TicksPerSecond).ToString();
        nonce = Guid.NewGuid().ToString();

        string sign = publickey + timespan + nonce + privatekey;
        sign = Encryption(sign);

        url = theURL + url;
        UnityWebRequest request = UnityWebRequest.Get(url);
        request.SetRequestHeader("Authorization", "Bearer " + token);//加入账户上下文，非常重要 
        request.SetRequestHeader("secretid", publickey);
        request.SetRequestHeader("timespan", timespan);
        request.SetRequestHeader("nonce", nonce);
        request.SetRequestHeader("sign", sign);

        yield return request.SendWebRequest();
        if (request.result == UnityWebRequest.Result.ConnectionError || request.result == UnityWebRequest.Result.ProtocolError)
        {
            Debug.Log(request.error);
        }
        else
        {
            string result = request.downloadHandler.text;
            Debug.Log("获取用户信息" + result);
            JObject getUserbasicresult = (JObject)JsonConvert.DeserializeObject(result);
            string value = getUserbasicresult["code"].ToString();
            string value1 = getUserbasicresult["message"].ToString();
            code = int.Parse(value);
            if (code == 200)
            {
                theheadimg = getUserbasicresult["data"]["headimg"].ToString();
                thenickname = getUserbasicresult["data"]["nickname"].ToString();
                theappid = getUserbasicresult["data"]["appid"].ToString();
                thelevel = getUserbasicresult["data"]["level"].ToString();
                thecorrectamount = getUserbasicresult["data"]["correctamount"].ToString();
                thedifferamount = getUserbasicresult["data"]["differamount"].ToString();
                theseriesamount = getUserbasicresult["data"]["seriesamount"].ToString();
                thetotalamount = getUserbasicresult["data"]["totalamount"].ToString();
                thetotalprice = getUserbasicresult["data"]["totalprice"].ToString();
                thetodaytrueamount= getUserbasicresult["data"]["todaytrueamount"].ToString();
                thetodayamount = getUserbasicresult["data"]["todayamount"].ToString();
                theaccuamount= getUserbasicresult["data"]["accuamount"].ToString();
                // These int.Parse, bool.Parse and Convert.ToSingle calls throw if the server sends
                // a missing or non-numeric field.
                txamount= int.Parse(getUserbasicresult["data"]["txamount"].ToString());
                lasttime = Convert.ToSingle(getUserbasicresult["data"]["lasttime"].ToString());
                danqianprice = int.Parse(getUserbasicresult["data"]["danqianprice"].ToString());
                isxinshou = bool.Parse(getUserbasicresult["data"]["isxinshou"].ToString());
                logdays= int.Parse(getUserbasicresult["data"]["logdays"].ToString());
                nextlvamount= int.Parse(getUserbasicresult["data"]["nextamount"].ToString());

                // Refreshes the UI after all fields are set; the head image download starts last
                // and updates both RawImages later.
                gameManager.LoadInfor();
                gameManager.JudgeWithdrawal();
                StartCoroutine(UpdateHeadimg(theheadimg));
            }
            else
            {
                Debug.Log("用户信息获取失败" + value1);
            }
        }

    }
    /// <summary>
    /// Loads the URL as an image with no signing headers, and puts the same texture on both avatar
    /// slots.
    /// </summary>
    IEnumerator UpdateHeadimg(string url)
    {
        WWW www = new WWW(url);
        yield return www;
        if (www.isDone)
        {
            Debug.Log(url+"更新头像" + www.text);
            headimage_my.texture = www.texture;
            headimage.texture = www.texture;
            www.Dispose();
        }
    }
    #endregion
    #region 请求今日任务
    public void OnGetListTaskLibraryBytoday()
    {
        StartCoroutine(OnGetListTaskLibraryBytoday(getListTaskLibraryBytoday));
    }
    /// <summary>
    /// Copies each daily task's "isfinnish" text into todayIsPull in list order.
    /// </summary>
    IEnumerator OnGetListTaskLibraryBytoday(string url)
    {
      
        this.timespan = ((DateTime.Now.ToUniversalTime().Ticks - new DateTime(1970, 1, 1, 0, 0, 0).Ticks) / TimeSpan.TicksPerSecond).ToString();
        nonce = Guid.NewGuid().ToString();

        string sign = publickey + timespan + nonce + privatekey;
        sign = Encryption(sign);

        url = theURL + url;
        UnityWebRequest request = UnityWebRequest.Get(url);
        request.SetRequestHeader("Authorization", "Bearer " + token);//加入账户上下文，非常重要 
        request.SetRequestHeader("secretid", publickey);
        request.SetRequestHeader("timespan", timespan);
        request.SetRequestHeader("nonce", nonce);
        request.SetRequestHeader("sign", sign);

        yield return request.SendWebRequest();

        if (request.result == UnityWebRequest.Result.ConnectionError || request.result == UnityWebRequest.Result.ProtocolError)
        {
            Debug.Log(request.error);
        }
        else
        {
            string result = request.downloadHandler.text;
            Debug.Log("今日任务列表" + result);
            JObject getListTaskLibraryresult = (JObject)JsonConvert.DeserializeObject(result);
            string value = getListTaskLibraryresult["code"].ToString();
            string value1 = getListTaskLibraryresult["message"].ToString();
            code = int.Parse(value);
            if (code == 200)
            {
                JArray getListTaskLibraryJsonArray = JArray.Parse(getListTaskLibraryresult["data"]["mlist"].ToString());
                // Resetting the index makes every refresh overwrite slots from 0, rather than
                // appending past the two slots.
                ispull = 0;
                for (int i = 0; i < getListTaskLibraryJsonArray.Count; i++)
                {
                    JObject getListTaskLibraryJsonArray1 = JObject.Parse(getListTaskLibraryJsonArray[i].ToString());
                    todayIsPull[ispull] = getListTaskLibraryJsonArray1["isfinnish"].ToString();
                    ispull++;
                }
            }
            else
            {
                Debug.Log("获取今日任务失败" + value1);

            }
        }

    }
    #endregion
    #region 请求累积任务
    public void OnGetlisttasklibraryByaccu()
    {
        StartCoroutine(OnGetlisttasklibraryByaccu(getlisttasklibraryByaccu));
    }
    /// <summary>
    /// Page size 10 matches the ten-slot parallel arrays for accumulated tasks.
    /// </summary>
    IEnumerator OnGetlisttasklibraryByaccu(string url)
    {
        this.timespan = ((DateTime.Now.ToUniversalTime().Ticks - new DateTime(1970, 1, 1, 0, 0, 0).Ticks) / TimeSpan.TicksPerSecond).ToString();
        nonce = Guid.NewGuid().ToString();

        GetDictionaryString(new string[] { "pageSize" }, new string[] { 10.ToString() });
        string sign = publickey + timespan + nonce + parameter + privatekey;

        sign = Encryption(sign);
        url = theURL + url + "?pageSize=" + 10.ToString();
        UnityWebRequest request = UnityWebRequest.Get(url);
        request.SetRequestHeader("Authorization", "Bearer " + token);//加入账户上下文，非常重要 
        request.SetRequestHeader("secretid", publickey);
        request.SetRequestHeader("timespan", timespan);
        request.SetRequestHeader("nonce", nonce);
        request.SetRequestHeader("sign", sign);


        yield return request.SendWebRequest();

        if (request.result == UnityWebRequest.Result.ConnectionError || request.result == UnityWebRequest.Result.ProtocolError)
        {
            Debug.Log(request.error);
        }
        else
        {
            string result = request.downloadHandler.text;
            Debug.Log("累计任务列表" + result);
            JObject accutaskresults = (JObject)JsonConvert.DeserializeObject(result);
            string value = accutaskresults["code"].ToString();
            string value1 = accutaskresults["message"].ToString();
            code = int.Parse(value);
            if (code == 200)
            {
                JArray accutaskJsonArray = JArray.Parse(accutaskresults["data"]["mlist"].ToString());
                for (int i = 0; i < accutaskJsonArray.Count; i++)
                {
                    JObject accutaskJsonArray1 = JObject.Parse(accutaskJsonArray[i].ToString());

                    tid[i] = int.Parse(accutaskJsonArray1["tid"].ToString());
                    taskamount[i] = int.Parse(accutaskJsonArray1["amount"].ToString());
                    taskorderid[i] = accutaskJsonArray1["orderid"].ToString();
                    // bool.Parse accepts "True" or "False" in any case, which is what a JSON
                    // boolean token turns into as text.
                    taskisfinnish[i] = bool.Parse(accutaskJsonArray1["isfinnish"].ToString());
                    taskispull[i] = bool.Parse(accutaskJsonArray1["ispull"].ToString());
                    taskcachecode[i] = accutaskJsonArray1["cachecode"].ToString();
                    taskprice[i] = float.Parse(accutaskJsonArray1["price"].ToString());

                }
            }
            else
            {
             
                Debug.Log("获取累积任务失败"  );

            }
        }

    }
    #endregion
    #region 请求排行榜
    /// <summary>
    /// Reloads both rankings in parallel; they write separate fields, so the order in which they
    /// finish does not matter.
    /// </summary>
    public void UpdateRankList()
    {
        StartCoroutine(GetlistRanklistDaily(getlistRanklist));
        StartCoroutine(GetlistRanklistAll(getlistRanklist));
    }
    IEnumerator GetlistRanklistDaily(string url)
    {

        this.timespan = ((DateTime.Now.ToUniversalTime().Ticks - new DateTime(1970, 1, 1, 0, 0, 0).Ticks) / TimeSpan.TicksPerSecond).ToString();
        nonce = Guid.NewGuid().ToString();
        // ptype 1 fills the daily fields; GetlistRanklistAll sends ptype 2 for the all-time
        // fields.
        GetDictionaryString(new string[] { "currentPage","pageSize","ptype" }, new string[] {"1", "10", "1" });
        string sign = publickey + timespan + nonce + parameter + privatekey;
        sign = Encryption(sign);
        // Numbers are appended to the URL here, but the signature used the strings "1", "10" and
        // "1"; both spell the same text.
        url = theURL + url + "?currentPage=" + 1 + "&pageSize=" + 10 +"&ptype=" + 1;
        UnityWebRequest request = UnityWebRequest.Get(url);
        request.SetRequestHeader("Authorization", "Bearer " + token);//加入账户上下文，非常重要 
        request.SetRequestHeader("secretid", publickey);
        request.SetRequestHeader("timespan", timespan);
        request.SetRequestHeader("nonce", nonce);
        request.SetRequestHeader("sign", sign);


        yield return request.SendWebRequest();

        if (request.result == UnityWebRequest.Result.ConnectionError || request.result == UnityWebRequest.Result.ProtocolError)
        {
            Debug.Log(request.error);
        }
        else
        {
            string result = request.downloadHandler.text;
            Debug.Log("今日排行榜" + result);
            JObject ranklistresults = (JObject)JsonConvert.DeserializeObject(result);
            string value = ranklistresults["code"].ToString();
            string value1 = ranklistresults["message"].ToString();
            code = int.Parse(value);
            if (code == 200)
            {
                // The player's own rank is kept as text alongside the top list.
                rankdaily= ranklistresults["data"]["rank"].ToString();
                JArray ranklistJsonArray = JArray.Parse(ranklistresults["data"]["mlist"].ToString());
                for (int i = 0; i < ranklistJsonArray.Count; i++)
                {
                    JObject ranklistJsonArray1 = JObject.Parse(ranklistJsonArray[i].ToString());
                    ranklistnametoday[i]=ranklistJsonArray1["username"].ToString();
                    ranklistamounttoday[i] = ranklistJsonArray1["amount"].ToString();
                }
            }
            else
            {
                Debug.Log("获取今日排行榜失败" + value1);

            }
        }

    }
    IEnumerator GetlistRanklistAll(string url)
    {

        this.timespan = ((DateTime.Now.ToUniversalTime().Ticks - new DateTime(1970, 1, 1, 0, 0, 0).Ticks) / TimeSpan.TicksPerSecond).ToString();
        nonce = Guid.NewGuid().ToString();

        GetDictionaryString(new string[] { "currentPage", "pageSize", "ptype" }, new string[] { "1", "10", "2" });
        string sign = publickey + timespan + nonce + parameter + privatekey;

        sign = Encryption(sign);
        url = theURL + url + "?currentPage=" + 1 + "&pageSize=" + 10+ "&ptype=" + 2;
        UnityWebRequest request = UnityWebRequest.Get(url);
        request.SetRequestHeader("Authorization", "Bearer " + token);//加入账户上下文，非常重要 
        request.SetRequestHeader("secretid", publickey);
        request.SetRequestHeader("timespan", timespan);
        request.SetRequestHeader("nonce", nonce);
        request.SetRequestHeader("sign", sign);

        yield return request.SendWebRequest();

        if (request.result == UnityWebRequest.Result.ConnectionError || request.result == UnityWebRequest.Result.ProtocolError)
        {
            Debug.Log(request.error);
        }
        else
        {
            string result = request.downloadHandler.text;
            Debug.Log("累计排行榜" + result);
            JObject ranklistresults = (JObject)JsonConvert.DeserializeObject(result);
            string value = ranklistresults["code"].ToString();
            string value1 = ranklistresults["message"].ToString();
            code = int.Parse(value);
            if (code == 200)
            {
                rankall = ranklistresults["data"]["rank"].ToString();
                JArray ranklistJsonArray = JArray.Parse(ranklistresults["data"]["mlist"].ToString());
                for (int i = 0; i < ranklistJsonArray.Count; i++)
                {
                    JObject ranklistJsonArray1 = JObject.Parse(ranklistJsonArray[i].ToString());
                    ranklistnameall[i] = ranklistJsonArray1["username"].ToString();
                    ranklistamountall[i] = ranklistJsonArray1["amount"].ToString();
                }
            }
            else
            {
                Debug.Log("获取累计任务排行榜失败" + value1);

            }
        }

    }
    #endregion
    #region 请求光圈跑马灯数据
    /// <summary>
    /// Loads the prize amounts shown on the speed-dial grid; a failure or a non-200 code leaves the
    /// earlier amounts in place.
    /// </summary>
    IEnumerator GetlistSpeedDial(string url)
    {
        this.timespan = ((DateTime.Now.ToUniversalTime().Ticks - new DateTime(1970, 1, 1, 0, 0, 0).Ticks) / TimeSpan.TicksPerSecond).ToString();
        nonce = Guid.NewGuid().ToString();
        string sign = publickey + timespan + nonce + privatekey;
        sign = Encryption(sign);
        url = theURL + url;
        UnityWebRequest request = UnityWebRequest.Get(url);
        request.SetRequestHeader("Authorization", "Bearer " + token);//加入账户上下文，非常重要 
        request.SetRequestHeader("secretid", publickey);
        request.SetRequestHeader("timespan", timespan);
        request.SetRequestHeader("nonce", nonce);
        request.SetRequestHeader("sign", sign);

        yield return request.SendWebRequest();

        if (request.result == UnityWebRequest.Result.ConnectionError || request.result == UnityWebRequest.Result.ProtocolError)
        {
            Debug.Log(request.error);
        }
        else
        {
            string result = request.downloadHandler.text;
            Debug.Log("九宫格转盘" + result);
            JObject speeddialresults = (JObject)JsonConvert.DeserializeObject(result);
            string value = speeddialresults["code"].ToString();
            string value1 = speeddialresults["message"].ToString();
            code = int.Parse(value);
            if (code == 200)
            {
                JArray speeddialJsonArray = JArray.Parse(speeddialresults["data"]["mlist"].ToString());
                for (int i = 0; i < speeddialJsonArray.Count; i++)
                {
                    JObject speeddialJsonArray1 = JObject.Parse(speeddialJsonArray[i].ToString());
                    // More than eight entries would overflow rewardprice's eight slots.
                    rewardprice[i] = speeddialJsonArray1["price"].ToString();
                }
            }
        }

    }
    #endregion
    #region 光圈跑马灯领取奖励
    public void GetSpeedDial()
    {
        StartCoroutine(GetSpeedDial(getSpeedDial));
    }
    /// <summary>
    /// Claims a speed-dial prize with no parameters and records the amount won, the new total and
    /// the distance to withdrawal.
    /// </summary>
    IEnumerator GetSpeedDial(string url)
    {
        this.timespan = ((DateTime.Now.ToUniversalTime().Ticks - new DateTime(1970, 1, 1, 0, 0, 0).Ticks) / TimeSpan.TicksPerSecond).ToString();
        nonce = Guid.NewGuid().ToString();
        string sign = publickey + timespan + nonce + privatekey;
        sign = Encryption(sign);//32位大写

        Dictionary<string, string> headers = new Dictionary<string, string>();
        headers["Authorization"] = "Bearer " + token;//加入账户上下文，非常重要 
        headers["secretid"] = publickey;
        headers["timespan"] = timespan;//时间戳
        headers["nonce"] = nonce;//随机串
        headers["sign"] = sign;

        string furl = theURL + url;
        WWW www = new WWW(furl, null, headers);
        yield return www;
        if (www.isDone)
        {
            string message = www.text;
            Debug.Log("九宫格抽奖" + message);
            JObject speeddialresults = ParseResult(message, www.error);
            // The status is compared as text, so ParseResult's fallback of 0 simply skips the
            // update.
            if (speeddialresults["code"].ToString() == "200")
            {
                horseracelampreward = Convert.ToSingle(speeddialresults["data"]["price"].ToString());
                thetotalprice = speeddialresults["data"]["totalprice"].ToString();
                txamount = int.Parse(speeddialresults["data"]["txamount"].ToString());
            }
            www.Dispose();
        }
        // Runs whether or not the claim succeeded, so after a failure Updatereward shows the
        // previous horseracelampreward.
        gameManager.Updatereward();
    }

    public void GetDial()
    {
        StartCoroutine(GetDial(getDial));
    }
    /// <summary>
    /// Daily turntable claim; on success it keeps the returned total in turntablereward.
    /// </summary>
    IEnumerator GetDial(string url)
    {
        this.timespan = ((DateTime.Now.ToUniversalTime().Ticks - new DateTime(1970, 1, 1, 0, 0, 0).Ticks) / TimeSpan.TicksPerSecond).ToString();
        nonce = Guid.NewGuid().ToString();
        string sign = publickey + timespan + nonce + privatekey;

        /*****MD5加密*****/
        MD5 md5Hash1 = MD5.Create();
        byte[] bs1 = Encoding.UTF8.GetBytes(sign);
        byte[] hs1 = md5Hash1.ComputeHash(bs1);
        StringBuilder stb1 = new StringBuilder();

        foreach (byte b in hs1)
        {
            stb1.Append(b.ToString("X2"));
        }
        /******************/
        sign = stb1.ToString();

        Dictionary<string, string> headers = new Dictionary<string, string>();
        headers["Authorization"] = "Bearer " + token;//加入账户上下文，非常重要 
        headers["secretid"] = publickey;
        headers["timespan"] = timespan;//时间戳
        headers["nonce"] = nonce;//随机串
        headers["sign"] = sign;

        string furl = theURL + url;
        WWW www = new WWW(furl, null, headers);
        yield return www;
        if (www.isDone)
        {
            string message = www.text;
            Debug.Log(message);
            JObject dialresults = ParseResult(message, www.error);
            if (dialresults["code"].ToString() == "200")
            {
                turntablereward = Convert.ToSingle(dialresults["data"]["totalprice"].ToString());
            }
            www.Dispose();
        }

        // Called on every outcome, like Updatereward in GetSpeedDial.
        gameManager.UpdateDailyReward();
    }
    #endregion

    #region 领取答题奖励

    /// <summary>
    /// JudgeOid1 and JudgeOid2 submit the first or second option of the current question; for
    /// currentanswer 3 they read thecachecode[6] or thecachecode[7].
    /// </summary>
    public void JudgeOid1()
    {
        thecache= thecachecode[currentanswer * 2];
        StartCoroutine(AddpullYxquestion(postaddpullYxquestion));
        
    }
    public void JudgeOid2()
    {
       thecache= thecachecode[currentanswer * 2 + 1];
        StartCoroutine(AddpullYxquestion(postaddpullYxquestion));
    }

    IEnumerator AddpullYxquestion(string url)
    {

        this.timespan = ((DateTime.Now.ToUniversalTime().Ticks - new DateTime(1970, 1, 1, 0, 0, 0).Ticks) / TimeSpan.TicksPerSecond).ToString();
        nonce = Guid.NewGuid().ToString();
        // Sorted, the signed parameter is cachecode, ptype and sappid with the current question's
        // values.
        GetDictionaryString(new string[] { "sappid", "ptype", "cachecode" }, new string[] { sappid[currentanswer], ptype[currentanswer].ToString(), thecache });
        // this.parameter is needed because the local dictionary below has the same name.
        string sign = publickey + timespan + nonce + this.parameter + privatekey;
        sign = Encryption(sign);
        // The form posts the same three values that were signed.
        Dictionary<string, string> parameter = new Dictionary<string, string>();
        parameter.Add("sappid", sappid[currentanswer]);
        parameter.Add("ptype", ptype[currentanswer].ToString());
        parameter.Add("cachecode", thecache);
        url = theURL + url;

        UnityWebRequest request = UnityWebRequest.Post(url, parameter);
        /*****以下为添加网络请求头信息***/
        request.SetRequestHeader("Authorization", "Bearer " + token);//加入账户上下文，非常重要 
        request.SetRequestHeader("secretid", publickey);
        request.SetRequestHeader("timespan", timespan);
        request.SetRequestHeader("nonce", nonce);
        request.SetRequestHeader("sign", sign);

        yield return request.SendWebRequest();

        if (request.result == UnityWebRequest.Result.ConnectionError || request.result == UnityWebRequest.Result.ProtocolError)
        {
            Debug.Log(request.error);
        }
        else
        {
            string result = request.downloadHandler.text;
            Debug.Log("提交问题" + result);
            JObject questionresults = (JObject)JsonConvert.DeserializeObject(result);
            string value = questionresults["code"].ToString();
            string value1 = questionresults["message"].ToString();
            code = int.Parse(value);
            if (code == 200)
            {
                thetotalprice = questionresults["data"]["totalprice"].ToString();
                // This order ID is what KTGuangGao later posts to claim the ad reward for this
                // answer.
                answerorderid = questionresults["data"]["orderid"].ToString();
                thelevel = questionresults["data"]["lv"].ToString();
                logdays= int.Parse(questionresults["data"]["logdays"].ToString());
                gameManager.UpdateLevel();
            }
            else
            {
                Debug.Log("提交问题失败" );

            }
        }
    }
    #endregion
    #region 领取日常任务和累积任务奖励
    //领取任务
    public void AddpullTaskLibrary()
    {
        // Accumulated claims always use the first task's report code with type 3.
        taskcachecodetoday = taskcachecode[0];
        taskptypetoday = 3;
        StartCoroutine(AddpullTasklibrary(postaddpullTasklibrary));
    }
    //领取日常任务
    public void AddDailypullTaskLibrary()
    {
        // Convert.ToBoolean returns false for a null string, so before the daily list loads, the
        // first task is claimed.
        if (Convert.ToBoolean(todayIsPull[0]))
        {
            // When the first daily task is already marked done, the second one is claimed with
            // code "2".
            currtid = 2;
            taskcachecodetoday = "2";
            taskptypetoday = 2;
        }
        else
        {
            currtid = 1;
            taskcachecodetoday = "1";
            taskptypetoday = 2;
        }
        StartCoroutine(AddpullTasklibrary(postaddpullTasklibrary));
        Debug.Log("领取" + currtid);
    }
    /// <summary>
    /// Shared by daily and accumulated claims; the caller chooses the code and type through
    /// taskcachecodetoday and taskptypetoday before starting it.
    /// </summary>
    IEnumerator AddpullTasklibrary(string url)
    {
        this.timespan = ((DateTime.Now.ToUniversalTime().Ticks - new DateTime(1970, 1, 1, 0, 0, 0).Ticks) / TimeSpan.TicksPerSecond).ToString();
        nonce = Guid.NewGuid().ToString();
        // Sorted, the signed parameter is cachecode then ptype.
        GetDictionaryString(new string[] { "cachecode", "ptype" }, new string[] { taskcachecodetoday, taskptypetoday.ToString() });
        string sign = publickey + timespan + nonce + this.parameter + privatekey;
        sign = Encryption(sign);
        Dictionary<string, string> parameter = new Dictionary<string, string>();
        parameter.Add("cachecode", taskcachecodetoday);
        parameter.Add("ptype", taskptypetoday.ToString());
        url = theURL + url;

        UnityWebRequest request = UnityWebRequest.Post(url, parameter);
        /*****以下为添加网络请求头信息***/

        request.SetRequestHeader("Authorization", "Bearer " + token);//加入账户上下文，非常重要 
        request.SetRequestHeader("secretid", publickey);
        request.SetRequestHeader("timespan", timespan);
        request.SetRequestHeader("nonce", nonce);
        request.SetRequestHeader("sign", sign);

        yield return request.SendWebRequest();

        if (request.result == UnityWebRequest.Result.ConnectionError || request.result == UnityWebRequest.Result.ProtocolError)
        {
            Debug.Log(request.error);
        }
        else
        {
            string result = request.downloadHandler.text;
            Debug.Log("看广告领奖" + result);
            JObject taskresults = (JObject)JsonConvert.DeserializeObject(result);
            string value = taskresults["code"].ToString();
            string value1 = taskresults["message"].ToString();
            code = int.Parse(value);

            if (code == 200)
            {
                thetotalprice = taskresults["data"]["totalprice"].ToString();
              
                Debug.Log("领取任务成功");
                // Both task lists are requested again, but UpdateTaskReward runs right away, so it
                // sees the new total and the old task arrays until those requests return.
                OnGetlisttasklibraryByaccu();
                OnGetListTaskLibraryBytoday();
                gameManager.UpdateTaskReward();
            }
            else
            {
                AndroidMgr.ShowAndroidMessage(value1);

            }
        }
    }
    #endregion
    #region 回给APP领取任务
    /// <summary>
    /// Dispatches a finished reward action by gameManager.rewardtype; values outside 1 to 5 do
    /// nothing.
    /// </summary>
    public void CallBackReward()
    {
        switch (gameManager.rewardtype)
        {
            case 1:
                StartCoroutine(KTQiPao(ktqipao));
                break;
            case 2:
                AddpullTaskLibrary();
                break;
            case 3:
                StartCoroutine(KTGuangGao(ktguanggao));
                break;
            case 4:
                StartCoroutine(FuHuoLianDui(fuhuoliandui));
                break;
            case 5:
                // StartHorseRaceLamp is called before the claim returns; the won amount arrives
                // later through Updatereward.
                StartCoroutine(GetSpeedDial(getSpeedDial));//获取领取金额
                gameManager.StartHorseRaceLamp();
                break;
        }
    }
    public void KTguanggao()
    {
        StartCoroutine(KTGuangGao(ktguanggao));
    }
    /// <summary>
    /// Signs and posts the order ID from the last answer submission; a non-200 response has no else
    /// branch and is not reported to the player.
    /// </summary>
    IEnumerator KTGuangGao(string url)
    {
        string timespan = ((DateTime.Now.ToUniversalTime().Ticks - new DateTime(1970, 1, 1, 0, 0, 0).Ticks) / TimeSpan.TicksPerSecond).ToString();
        string nonce = Guid.NewGuid().ToString();
        GetDictionaryString(new string[] { "orderid" }, new string[] { answerorderid });
        // sign is the shared field here, while timespan and nonce are locals; sign is sent before
        // the yield, so no other coroutine can change it first.
        sign = publickey + timespan + nonce + this.parameter + privatekey;
        sign = Encryption(sign);

        Debug.Log("订单号" + answerorderid);
        url = theURL + url;

        Dictionary<string, string> parameter = new Dictionary<string, string>();
        parameter.Add("orderid", answerorderid);

        UnityWebRequest request = UnityWebRequest.Post(url, parameter);
        /*****以下为添加网络请求头信息***/
        request.SetRequestHeader("Authorization", "Bearer " + token);//加入账户上下文，非常重要 
        request.SetRequestHeader("secretid", publickey);
        request.SetRequestHeader("timespan", timespan);
        request.SetRequestHeader("nonce", nonce);
        request.SetRequestHeader("sign", sign);

        yield return request.SendWebRequest();

        if (request.result == UnityWebRequest.Result.ConnectionError || request.result == UnityWebRequest.Result.ProtocolError)
        {
            Debug.Log(request.error);
        }
        else
        {
            string result = request.downloadHandler.text;
            Debug.Log("看广告领奖" + result);
            JObject guanggaoresults = (JObject)JsonConvert.DeserializeObject(result);
            string value = guanggaoresults["code"].ToString();
            string value1 = guanggaoresults["message"].ToString();
            code = int.Parse(value);

            if (code == 200)
            {
                Debug.Log("领取成功");
                float getprice = float.Parse(guanggaoresults["data"]["price"].ToString());
                // The granted price is passed on so GameManager can continue the quiz with the
                // amount.
                gameManager.ContinueBackAnswer(getprice);
            }

        }

    }
    public void KTQipao()
    {
        StartCoroutine(KTQiPao(ktqipao));
    }
    /// <summary>
    /// The bubble red-packet claim posts an empty form, so the signature has no parameter part.
    /// </summary>
    IEnumerator KTQiPao(string url)
    {
        string timespan = ((DateTime.Now.ToUniversalTime().Ticks - new DateTime(1970, 1, 1, 0, 0, 0).Ticks) / TimeSpan.TicksPerSecond).ToString();
        string nonce = Guid.NewGuid().ToString();
        sign = publickey + timespan + nonce + privatekey;
        sign = Encryption(sign);

        url = theURL + url;

        Dictionary<string, string> parameter = new Dictionary<string, string>();

        UnityWebRequest request = UnityWebRequest.Post(url, parameter);
        /*****以下为添加网络请求头信息***/
        request.SetRequestHeader("Authorization", "Bearer " + token);//加入账户上下文，非常重要 
        request.SetRequestHeader("secretid", publickey);
        request.SetRequestHeader("timespan", timespan);
        request.SetRequestHeader("nonce", nonce);
        request.SetRequestHeader("sign", sign);

        yield return request.SendWebRequest();

        if (request.result == UnityWebRequest.Result.ConnectionError || request.result == UnityWebRequest.Result.ProtocolError)
        {
            Debug.Log(request.error);
        }
        else
        {
            string result = request.downloadHandler.text;
            Debug.Log("气泡红包" + result);
            JObject qipaoresults = (JObject)JsonConvert.DeserializeObject(result);
            string value = qipaoresults["code"].ToString();
            string value1 = qipaoresults["message"].ToString();
            code = int.Parse(value);

            if (code == 200)
            {
                qipaoprice= float.Parse(qipaoresults["data"]["price"].ToString());
                gameManager.GetRedPaper();
            }
            else
            {
                Debug.Log("气泡红包领取失败");
                // Failures show the server's message in an Android dialog.
                AndroidMgr.ShowAndroidMessage(value1);
                
            }

        }

    }
    public void Tixian()
    {
        StartCoroutine(TiXian(tixian));
    }
    /// <summary>
    /// Requests a withdrawal of the fixed payprice.
    /// </summary>
    IEnumerator TiXian(string url)
    {
        Debug.Log("进入提现");
        payprice = 0.3f;
        string timespan = ((DateTime.Now.ToUniversalTime().Ticks - new DateTime(1970, 1, 1, 0, 0, 0).Ticks) / TimeSpan.TicksPerSecond).ToString();
        string nonce = Guid.NewGuid().ToString();
        // InvariantCulture keeps the amount as "0.3" in any locale, so the signed string and the
        // posted form match.
        GetDictionaryString(new string[] { "price" }, new string[] { payprice.ToString(CultureInfo.InvariantCulture) });
        sign = publickey + timespan + nonce + this.parameter + privatekey;
        sign = Encryption(sign);

        url = theURL + url;

        Dictionary<string, string> parameter = new Dictionary<string, string>();
        parameter.Add("price", payprice.ToString(CultureInfo.InvariantCulture));

        UnityWebRequest request = UnityWebRequest.Post(url, parameter);
        /*****以下为添加网络请求头信息***/
        request.SetRequestHeader("Authorization", "Bearer " + token);//加入账户上下文，非常重要 
        request.SetRequestHeader("secretid", publickey);
        request.SetRequestHeader("timespan", timespan);
        request.SetRequestHeader("nonce", nonce);
        request.SetRequestHeader("sign", sign);
        yield return request.SendWebRequest();

        if (request.result == UnityWebRequest.Result.ConnectionError || request.result == UnityWebRequest.Result.ProtocolError)
        {
            Debug.Log(request.error);
        }
        else
        {
            string result = request.downloadHandler.text;
            Debug.Log("提现" + result);
            JObject tixianresults = (JObject)JsonConvert.DeserializeObject(result);
            string value = tixianresults["code"].ToString();
            string value1 = tixianresults["message"].ToString();
            code = int.Parse(value);

            if (code == 200)
            {
                isxinshou = true;
                gameManager.JudgeWithdrawal();
                // The server's message is shown through TiXianLose on success as well as on
                // failure.
                gameManager.TiXianLose(value1);
            }
            else
            {
                gameManager.TiXianLose(value1);
                Debug.Log("提现失败");
            }

        }
    }
    /// <summary>
    /// Streak-revive claim with an empty form; on success, answering resumes with a reward of 0.
    /// </summary>
    IEnumerator FuHuoLianDui(string url)
    {
        
        string timespan = ((DateTime.Now.ToUniversalTime().Ticks - new DateTime(1970, 1, 1, 0, 0, 0).Ticks) / TimeSpan.TicksPerSecond).ToString();
        string nonce = Guid.NewGuid().ToString();
        sign = publickey + timespan + nonce + privatekey;
        sign = Encryption(sign);

        url = theURL + url;

        Dictionary<string, string> parameter = new Dictionary<string, string>();      

        UnityWebRequest request = UnityWebRequest.Post(url, parameter);
        /*****以下为添加网络请求头信息***/
        request.SetRequestHeader("Authorization", "Bearer " + token);//加入账户上下文，非常重要 
        request.SetRequestHeader("secretid", publickey);
        request.SetRequestHeader("timespan", timespan);
        request.SetRequestHeader("nonce", nonce);
        request.SetRequestHeader("sign", sign);

        yield return request.SendWebRequest();
        
        if (request.result == UnityWebRequest.Result.ConnectionError || request.result == UnityWebRequest.Result.ProtocolError)
        {
            Debug.Log(request.error);
        }
        else
        {
            string result = request.downloadHandler.text;
            Debug.Log("连对复活" + result);
            JObject fuhuoresults = (JObject)JsonConvert.DeserializeObject(result);
            string value = fuhuoresults["code"].ToString();
            string value1 = fuhuoresults["message"].ToString();
            code = int.Parse(value);

            if (code == 200)
            {  
                gameManager.ContinueBackAnswer(0);
            }
            else

            {
                Debug.Log("复活失败");
                AndroidMgr.ShowAndroidMessage(value1);
            }

        }

    }
    #endregion
    #region 获取是否成年
    /// <summary>
    /// Runs after a Wx login; ptype 5 matches the yxtype the Wx login sent.
    /// </summary>
    IEnumerator GetModelAntiobsession(string url)
    {
        this.timespan = ((DateTime.Now.ToUniversalTime().Ticks - new DateTime(1970, 1, 1, 0, 0, 0).Ticks) / TimeSpan.TicksPerSecond).ToString();
        nonce = Guid.NewGuid().ToString();

        GetDictionaryString(new string[] { "ptype" }, new string[] { 5.ToString() });
        string sign = publickey + timespan + nonce + parameter + privatekey;

        sign = Encryption(sign);
        url = theURL + url +"?ptype=" + 5;
        UnityWebRequest request = UnityWebRequest.Get(url);
        request.SetRequestHeader("Authorization", "Bearer " + token);//加入账户上下文，非常重要 
        request.SetRequestHeader("secretid", publickey);
        request.SetRequestHeader("timespan", timespan);
        request.SetRequestHeader("nonce", nonce);
        request.SetRequestHeader("sign", sign);
        yield return request.SendWebRequest();
        if (request.result == UnityWebRequest.Result.ConnectionError || request.result == UnityWebRequest.Result.ProtocolError)
        {
            Debug.Log(request.error);
        }
        else
        {
            string result = request.downloadHandler.text;
            Debug.Log("获取用户是否成年" + result);
            JObject antiobsessionresults = (JObject)JsonConvert.DeserializeObject(result);
            string value = antiobsessionresults["code"].ToString();
            string value1 = antiobsessionresults["message"].ToString();
            code = int.Parse(value);
            if (code == 200)
            {
                isadult = bool.Parse(antiobsessionresults["data"]["isadult"].ToString());
                iscertification = bool.Parse(antiobsessionresults["data"]["iscertification"].ToString());
                // Adults go straight to the full data load; anyone else is handed to the Android
                // real-name step.
                if(isadult)
                {
                    gameManager.CloseLoad();

                    gameManager.LoginSuccess();

                    StartCoroutine(OnGetAnswer(getAnswer));//获取题目
                    StartCoroutine(OnGetUserbasic(getUserbasic));//获取个人用户数据
                    StartCoroutine(OnGetListTaskLibraryBytoday(getListTaskLibraryBytoday));//获取今日任务列表
                    StartCoroutine(OnGetlisttasklibraryByaccu(getlisttasklibraryByaccu));//获取累积任务列表
                    StartCoroutine(GetlistSpeedDial(getlistSpeedDial));//获取光圈跑马灯数组
                    StartCoroutine(GetlistRanklistDaily(getlistRanklist));//获取日常排行榜
                    StartCoroutine(GetlistRanklistAll(getlistRanklist));//获取累计排行榜
                }
                else
                {
                    gameManager.CloseLoad();
                    // Reset before the Android step so that a StopLogin from an earlier attempt
                    // does not block this one.
                    normallogin = true;
                    Debug.Log("微信登陆");
                    AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                    AndroidJavaObject ajc = jc.GetStatic<AndroidJavaObject>("currentActivity");
                    ajc.Call("RealnameLogin");
                }
                
            }
            else
            {
                Debug.Log("获取用户是否成年失败" + value1);

            }
        }
    }
    /// <summary>
    /// Android calls this when the real-name step passes; the login is finished one second later in
    /// DelayLogin.
    /// </summary>
    public void ReadyToLogin(string info)
    {
       
        StartCoroutine(DelayLogin(info));

    }
    IEnumerator DelayLogin(string device)
    {
        // The one-second wait leaves time for a StopLogin callback to clear normallogin before the
        // decision is made.
        yield return new WaitForSeconds(1f);
        Debug.Log("实名延迟登录" + normallogin);
        if (normallogin)
        {
            // The report and the seven data loads start together; the report's reply does not gate
            // the data loading.
            StartCoroutine(EditAntiobsession(editantiobsession, device));
            gameManager.LoginSuccess();

            StartCoroutine(OnGetAnswer(getAnswer));//获取题目
            StartCoroutine(OnGetUserbasic(getUserbasic));//获取个人用户数据
            StartCoroutine(OnGetListTaskLibraryBytoday(getListTaskLibraryBytoday));//获取今日任务列表
            StartCoroutine(OnGetlisttasklibraryByaccu(getlisttasklibraryByaccu));//获取累积任务列表
            StartCoroutine(GetlistSpeedDial(getlistSpeedDial));//获取光圈跑马灯数组
            StartCoroutine(GetlistRanklistDaily(getlistRanklist));//获取日常排行榜
            StartCoroutine(GetlistRanklistAll(getlistRanklist));//获取累计排行榜
        }
        else
        {
            gameManager.FCM_ToOpen();
        }
    }

    /// <summary>
    /// Expects four comma-separated fields: "1,T,H,2" gives underagetype 1, title "T", hint "H" and
    /// logintype 2. Fewer fields throw IndexOutOfRangeException, and a non-numeric first or fourth
    /// field makes int.Parse throw.
    /// </summary>
    public void StopLogin(string info)
    {
        normallogin = false;
        Debug.Log("未成年回调"+normallogin);
        string[] results = info.Split(',');
        underagetype = int.Parse(results[0]);
        string title = results[1];
        string hint = results[2];
        logintype = int.Parse(results[3]);
        Debug.Log(underagetype + ":::" + title + ":::" + hint + ":::" + logintype);
        gameManager.FCM_Open(title, hint);
    }
    IEnumerator EditAntiobsession(string url,string device)
    {
        string timespan = ((DateTime.Now.ToUniversalTime().Ticks - new DateTime(1970, 1, 1, 0, 0, 0).Ticks) / TimeSpan.TicksPerSecond).ToString();
        string nonce = Guid.NewGuid().ToString();

        // Sorted, the signed parameter is device, isadult, iscertification and ptype, matching the
        // four form fields posted below.
        GetDictionaryString(new string[] { "ptype", "isadult", "iscertification", "device" }, new string[] { 5.ToString(), "true", "true", device});
        sign = publickey + timespan + nonce + this.parameter + privatekey;
        sign = Encryption(sign);
        url = theURL + url;
        Dictionary<string, string> parameter = new Dictionary<string, string>();
        parameter.Add("ptype", 5.ToString());
        parameter.Add("isadult", "true");
        parameter.Add("iscertification", "true");
        parameter.Add("device", device);
        UnityWebRequest request = UnityWebRequest.Post(url, parameter);
        /*****以下为添加网络请求头信息***/
        request.SetRequestHeader("Authorization", "Bearer " + token);//加入账户上下文，非常重要 
        request.SetRequestHeader("secretid", publickey);
        request.SetRequestHeader("timespan", timespan);
        request.SetRequestHeader("nonce", nonce);
        request.SetRequestHeader("sign", sign);

        yield return request.SendWebRequest();

        if (request.result == UnityWebRequest.Result.ConnectionError || request.result == UnityWebRequest.Result.ProtocolError)
        {
            Debug.Log(request.error);
        }
        else
        {
            string result = request.downloadHandler.text;
            Debug.Log("实名成功" + result);
            JObject antiobsessionresults = (JObject)JsonConvert.DeserializeObject(result);
            string value = antiobsessionresults["code"].ToString();
            string value1 = antiobsessionresults["message"].ToString();
            code = int.Parse(value);

            if (code == 200)
            {
                // The server's message is shown on both outcomes; only the log line tells success
                // and failure apart.
                gameManager.TiXianLose(value1);
            }
            else
            {
                gameManager.TiXianLose(value1);
                Debug.Log("实名修改失败");
              
            }

        }
    }
    #endregion
}
