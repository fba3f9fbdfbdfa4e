using UnityEngine;

/// <summary>
/// 界面管理。引擎场景不在这里，每个界面显示的内容写进日志
/// </summary>
public class GameManager : MonoBehaviour
{
    public string message;//提示信息
    public int rewardtype;//看完广告领取的奖励类型

    private GetToken gettoken
    {
        get { return GetToken.Instance_gettokn; }
    }

    #region 加载和登录
    public void OpenLoad()
    {
        Debug.Log("【加载中】");
    }
    public void CloseLoad()
    {
        Debug.Log("【加载结束】");
    }
    public void ToLogin()
    {
        Debug.Log("【登录界面】");
    }
    public void LoginSuccess()
    {
        Debug.Log("【登录成功】进入答题界面");
    }
    public void LoginRegisterError()
    {
        Debug.Log("【提示】" + message);
    }
    public void RegisterSuccess()
    {
        Debug.Log("【注册成功】");
    }
    public void LoginLose()
    {
        Debug.Log("【登录失败】回到登录界面");
    }
    public void QuitLogin()
    {
        Debug.Log("【退出登录】回到登录界面");
    }
    public void WXUninstall()
    {
        Debug.Log("【提示】没有安装微信");
    }
    public void TiXianLose(string text)
    {
        Debug.Log("【提示】" + text);
    }
    public void GetHttpOK()
    {
        Debug.Log("【网络正常】");
    }
    public void GetError()
    {
        Debug.Log("【网络错误】");
    }
    #endregion
    #region 防沉迷
    public void FCM_Open(string title, string hint)
    {
        Debug.Log("【防沉迷】" + title + "：" + hint);
    }
    public void FCM_ToOpen()
    {
        Debug.Log("【防沉迷】未成年不能登录");
    }
    #endregion
    #region 答题和用户信息
    public void UpdateAnswer()
    {
        int i = gettoken.currentanswer;
        Debug.Log("【题目" + (i + 1) + "】" + gettoken.theanswer[i]);
        Debug.Log("【选项1】" + gettoken.choosecontent[i * 2] + "." + gettoken.choose[i * 2]);
        Debug.Log("【选项2】" + gettoken.choosecontent[i * 2 + 1] + "." + gettoken.choose[i * 2 + 1]);
    }
    public void LoadInfor()
    {
        Debug.Log("【用户】" + gettoken.thenickname + " 等级" + gettoken.thelevel + " 累计金额" + gettoken.thetotalprice
            + " 答对" + gettoken.thecorrectamount + " 答错" + gettoken.thedifferamount + " 连对" + gettoken.theseriesamount
            + " 今日答对" + gettoken.thetodaytrueamount + " 登录天数" + gettoken.logdays);
    }
    public void JudgeWithdrawal()
    {
        if (gettoken.isxinshou)
        {
            Debug.Log("【提现】新手提现已领取");
        }
        else if (gettoken.txamount <= 0)
        {
            Debug.Log("【提现】可以提现");
        }
        else
        {
            Debug.Log("【提现】还差" + gettoken.txamount + "分可以提现");
        }
    }
    public void UpdateLevel()
    {
        Debug.Log("【答题完成】等级" + gettoken.thelevel + " 累计金额" + gettoken.thetotalprice);
    }
    /// <summary>
    /// 看完广告继续答题：有奖励先显示，再换下一题，题目用完重新请求
    /// </summary>
    public void ContinueBackAnswer(float price)
    {
        if (price > 0)
        {
            Debug.Log("【答题奖励】" + price);
        }
        gettoken.currentanswer++;
        if (gettoken.currentanswer >= gettoken.theanswer.Length || string.IsNullOrEmpty(gettoken.theanswer[gettoken.currentanswer]))
        {
            gettoken.GetAnswer();
        }
        else
        {
            UpdateAnswer();
        }
    }
    #endregion
    #region 奖励
    public void Updatereward()
    {
        Debug.Log("【九宫格奖励】" + gettoken.horseracelampreward + " 累计金额" + gettoken.thetotalprice);
    }
    public void StartHorseRaceLamp()
    {
        Debug.Log("【九宫格】" + string.Join(" ", gettoken.rewardprice));
    }
    public void UpdateDailyReward()
    {
        Debug.Log("【每日转盘】" + gettoken.turntablereward);
    }
    public void UpdateTaskReward()
    {
        Debug.Log("【任务奖励】累计金额" + gettoken.thetotalprice);
    }
    public void GetRedPaper()
    {
        Debug.Log("【气泡红包】" + gettoken.qipaoprice);
    }
    #endregion
}
