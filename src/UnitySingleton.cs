using UnityEngine;

/// <summary>
/// 单例脚本：找到场景里唯一的 T，没有就新建一个挂着它的对象
/// </summary>
public class UnitySingleton<T> : MonoBehaviour where T : Component, new()
{
    private static T instance;

    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<T>();
                if (instance == null)
                {
                    GameObject obj = new GameObject(typeof(T).Name);
                    instance = obj.AddComponent<T>();
                }
            }
            return instance;
        }
    }
}
