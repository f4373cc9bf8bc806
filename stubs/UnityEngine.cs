// Stand-in for the Unity engine (UnityEngine, UnityEngine.UI, UnityEngine.SceneManagement,
// UnityEngine.Events): only the members the game's scripts use, run frame by frame by a host
// through Engine, which is this stand-in's own host-facing API and not Unity's.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Text.Json;
using System.Threading.Tasks;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class Object
    {
        static int s_NextId;
        internal bool m_Destroyed;
        string m_Name = "";
        public readonly int Id = ++s_NextId;

        public virtual string name { get => m_Name; set => m_Name = value; }

        public static implicit operator bool(Object _Object) => !ReferenceEquals(_Object, null) && !_Object.m_Destroyed;
        public static bool operator ==(Object _A, Object _B) => (!_A || !_B) ? (!_A && !_B) : ReferenceEquals(_A, _B);
        public static bool operator !=(Object _A, Object _B) => !(_A == _B);
        public override string ToString() => name + " (" + GetType().FullName + ")";

        /// <summary>
        /// The copy takes every field of each MonoBehaviour, private ones too, while other
        /// components such as AudioSource or Camera start at their defaults. UnityEvents start
        /// empty, and the copy is always made active. Unity copies serialized state, persistent
        /// listeners and the original's active state.
        /// </summary>
        public static T Instantiate<T>(T _Original) where T : Object => (T)Engine.Clone(_Original);
        /// <summary>
        /// Destroying a component destroys its whole GameObject at the end of the frame, unlike
        /// Unity, which removes only that component.
        /// </summary>
        public static void Destroy(Object _Object) => Engine.m_DestroyQueue.Add(_Object);
        public static void DestroyObject(Object _Object) => Destroy(_Object);
        public static void DontDestroyOnLoad(Object _Object)
        {
            Transform Root = (_Object as GameObject ?? ((Component)_Object).gameObject).transform;
            while (Root.parent != null) Root = Root.parent;
            Root.gameObject.m_DontDestroy = true;
        }
        /// <summary>
        /// Only components are searched, so asking for GameObject finds nothing, unlike Unity.
        /// </summary>
        public static Object[] FindObjectsOfType(Type _Type) =>
            Engine.Objects.Where(o => o.activeInHierarchy).SelectMany(o => o.m_Components).Where(_Type.IsInstanceOfType).ToArray();
        public static Object FindObjectOfType(Type _Type) => FindObjectsOfType(_Type).FirstOrDefault();
    }

    public class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal bool m_Active = true;
        internal bool m_DontDestroy;

        public GameObject() : this("New Game Object") { }
        public GameObject(string _Name)
        {
            name = _Name;
            // Every GameObject gets a RectTransform, where Unity gives a plain Transform to
            // objects outside UI.
            Attach(new RectTransform());
            Engine.Objects.Add(this);
        }

        public Transform transform => (Transform)m_Components[0];
        public bool activeSelf => m_Active;
        public bool activeInHierarchy => m_Active && !m_Destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        internal Component Attach(Component _Component)
        {
            _Component.m_GameObject = this;
            m_Components.Add(_Component);
            return _Component;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type _Type)
        {
            Component Added = Attach((Component)Activator.CreateInstance(_Type, true));
            if (activeInHierarchy && Added is MonoBehaviour Behaviour)
                Behaviour.Enable();
            return Added;
        }
        public T GetComponent<T>() => m_Components.OfType<T>().FirstOrDefault();
        public T[] GetComponents<T>() => m_Components.OfType<T>().ToArray();

        public void SetActive(bool _Value)
        {
            bool Was = activeInHierarchy;
            m_Active = _Value;
            Engine.ActiveChanged(this, Was);
        }

        /// <summary>
        /// Matches the name only, where Unity also accepts a path such as Parent/Child.
        /// </summary>
        public static GameObject Find(string _Name) => Engine.Objects.FirstOrDefault(o => o.name == _Name && o.activeInHierarchy);
    }

    public class Component : Object
    {
        internal GameObject m_GameObject;
        public GameObject gameObject => m_GameObject;
        public Transform transform => m_GameObject.transform;
        public override string name { get => m_GameObject.name; set => m_GameObject.name = value; }
        public T GetComponent<T>() => m_GameObject.GetComponent<T>();
    }

    public class Behaviour : Component { }

    public class MonoBehaviour : Behaviour
    {
        internal bool m_Awoken, m_Started;

        internal object Call(string _Method)
        {
            for (Type Each = GetType(); Each != typeof(MonoBehaviour); Each = Each.BaseType)
            {
                MethodInfo Method = Each.GetMethod(_Method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, Type.EmptyTypes);
                if (Method != null)
                    return Engine.Run(() => Method.Invoke(this, null));
            }
            return null;
        }

        internal void Enable()
        {
            if (!m_Awoken)
            {
                m_Awoken = true;
                Call("Awake");
            }
            Call("OnEnable");
        }

        public Coroutine StartCoroutine(IEnumerator _Routine) => Engine.StartCoroutine(this, _Routine);
    }

    public class Transform : Component, IEnumerable
    {
        internal Transform m_Parent;
        internal readonly List<Transform> m_Children = new List<Transform>();
        public Vector3 localPosition;
        /// <summary>
        /// Parents are ignored, so position equals localPosition, unlike Unity's world position.
        /// SetParent keeps localPosition too, where Unity keeps the world position by default.
        /// </summary>
        public Vector3 position => localPosition;

        public Transform parent { get => m_Parent; set => SetParent(value); }
        public int childCount => m_Children.Count;
        public Transform GetChild(int _Index) => m_Children[_Index];
        public IEnumerator GetEnumerator() => m_Children.ToList().GetEnumerator();

        public void SetParent(Transform _Parent)
        {
            bool Was = gameObject.activeInHierarchy;
            m_Parent?.m_Children.Remove(this);
            m_Parent = _Parent;
            _Parent?.m_Children.Add(this);
            Engine.ActiveChanged(gameObject, Was);
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
        public Vector2 anchoredPosition;
    }

    public class YieldInstruction { }

    public class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_Owner;
        internal IEnumerator m_Routine;
        internal object m_Wait;
        internal Func<bool> m_Ready;
        internal bool m_Done;
    }

    public class WaitForSeconds : YieldInstruction
    {
        internal float m_Seconds;
        public WaitForSeconds(float _Seconds) { m_Seconds = _Seconds; }
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
    }

    /// <summary>
    /// Fixed at 16 by 9 unless set, where Unity derives it from the screen or viewport.
    /// </summary>
    public class Camera : Behaviour { public float aspect = 16f / 9f; }
    public class Canvas : Behaviour { }
    public class AudioClip : Object { }
    public class TextAsset : Object { public string text; }

    public class AudioSource : Behaviour
    {
        /// <summary>
        /// Nothing is played; clips are only recorded in Engine.PlayedClips.
        /// </summary>
        public void PlayOneShot(AudioClip _Clip) => Engine.PlayedClips.Add(_Clip);
        public static void PlayClipAtPoint(AudioClip _Clip, Vector3 _Position) => Engine.PlayedClips.Add(_Clip);
    }

    public class Texture2D : Object
    {
        public int width, height;
        public Texture2D(int _Width, int _Height) { width = _Width; height = _Height; }
    }

    public class Sprite : Object
    {
        /// <summary>
        /// Ignores every argument and returns an empty sprite.
        /// </summary>
        public static Sprite Create(Texture2D _Texture, Rect _Rect, Vector2 _Pivot, float _PixelsPerUnit) => new Sprite();
    }

    public struct Rect
    {
        public float x, y, width, height;
        public Rect(float _X, float _Y, float _Width, float _Height) { x = _X; y = _Y; width = _Width; height = _Height; }
    }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float _X, float _Y) { x = _X; y = _Y; }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float _X, float _Y, float _Z) { x = _X; y = _Y; z = _Z; }
    }

    public static class Mathf
    {
        public static float Floor(float _Value) => MathF.Floor(_Value);
        public static int CeilToInt(float _Value) => (int)MathF.Ceiling(_Value);
    }

    public static class Debug
    {
        public static void Log(object _Message) => Console.Error.WriteLine(_Message);
        public static void LogWarning(object _Message) => Console.Error.WriteLine("Warning: " + _Message);
        public static void LogError(object _Message) => Console.Error.WriteLine("Error: " + _Message);
    }

    public static class Application
    {
        public static string bundleIdentifier = "";
        public static string version = "";
        public static int targetFrameRate = -1;
        public static string persistentDataPath = "";
        /// <summary>
        /// Only sets a flag the host reads. Unlike a Unity player, the process does not exit here
        /// and PlayerPrefs are not saved.
        /// </summary>
        public static void Quit() => Engine.QuitRequested = true;
    }

    public static class QualitySettings { public static int vSyncCount; }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        /// <summary>
        /// Follows the simulated clock that Engine.Frame advances, not real time as in Unity.
        /// </summary>
        public static float realtimeSinceStartup => time;
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, string> s_Values;
        static string s_Path;

        static Dictionary<string, string> Values()
        {
            string Path = System.IO.Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
            if (s_Path != Path)
            {
                s_Path = Path;
                s_Values = File.Exists(Path) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(Path)) : new Dictionary<string, string>();
            }
            return s_Values;
        }

        public static bool HasKey(string _Key) => Values().ContainsKey(_Key);
        public static string GetString(string _Key, string _Default = "") => Values().TryGetValue(_Key, out string Value) ? Value : _Default;
        public static void SetString(string _Key, string _Value) => Values()[_Key] = _Value;
        /// <summary>
        /// Only Save writes PlayerPrefs.json, and unlike Unity nothing is saved on quitting.
        /// Changing persistentDataPath before saving reloads the values from the new path and drops
        /// the unsaved ones.
        /// </summary>
        public static void Save()
        {
            string Json = JsonSerializer.Serialize(Values());
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(s_Path, Json);
        }
    }

    public static class Resources
    {
        public static T Load<T>(string _Path) where T : Object
        {
            // Only .txt files under Resources load, always as a TextAsset, so any other type T
            // gives null, where Unity loads assets of every kind.
            string File = Path.Combine(AppContext.BaseDirectory, "Resources", _Path + ".txt");
            return System.IO.File.Exists(File) ? new TextAsset { name = _Path, text = System.IO.File.ReadAllText(File) } as T : null;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspectorAttribute : Attribute { }

    public class WWW
    {
        readonly Task<byte[]> m_Task;

        public WWW(string _Url)
        {
            HttpClient Client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
            m_Task = Client.GetByteArrayAsync(_Url);
            m_Task.ContinueWith(t => Client.Dispose());
        }

        public bool isDone => m_Task.IsCompleted;
        public string error => m_Task.IsFaulted ? m_Task.Exception.InnerException.Message : null;
        public byte[] bytes => m_Task.IsCompletedSuccessfully ? m_Task.Result : new byte[0];

        // Reads the size of a PNG; anything else leaves the texture as it was.
        public void LoadImageIntoTexture(Texture2D _Texture)
        {
            byte[] Data = bytes;
            if (Data.Length < 24 || Data[1] != 'P' || Data[2] != 'N' || Data[3] != 'G')
                return;
            _Texture.width = (Data[16] << 24) | (Data[17] << 16) | (Data[18] << 8) | Data[19];
            _Texture.height = (Data[20] << 24) | (Data[21] << 16) | (Data[22] << 8) | Data[23];
        }
    }

    // -------------------------------------------------------------------- //
    // The host's side of the stand-in: scenes, frames, live objects.
    public static class Engine
    {
        public static readonly List<GameObject> Objects = new List<GameObject>();
        public static readonly List<string> LoadedScenes = new List<string>();
        public static readonly List<AudioClip> PlayedClips = new List<AudioClip>();
        public static bool QuitRequested;
        public static int FrameCount;

        static readonly Dictionary<string, Action> s_Builders = new Dictionary<string, Action>();
        static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        static readonly List<(string Name, LoadSceneMode Mode, AsyncOperation Operation)> s_Loads = new List<(string, LoadSceneMode, AsyncOperation)>();
        internal static readonly List<Object> m_DestroyQueue = new List<Object>();

        public static void RegisterScene(string _Name, Action _Builder) => s_Builders[_Name] = _Builder;

        // Scene scripts run as Unity runs them: an error is logged and the frame goes on.
        internal static object Run(Func<object> _Call)
        {
            try { return _Call(); }
            catch (TargetInvocationException Error) { Console.Error.WriteLine(Error.InnerException); }
            catch (Exception Error) { Console.Error.WriteLine(Error); }
            return null;
        }

        static IEnumerable<MonoBehaviour> Behaviours(GameObject _Root) =>
            _Root.m_Components.OfType<MonoBehaviour>().Concat(_Root.transform.m_Children.SelectMany(c => Behaviours(c.gameObject)));

        internal static void ActiveChanged(GameObject _Object, bool _Was)
        {
            if (_Object.activeInHierarchy == _Was)
                return;
            foreach (MonoBehaviour Behaviour in Behaviours(_Object).ToList())
                if (Behaviour.gameObject.activeInHierarchy != _Was)
                {
                    if (_Was) Behaviour.Call("OnDisable");
                    else Behaviour.Enable();
                }
        }

        // Copies the original's tree; references into the tree point at the copies.
        internal static Object Clone(Object _Original)
        {
            GameObject Source = _Original as GameObject ?? ((Component)_Original).gameObject;
            Dictionary<Object, Object> Map = new Dictionary<Object, Object>();
            GameObject Copy = CopyTree(Source, null, Map);
            foreach (KeyValuePair<Object, Object> Pair in Map)
                for (Type Each = Pair.Key.GetType(); Pair.Key is MonoBehaviour && Each != typeof(MonoBehaviour); Each = Each.BaseType)
                    foreach (FieldInfo Field in Each.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        object Value = Field.GetValue(Pair.Key);
                        if (Value is Object Reference && Map.ContainsKey(Reference))
                            Value = Map[Reference];
                        else if (Value is UnityEventBase)
                            Value = Activator.CreateInstance(Value.GetType());
                        Field.SetValue(Pair.Value, Value);
                    }
            Copy.name = Source.name + "(Clone)";
            Copy.m_Active = false;
            Copy.SetActive(true);
            return Map[_Original];
        }

        static GameObject CopyTree(GameObject _Source, Transform _Parent, Dictionary<Object, Object> _Map)
        {
            GameObject Copy = new GameObject(_Source.name) { m_Active = _Source.m_Active };
            RectTransform From = (RectTransform)_Source.transform, To = (RectTransform)Copy.transform;
            (To.localPosition, To.sizeDelta, To.anchoredPosition, To.m_Parent) = (From.localPosition, From.sizeDelta, From.anchoredPosition, _Parent);
            _Parent?.m_Children.Add(To);
            _Map[_Source] = Copy;
            _Map[From] = To;
            foreach (Component Each in _Source.m_Components.Skip(1))
                _Map[Each] = Copy.Attach((Component)Activator.CreateInstance(Each.GetType(), true));
            foreach (Transform Child in From.m_Children)
                CopyTree(Child.gameObject, To, _Map);
            return Copy;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour _Owner, IEnumerator _Routine)
        {
            Coroutine Started = new Coroutine { m_Owner = _Owner, m_Routine = _Routine };
            Step(Started);
            if (!Started.m_Done)
                s_Coroutines.Add(Started);
            return Started;
        }

        static void Step(Coroutine _Coroutine)
        {
            if (!(bool)(Run(() => _Coroutine.m_Routine.MoveNext()) ?? false))
            {
                _Coroutine.m_Done = true;
                return;
            }
            object Wait = _Coroutine.m_Routine.Current;
            int Frame = FrameCount;
            if (Wait is IEnumerator Nested)
                Wait = StartCoroutine(_Coroutine.m_Owner, Nested);
            float Until = Time.time + ((Wait as WaitForSeconds)?.m_Seconds ?? 0f);
            _Coroutine.m_Wait = Wait;
            _Coroutine.m_Ready = Wait switch
            {
                WaitForSeconds _ => () => Time.time >= Until,
                Coroutine Other => () => Other.m_Done,
                WWW Download => () => Download.isDone,
                AsyncOperation Operation => () => Operation.isDone,
                _ => () => FrameCount > Frame,
            };
        }

        static bool WaitsOnTimer(Coroutine _Coroutine) =>
            _Coroutine.m_Wait is WaitForSeconds || (_Coroutine.m_Wait is Coroutine Other && !Other.m_Done && WaitsOnTimer(Other));

        static bool Runs(MonoBehaviour _Behaviour) => _Behaviour && _Behaviour.gameObject.activeInHierarchy;

        public static void Frame(float _DeltaTime = 1f / 60f)
        {
            FrameCount++;
            Time.deltaTime = _DeltaTime;
            Time.time += _DeltaTime;
            List<MonoBehaviour> Live = Objects.ToList().SelectMany(o => o.m_Components.OfType<MonoBehaviour>()).ToList();
            foreach (MonoBehaviour Behaviour in Live.Where(b => !b.m_Started))
                if (Runs(Behaviour))
                {
                    Behaviour.m_Started = true;
                    if (Behaviour.Call("Start") is IEnumerator Routine)
                        StartCoroutine(Behaviour, Routine);
                }
            foreach (MonoBehaviour Behaviour in Live)
                if (Runs(Behaviour))
                    Behaviour.Call("Update");
            foreach (Coroutine Each in s_Coroutines.ToList())
            {
                if (!Runs(Each.m_Owner))
                    Each.m_Done = true;
                else if (Each.m_Ready())
                    Step(Each);
                if (Each.m_Done)
                    s_Coroutines.Remove(Each);
            }
            EndOfFrame();
        }

        static void EndOfFrame()
        {
            foreach (Object Each in m_DestroyQueue.ToList())
                DestroyNow(Each as GameObject ?? ((Component)Each).gameObject);
            m_DestroyQueue.Clear();
            foreach ((string Name, LoadSceneMode Mode, AsyncOperation Operation) in s_Loads.ToList())
            {
                s_Loads.RemoveAt(0);
                if (Mode == LoadSceneMode.Single)
                    ClearScenes();
                LoadedScenes.Add(Name);
                // A scene with no registered builder still loads empty, and a Single load has
                // already cleared the others. Unity refuses to load a scene that is not in the
                // build.
                if (s_Builders.TryGetValue(Name, out Action Builder))
                    Builder();
                else
                    Debug.Log("Scene '" + Name + "' is not in this build: loaded empty");
                Operation.isDone = true;
            }
        }

        static void DestroyNow(GameObject _Object)
        {
            if (_Object.m_Destroyed)
                return;
            foreach (MonoBehaviour Behaviour in Behaviours(_Object).ToList())
            {
                if (Behaviour.gameObject.activeInHierarchy)
                    Behaviour.Call("OnDisable");
                // OnDestroy runs on every behaviour, even one never awoken, whereas Unity calls it
                // only on objects that were once active.
                Behaviour.Call("OnDestroy");
            }
            foreach (Transform Child in _Object.transform.m_Children.ToList())
                DestroyNow(Child.gameObject);
            _Object.transform.m_Parent?.m_Children.Remove(_Object.transform);
            _Object.m_Destroyed = true;
            _Object.m_Components.ForEach(c => c.m_Destroyed = true);
            Objects.Remove(_Object);
        }

        internal static AsyncOperation Load(string _Name, LoadSceneMode _Mode)
        {
            AsyncOperation Operation = new AsyncOperation();
            s_Loads.Add((_Name, _Mode, Operation));
            return Operation;
        }

        // Unloads every object not kept with DontDestroyOnLoad.
        public static void ClearScenes()
        {
            foreach (GameObject Root in Objects.Where(o => o.transform.parent == null && !o.m_DontDestroy).ToList())
                DestroyNow(Root);
            LoadedScenes.Clear();
        }

        public static bool Idle => s_Loads.Count == 0 && m_DestroyQueue.Count == 0 && s_Coroutines.All(WaitsOnTimer)
            && !Objects.SelectMany(o => o.m_Components.OfType<MonoBehaviour>()).Any(b => !b.m_Started && Runs(b));

        // Runs frames until nothing but timers is pending.
        public static void RunUntilIdle()
        {
            for (int Count = 0; Count < 5000 && !QuitRequested; Count++)
            {
                Frame();
                if (Idle)
                    return;
                if (s_Coroutines.Any(c => c.m_Wait is WWW))
                    System.Threading.Thread.Sleep(2);
            }
        }

        public static void Wait(float _Seconds)
        {
            for (float Until = Time.time + _Seconds; Time.time < Until && !QuitRequested;)
                Frame();
            RunUntilIdle();
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public static class SceneManager
    {
        public static void LoadScene(string _Name, LoadSceneMode _Mode = LoadSceneMode.Single) => Engine.Load(_Name, _Mode);
        public static AsyncOperation LoadSceneAsync(string _Name, LoadSceneMode _Mode = LoadSceneMode.Single) => Engine.Load(_Name, _Mode);
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 _Arg0);

    public abstract class UnityEventBase { }

    public class UnityEvent : UnityEventBase
    {
        readonly List<UnityAction> m_Listeners = new List<UnityAction>();
        public void AddListener(UnityAction _Call) => m_Listeners.Add(_Call);
        public void Invoke() => m_Listeners.ToList().ForEach(l => l());
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        readonly List<UnityAction<T0>> m_Listeners = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> _Call) => m_Listeners.Add(_Call);
        public void Invoke(T0 _Arg0) => m_Listeners.ToList().ForEach(l => l(_Arg0));
    }
}

namespace UnityEngine.UI
{
    public class Text : MonoBehaviour { public string text = ""; }

    public class Image : MonoBehaviour
    {
        public Sprite sprite;
        public float fillAmount = 1f;
    }

    public class Selectable : MonoBehaviour { public bool interactable = true; }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class Toggle : Selectable
    {
        public class ToggleEvent : UnityEvent<bool> { }
        public ToggleEvent onValueChanged = new ToggleEvent();
        bool m_IsOn;

        public bool isOn
        {
            get => m_IsOn;
            set
            {
                if (m_IsOn == value)
                    return;
                m_IsOn = value;
                onValueChanged.Invoke(value);
            }
        }
    }

    public class ScrollRect : MonoBehaviour { public RectTransform content; }
}
