using UnityEngine;

/// <summary>
/// 广告请求：保存登录后的 token
/// </summary>
public class ADHTTP : UnitySingleton<ADHTTP>
{
    public string token;

    public void SetToken(string token)
    {
        this.token = token;
        Debug.Log("广告token" + token);
    }
}
