// Unity 引擎的替身（不是 Unity）：场景对象、组件、协程和帧、日志、PlayerPrefs。
// 只有 src/ 用到的成员；渲染、物理、场景文件都不在这里。
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using System.Threading;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        public static T FindObjectOfType<T>() where T : Object
        {
            return GameObject.scene.SelectMany(g => g.components).OfType<T>().FirstOrDefault();
        }
    }

    public class GameObject : Object
    {
        internal static readonly List<GameObject> scene = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();
        public Transform transform;

        public GameObject(string name)
        {
            this.name = name;
            scene.Add(this);
            transform = AddComponent<Transform>();
        }

        //同名时找最新建的对象（新场景覆盖旧场景）
        public static GameObject Find(string name)
        {
            return scene.LastOrDefault(g => g.name == name);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            component.gameObject = this;
            components.Add(component);
            //像 Unity 的序列化一样，场景对象的公有字符串字段为空串而不是 null
            foreach (FieldInfo field in typeof(T).GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                if (field.FieldType == typeof(string) && field.GetValue(component) == null)
                {
                    field.SetValue(component, "");
                }
            }
            MonoBehaviour behaviour = component as MonoBehaviour;
            if (behaviour != null)
            {
                behaviour.Invoke("Awake", null);
                MonoBehaviour.starting.Add(behaviour);
            }
            return component;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        //像安卓的 UnitySendMessage 一样，把消息发给对象上有这个方法的脚本
        public void SendMessage(string methodName, object value = null)
        {
            foreach (MonoBehaviour behaviour in components.OfType<MonoBehaviour>().ToList())
            {
                behaviour.Invoke(methodName, value);
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }
    }

    public class Transform : Component
    {
    }

    public class YieldInstruction
    {
        internal virtual bool keepWaiting
        {
            get { return false; }
        }
    }

    public class WaitForSeconds : YieldInstruction
    {
        private readonly DateTime until;

        public WaitForSeconds(float seconds)
        {
            until = DateTime.Now.AddSeconds(seconds);
        }

        internal override bool keepWaiting
        {
            get { return DateTime.Now < until; }
        }
    }

    public class MonoBehaviour : Component
    {
        internal static readonly List<MonoBehaviour> starting = new List<MonoBehaviour>();
        private static readonly List<IEnumerator> running = new List<IEnumerator>();

        //像 Unity 一样，协程立刻运行到第一个 yield
        public void StartCoroutine(IEnumerator routine)
        {
            Resume(routine);
        }

        /// <summary>
        /// 引擎的一帧：调用新组件的 Start，恢复所等之事已完成的协程；返回是否还有协程在运行
        /// </summary>
        public static bool Frame()
        {
            Thread.Sleep(10);
            List<MonoBehaviour> toStart = new List<MonoBehaviour>(starting);
            starting.Clear();
            foreach (MonoBehaviour behaviour in toStart)
            {
                behaviour.Invoke("Start", null);
            }
            foreach (IEnumerator routine in running.ToList())
            {
                YieldInstruction wait = routine.Current as YieldInstruction;
                if (wait == null || !wait.keepWaiting)
                {
                    running.Remove(routine);
                    Resume(routine);
                }
            }
            return running.Count > 0 || starting.Count > 0;
        }

        private static void Resume(IEnumerator routine)
        {
            try
            {
                if (routine.MoveNext())
                {
                    running.Add(routine);
                }
            }
            catch (Exception e)
            {
                Debug.LogError(e);
            }
        }

        internal void Invoke(string methodName, object value)
        {
            int count = value == null ? 0 : 1;
            MethodInfo method = GetType().GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance)
                .FirstOrDefault(m => m.Name == methodName && m.GetParameters().Length == count);
            try
            {
                method?.Invoke(this, value == null ? null : new object[] { Convert.ChangeType(value, method.GetParameters()[0].ParameterType) });
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException);
            }
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogError(object message)
        {
            Console.Error.WriteLine(message);
        }
    }

    /// <summary>
    /// 存在仓库外的文件里，像手机一样退出后还在
    /// </summary>
    public static class PlayerPrefs
    {
        private static readonly string file = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "QuizGame", "playerprefs.json");

        private static Dictionary<string, string> Load()
        {
            return File.Exists(file) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file)) : new Dictionary<string, string>();
        }

        private static void Save(Dictionary<string, string> prefs)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllText(file, JsonSerializer.Serialize(prefs));
        }

        public static void SetString(string key, string value)
        {
            Dictionary<string, string> prefs = Load();
            prefs[key] = value;
            Save(prefs);
        }

        public static string GetString(string key, string defaultValue)
        {
            string value;
            return Load().TryGetValue(key, out value) ? value : defaultValue;
        }

        public static void DeleteAll()
        {
            Save(new Dictionary<string, string>());
        }
    }

    public class Texture
    {
    }

    /// <summary>
    /// 只保存下载的图片字节，不解码（渲染器不在替身里）
    /// </summary>
    public class Texture2D : Texture
    {
        public readonly byte[] bytes;

        internal Texture2D(byte[] bytes)
        {
            this.bytes = bytes;
        }
    }
}

namespace UnityEngine.UI
{
    public class RawImage : Component
    {
        public Texture texture;
    }
}
