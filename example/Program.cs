// 启动程序：只做 Unity 播放器的那一份事——建场景、跑帧、把输入的一行行字变成界面事件和安卓的 UnitySendMessage。
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    /// <summary>
    /// 建场景：GameManager 对象，GetToken 对象和它的两个头像，theURL 指向本机的服务器替身；跑帧到 Start 做完
    /// </summary>
    public static GetToken BuildScene(string url)
    {
        new GameObject("GameManager").AddComponent<GameManager>();
        GetToken gettoken = new GameObject("GetToken").AddComponent<GetToken>();
        gettoken.headimage_my = new GameObject("headimage_my").AddComponent<RawImage>();
        gettoken.headimage = new GameObject("headimage").AddComponent<RawImage>();
        gettoken.theURL = url;
        RunFrames();
        return gettoken;
    }

    public static void RunFrames()
    {
        while (MonoBehaviour.Frame())
        {
        }
    }

    /// <summary>
    /// 一行“对象 成员 [值]”：脚本有这个公有字段就赋值（像输入框或 Inspector），否则发消息（像按钮或 UnitySendMessage）
    /// </summary>
    public static void Input(string line)
    {
        string[] words = line.Trim().Split(' ', 3);
        string value = words.Length > 2 ? words[2] : null;
        GameObject obj = GameObject.Find(words[0]);
        if (obj == null || words.Length < 2)
        {
            Debug.LogError("格式：对象 成员 [值]，对象是 GetToken 或 GameManager");
            return;
        }
        MonoBehaviour script = obj.GetComponent<MonoBehaviour>();
        FieldInfo field = script.GetType().GetField(words[1]);
        if (field != null)
        {
            field.SetValue(script, Convert.ChangeType(value ?? "", field.FieldType));
        }
        else
        {
            obj.SendMessage(words[1], value);
        }
        RunFrames();
    }

    public static void Main(string[] args)
    {
        if (args.Length == 0)
        {
            Console.Error.WriteLine("用法：dotnet run --project example -- <服务器替身的地址>");
            return;
        }
        BuildScene(args[0]);
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            if (line.Trim().Length > 0)
            {
                Input(line);
            }
        }
    }
}
