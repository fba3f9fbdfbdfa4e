using UnityEngine;

public class AndroidMgr
{
    /// <summary>
    /// 通过当前 Activity 弹出安卓提示
    /// </summary>
    public static void ShowAndroidMessage(string message)
    {
        using (AndroidJavaClass up = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject currentActivity = up.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                currentActivity.Call("ShowToast", message);
            }
        }
    }
}
