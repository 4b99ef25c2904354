// Stand-in for the Unity engine (UnityEngine and its UI, Events and SceneManagement namespaces): only the
// members the game calls, plus Host, the frame loop that Unity's player runs. One frame is one 0.02 s step.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 one => new Vector3(1, 1, 1);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float f) => new Vector3(a.x * f, a.y * f, a.z * f);
        public static Vector3 Scale(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
        public float magnitude => (float)Math.Sqrt(x * x + y * y + z * z);
    }

    public struct Quaternion
    {
        public float x, y, z, w;
        public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
        public static Quaternion identity => new Quaternion(0, 0, 0, 1);

        static Quaternion Axis(Vector3 v, float deg)
        {
            v = v * (float)Math.Sin(deg * Math.PI / 360);
            return new Quaternion(v.x, v.y, v.z, (float)Math.Cos(deg * Math.PI / 360));
        }

        // Unity turns about z first, then x, then y.
        public static Quaternion Euler(float x, float y, float z) => Axis(new Vector3(0, 1, 0), y) * Axis(new Vector3(1, 0, 0), x) * Axis(new Vector3(0, 0, 1), z);
        public static Quaternion Euler(Vector3 e) => Euler(e.x, e.y, e.z);

        public Vector3 eulerAngles
        {
            get
            {
                double sx = Math.Max(-1, Math.Min(1, -2 * (y * z - w * x)));
                double ex = Math.Asin(sx), ey = Math.Atan2(2 * (x * z + w * y), 1 - 2 * (x * x + y * y));
                double ez = Math.Atan2(2 * (x * y + w * z), 1 - 2 * (x * x + z * z));
                return new Vector3(Deg(ex), Deg(ey), Deg(ez));
            }
        }

        static float Deg(double rad)
        {
            double d = rad * 180 / Math.PI % 360;
            return (float)(d < 0 ? d + 360 : d);
        }

        public static Quaternion Inverse(Quaternion q) => new Quaternion(-q.x, -q.y, -q.z, q.w);

        public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
            a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
            a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
            a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
            a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            Quaternion r = q * new Quaternion(v.x, v.y, v.z, 0) * Inverse(q);
            return new Vector3(r.x, r.y, r.z);
        }

        // Along the shorter arc.
        public static Quaternion Slerp(Quaternion a, Quaternion b, float t)
        {
            float dot = a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;
            double th = Math.Acos(Math.Min(1, Math.Abs(dot))), s = Math.Sin(th);
            float ka = (float)(s < 1e-5 ? 1 - t : Math.Sin((1 - t) * th) / s), kb = (float)(s < 1e-5 ? t : Math.Sin(t * th) / s) * (dot < 0 ? -1 : 1);
            return new Quaternion(ka * a.x + kb * b.x, ka * a.y + kb * b.y, ka * a.z + kb * b.z, ka * a.w + kb * b.w);
        }
    }

    public static class Mathf
    {
        public static float Abs(float f) => Math.Abs(f);
    }

    public static class Random
    {
        static System.Random sRandom = new System.Random();
        public static void InitState(int seed) { sRandom = new System.Random(seed); }
        public static int Range(int min, int max) => min < max ? sRandom.Next(min, max) : min;
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1080 here; Unity gives the real screen's width.
        /// </summary>
        public static int width => 1080;
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Values live only in memory for this run and Host.Reset clears them; Unity's PlayerPrefs
        /// are saved to disk.
        /// </summary>
        internal static readonly Dictionary<string, int> sInts = new Dictionary<string, int>();
        public static int GetInt(string key, int defaultValue = 0) => sInts.GetValueOrDefault(key, defaultValue);
        public static void SetInt(string key, int value) { sInts[key] = value; }
    }

    /// <summary>
    /// No load fails here, while Unity's Resources.Load gives null for a path with no asset.
    /// </summary>
    public static class Resources
    {
        // The art is missing: every asset loads as a blank placeholder of that name.
        public static T Load<T>(string path) where T : Object, new() => new T { name = path };
    }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    public class WaitForSeconds
    {
        internal readonly float mSeconds;
        public WaitForSeconds(float seconds) { mSeconds = seconds; }
    }

    public class Object
    {
        internal bool mDestroyed;
        public virtual string name { get; set; }

        public static implicit operator bool(Object o) => !ReferenceEquals(o, null) && !o.mDestroyed;
        public static bool operator ==(Object a, Object b) => !a || !b ? !a && !b : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);

        /// <summary>
        /// Copied components here keep their references to the original objects, whereas Unity
        /// points references inside the copied hierarchy at the copies.
        /// </summary>
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            GameObject go = original.Copy(null);
            go.name = original.name + "(Clone)";
            go.transform.position = position;
            go.transform.rotation = rotation;
            go.Wake(true);
            return go;
        }

        // Takes effect at the end of the frame.
        public static void Destroy(Object obj) { Host.sDoomed.Add((GameObject)obj); }
        /// <summary>
        /// Destroy and this accept only a GameObject here, and a component throws
        /// InvalidCastException; Unity's Destroy given a component removes just that component.
        /// </summary>
        public static void DestroyObject(Object obj) { Destroy(obj); }
        /// <summary>
        /// Takes only a GameObject here; Unity also accepts a component and keeps that component's
        /// GameObject.
        /// </summary>
        public static void DontDestroyOnLoad(Object obj) { ((GameObject)obj).mKeep = true; }
    }

    public class GameObject : Object
    {
        internal static readonly List<GameObject> sAll = new List<GameObject>();
        internal readonly List<Component> mComponents = new List<Component>();
        internal bool mActive = true, mKeep;
        public string tag = "Untagged";
        public Transform transform { get; }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            transform = components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
            transform.mGameObject = this;
            mComponents.Add(transform);
            sAll.Add(this);
        }

        public bool activeSelf => mActive;
        public bool activeInHierarchy => mActive && ParentActive;
        bool ParentActive => transform.parent == null || transform.parent.gameObject.activeInHierarchy;
        public bool CompareTag(string t) => tag == t;

        public void SetActive(bool value)
        {
            if (value == mActive) return;
            if (!value && ParentActive) Wake(false);
            mActive = value;
            if (value && ParentActive) Wake(true);
        }

        // Awake (the first time) and OnEnable, or OnDisable, down an active hierarchy.
        internal void Wake(bool on)
        {
            if (!mActive || Host.sLoading) return;
            foreach (MonoBehaviour b in mComponents.OfType<MonoBehaviour>().ToArray()) b.Wake(on);
            foreach (Transform t in transform.mChildren.ToArray()) t.gameObject.Wake(on);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T c = new T();
            c.mGameObject = this;
            mComponents.Add(c);
            if (c is MonoBehaviour b && activeInHierarchy && !Host.sLoading) b.Wake(true);
            return c;
        }

        public T GetComponent<T>() => mComponents.OfType<T>().FirstOrDefault();

        public static GameObject Find(string name) => sAll.FirstOrDefault(g => g.name == name && g.activeInHierarchy);

        // A copy with its children and components; references to them stay as they were.
        internal GameObject Copy(Transform parent)
        {
            GameObject go = new GameObject(name) { tag = tag, mActive = mActive };
            go.transform.SetParent(parent);
            go.transform.localPosition = transform.localPosition;
            go.transform.localRotation = transform.localRotation;
            go.transform.localScale = transform.localScale;
            foreach (Component c in mComponents.Skip(1)) go.mComponents.Add(c.CopyTo(go));
            foreach (Transform t in transform.mChildren) t.gameObject.Copy(go.transform);
            return go;
        }

        internal void DestroyNow(bool notify = true)
        {
            if (mDestroyed) return;
            // Only OnDisable is sent here; Unity also calls OnDestroy on each destroyed script.
            if (notify && activeInHierarchy) Wake(false);
            foreach (Transform t in transform.mChildren.ToArray()) t.gameObject.DestroyNow(false);
            transform.parent?.mChildren.Remove(transform);
            mDestroyed = true;
            mComponents.ForEach(c => c.mDestroyed = true);
            sAll.Remove(this);
        }
    }

    public class Component : Object
    {
        internal GameObject mGameObject;
        public GameObject gameObject => mGameObject;
        public Transform transform => mGameObject.transform;
        public override string name { get => mGameObject.name; set => mGameObject.name = value; }
        public T GetComponent<T>() => mGameObject.GetComponent<T>();

        internal Component CopyTo(GameObject go)
        {
            Component c = (Component)MemberwiseClone();
            c.mGameObject = go;
            return c;
        }
    }

    public class Transform : Component
    {
        internal Transform mParent;
        internal readonly List<Transform> mChildren = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent => mParent;
        public int childCount => mChildren.Count;
        public Transform GetChild(int index) => mChildren[index];

        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 l = localPosition + localRotation * Vector3.Scale(localScale, p);
            return mParent == null ? l : mParent.TransformPoint(l);
        }

        Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 l = Quaternion.Inverse(localRotation) * ((mParent == null ? p : mParent.InverseTransformPoint(p)) - localPosition);
            return new Vector3(l.x / localScale.x, l.y / localScale.y, l.z / localScale.z);
        }

        public Vector3 position
        {
            get => mParent == null ? localPosition : mParent.TransformPoint(localPosition);
            set => localPosition = mParent == null ? value : mParent.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => mParent == null ? localRotation : mParent.rotation * localRotation;
            set => localRotation = mParent == null ? value : Quaternion.Inverse(mParent.rotation) * value;
        }

        public Vector3 eulerAngles
        {
            get => rotation.eulerAngles;
            set => rotation = Quaternion.Euler(value);
        }

        // Keeps the world position and rotation.
        public void SetParent(Transform p)
        {
            Vector3 pos = position;
            Quaternion rot = rotation;
            mParent?.mChildren.Remove(this);
            mParent = p;
            p?.mChildren.Add(this);
            position = pos;
            rotation = rot;
        }

        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                t = t?.mChildren.Find(c => c.gameObject.name == part);
            }
            return t;
        }
    }

    public class RectTransform : Transform
    {
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        static readonly Dictionary<(Type, string), MethodInfo> sMethods = new Dictionary<(Type, string), MethodInfo>();
        internal bool mAwoken, mStarted;

        internal void Wake(bool on)
        {
            if (on && !mAwoken)
            {
                mAwoken = true;
                Call("Awake");
            }
            Call(on ? "OnEnable" : "OnDisable");
        }

        // Calls the method of that name, private ones included, where the script has it.
        internal object Call(string method, params object[] args)
        {
            if (!sMethods.TryGetValue((GetType(), method), out MethodInfo m))
            {
                sMethods[(GetType(), method)] = m = GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            }
            return m?.Invoke(this, m.GetParameters().Length == 0 ? null : args);
        }

        public void Invoke(string method, float time) { InvokeRepeating(method, time, 0); }

        public void InvokeRepeating(string method, float time, float repeatRate)
        {
            Host.sTimers.Add(new Host.Timer { mOwner = this, mMethod = method, mDue = Host.sTime + time, mRepeat = repeatRate });
        }

        public void CancelInvoke(string method) { Host.sTimers.RemoveAll(t => t.mOwner == this && t.mMethod == method); }

        public void StartCoroutine(IEnumerator routine) { Host.Resume(new Host.Timer { mOwner = this, mRoutine = routine }); }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
    }

    public class Collider : Component
    {
        public bool enabled = true;
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        internal Vector3 worldCenter => transform.TransformPoint(center);
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        /// <summary>
        /// Prints the clip's name instead of playing it.
        /// </summary>
        public void PlayOneShot(AudioClip clip) { Console.WriteLine("sound: " + clip.name); }
    }

    // Unity's player: runs the frames, the physics and the scene loads.
    public static class Host
    {
        public const float Step = 0.02f;
        internal static float sTime;
        internal static bool sLoading;
        internal static readonly List<GameObject> sDoomed = new List<GameObject>();
        internal static readonly List<Timer> sTimers = new List<Timer>();
        static HashSet<(Collider, Collider)> sTouching = new HashSet<(Collider, Collider)>();

        internal class Timer
        {
            public MonoBehaviour mOwner;
            public string mMethod;
            public IEnumerator mRoutine;
            public float mDue, mRepeat;
        }

        static List<T> Live<T>() => GameObject.sAll.Where(g => g.activeInHierarchy).SelectMany(g => g.mComponents.OfType<T>()).ToList();
        static List<MonoBehaviour> Scripts() => Live<MonoBehaviour>().FindAll(b => b.enabled);

        public static void Run(float seconds)
        {
            for (int i = (int)Math.Round(seconds / Step); i > 0; i--) Frame();
        }

        public static void Frame()
        {
            StartScripts();
            // FixedUpdate runs exactly once per frame here. In Unity it runs as many times as
            // fixed steps fit into the frame's time, which can be none or several.
            Scripts().ForEach(b => b.Call("FixedUpdate"));
            Physics();
            Scripts().FindAll(b => b.mStarted).ForEach(b => b.Call("Update"));
            sTime += Step;
            foreach (Timer t in sTimers.ToArray())
            {
                if (t.mDue > sTime + 0.001f || !sTimers.Remove(t) || !t.mOwner) continue;
                if (t.mRoutine != null) Resume(t);
                else
                {
                    if (t.mRepeat > 0) { t.mDue += t.mRepeat; sTimers.Add(t); }
                    t.mOwner.Call(t.mMethod);
                }
            }
            DG.Tweening.DOTween.Step(Step);
            sDoomed.ToList().ForEach(g => g.DestroyNow());
            sDoomed.Clear();
            if (SceneManagement.SceneManager.Load()) StartScripts();
        }

        static void StartScripts()
        {
            foreach (MonoBehaviour b in Scripts().FindAll(b => !b.mStarted))
            {
                b.mStarted = true;
                if (b.Call("Start") is IEnumerator routine) b.StartCoroutine(routine);
            }
        }

        internal static void Resume(Timer t)
        {
            if (!t.mRoutine.MoveNext()) return;
            t.mDue = sTime + (t.mRoutine.Current is WaitForSeconds w ? w.mSeconds : 0);
            sTimers.Add(t);
        }

        // Bodies move by their velocity; two enabled colliders, one with a body, that begin to overlap
        // are both told so.
        static void Physics()
        {
            // Bodies move only by their velocity here; Unity's Rigidbody also has gravity on by
            // default.
            Live<Rigidbody>().ForEach(r => r.transform.position += r.velocity * Step);
            List<SphereCollider> cols = Live<SphereCollider>().FindAll(c => c.enabled);
            HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < cols.Count; i++)
            {
                for (int j = i + 1; j < cols.Count; j++)
                {
                    SphereCollider a = cols[i], b = cols[j];
                    // There is no trigger flag here, so every new overlap is reported. Unity sends
                    // OnTriggerEnter only when one of the two colliders is a trigger, and Unity
                    // also scales a sphere's radius by its transform's scale, which this check
                    // does not.
                    if ((a.GetComponent<Rigidbody>() || b.GetComponent<Rigidbody>()) && (a.worldCenter - b.worldCenter).magnitude < a.radius + b.radius)
                    {
                        touching.Add((a, b));
                    }
                }
            }
            foreach ((Collider a, Collider b) in touching.Except(sTouching).ToList())
            {
                Tell(a.gameObject, b);
                Tell(b.gameObject, a);
            }
            sTouching = touching;
        }

        static void Tell(GameObject go, Collider other)
        {
            if (go) go.mComponents.OfType<MonoBehaviour>().ToList().ForEach(b => b.Call("OnTriggerEnter", other));
        }

        // A fresh start of the program: no objects, settings, tweens or phone state left.
        public static void Reset()
        {
            GameObject.sAll.FindAll(g => g.transform.parent == null).ForEach(g => g.DestroyNow());
            sTimers.Clear();
            PlayerPrefs.sInts.Clear();
            DG.Tweening.DOTween.Clear();
            Phone.Reset();
        }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent
    {
        UnityAction mCalls;
        public void AddListener(UnityAction call) { mCalls += call; }
        public void RemoveListener(UnityAction call) { mCalls -= call; }
        public void Invoke() { mCalls?.Invoke(); }
    }

    public class UnityEvent<T0>
    {
        UnityAction<T0> mCalls;
        public void AddListener(UnityAction<T0> call) { mCalls += call; }
        public void RemoveListener(UnityAction<T0> call) { mCalls -= call; }
        public void Invoke(T0 arg0) { mCalls?.Invoke(arg0); }
    }
}

