// 安卓一侧及其 SDK 的替身（不是 Unity 的安卓桥）：每次调用只写进日志。
// 安卓的回答（如 CallbackWxLogin <code>）由启动程序像 UnitySendMessage 一样送进来。
using System;
using System.Linq;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        protected readonly string className;

        public AndroidJavaObject(string className, params object[] args)
        {
            this.className = className;
        }

        public void Call(string methodName, params object[] args)
        {
            Call<object>(methodName, args);
        }

        public ReturnType Call<ReturnType>(string methodName, params object[] args)
        {
            Debug.Log("[Android] " + className + "." + methodName + "(" + string.Join(", ", args.Select(a => a ?? "null")) + ")");
            if (methodName == "GetPhoneBaseData")
            {
                //设备基础数据，逗号分隔，第一项是 android id（用本机的名字）
                return (ReturnType)(object)(Environment.MachineName + "," + Environment.OSVersion);
            }
            return default(ReturnType);
        }

        public ReturnType CallStatic<ReturnType>(string methodName, params object[] args)
        {
            return Call<ReturnType>(methodName, args);
        }

        public FieldType GetStatic<FieldType>(string fieldName)
        {
            if (fieldName == "currentActivity")
            {
                return (FieldType)(object)new AndroidJavaObject(className + ".currentActivity");
            }
            return default(FieldType);
        }

        public void Dispose()
        {
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }
    }
}