namespace UnityEngine.UI
{
    public class Button : Behaviour
    {
        public Events.UnityEvent onClick = new Events.UnityEvent();
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex;
        public string name;
        /// <summary>
        /// Objects kept by DontDestroyOnLoad count as roots here; Unity moves them to a separate
        /// scene, so they are not roots of the active one.
        /// </summary>
        public GameObject[] GetRootGameObjects() => GameObject.sAll.Where(g => g.transform.parent == null).ToArray();
    }

    public static class SceneManager
    {
        static readonly List<(string mName, Action mBuild)> sScenes = new List<(string, Action)>();
        static int sActive = -1, sPending = -1;

        // The host adds the scenes in build order.
        public static void AddScene(string name, Action build)
        {
            if (!sScenes.Exists(s => s.mName == name)) sScenes.Add((name, build));
        }

        /// <summary>
        /// An unknown name gives index -1, which leaves nothing pending, so no load happens and
        /// nothing is reported. Unity logs an error for a scene that is not in the build.
        /// </summary>
        public static void LoadScene(string name) { LoadScene(sScenes.FindIndex(s => s.mName == name)); }
        public static void LoadScene(int index) { sPending = index; }
        public static Scene GetActiveScene() => new Scene { buildIndex = sActive, name = sActive < 0 ? null : sScenes[sActive].mName };

        // At the end of the frame: every object not kept goes, and the new scene is built and woken.
        internal static bool Load()
        {
            if (sPending < 0) return false;
            GameObject.sAll.FindAll(g => !g.mKeep && g.transform.parent == null).ForEach(g => g.DestroyNow());
            sActive = sPending;
            sPending = -1;
            int first = GameObject.sAll.Count;
            Host.sLoading = true;
            sScenes[sActive].mBuild();
            Host.sLoading = false;
            GameObject.sAll.Skip(first).Where(g => g.transform.parent == null).ToList().ForEach(g => g.Wake(true));
            return true;
        }
    }
}
