// Stand-in for the Unity engine's player loop, written so the game's scripts run without Unity: the host drives it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class Runner
    {
        public static Action<string> Print = Console.WriteLine;
        public static bool Quit;
        public static IEnumerable<GameObject> Objects => objects.ToList();

        internal static List<GameObject> objects = new List<GameObject>();
        internal static bool awaking, started;
        internal const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        internal static readonly Type[] AutoTypes = { typeof(Text), typeof(Image), typeof(RawImage), typeof(InputField), typeof(Button), typeof(AudioSource) };
        static List<Coroutine> routines = new List<Coroutine>();
        static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static double clock;
        static int frame;

        public static void Reset()
        {
            objects.Clear();
            routines.Clear();
            clock = 0;
            frame = 0;
            Time.deltaTime = 0;
            awaking = started = Quit = false;
            PlayerPrefs.Forget();
        }

        public static void StartScene()
        {
            awaking = true;
            // Awake runs here for components on inactive objects too, unlike Unity, which awakes
            // only active ones.
            foreach (Component c in Components())
                if (!c.awoke)
                    Awake(c);
            // Start likewise ignores activity here, while Unity starts only components on active
            // objects.
            foreach (Component c in Components())
                if (!c.started && c.gameObject.alive)
                    Begin(c);
            started = true;
        }

        public static void Frame(float dt)
        {
            Time.deltaTime = dt;
            clock += dt;
            frame++;
            foreach (Component c in Components())
                if (c is MonoBehaviour && c.gameObject.alive && c.gameObject.activeInHierarchy)
                {
                    if (!c.started)
                        Begin(c);
                    Call(c, "Update");
                }
            // null waits a frame, WaitForSeconds game time, WWW its request (blocking); anything else a frame.
            foreach (Coroutine co in routines.ToList())
            {
                object y = co.routine.Current;
                if (co.frame >= frame || y is WaitForSeconds && clock + 1e-6 < co.until)
                    continue;
                if (y is WWW www)
                    www.Wait();
                // Coroutines stop only when their object is destroyed, unlike Unity, which also
                // stops them when the object is deactivated.
                if (!co.owner.gameObject.alive || !Step(co))
                    routines.Remove(co);
            }
        }

        public static void Guard(Action a)
        {
            try
            {
                a();
            }
            catch (Exception e)
            {
                while (e is TargetInvocationException && e.InnerException != null)
                    e = e.InnerException;
                Print("error: " + e.Message);
            }
        }

        static List<Component> Components() => objects.SelectMany(o => o.comps).ToList();

        internal static void Awake(Component c)
        {
            c.awoke = true;
            Call(c, "Awake");
        }

        static void Begin(Component c)
        {
            c.started = true;
            Call(c, "Start");
        }

        static void Call(Component c, string name)
        {
            if (!methods.TryGetValue((c.GetType(), name), out MethodInfo m))
            {
                for (Type t = c.GetType(); m == null && t != null; t = t.BaseType)
                    m = t.GetMethod(name, Flags | BindingFlags.DeclaredOnly, Type.EmptyTypes);
                methods[(c.GetType(), name)] = m;
            }
            if (m != null)
                Guard(() =>
                {
                    // An enumerator returned by any message called here, Update included, is run
                    // as a coroutine, while Unity does that only for Start.
                    if (m.Invoke(c, null) is IEnumerator e)
                        Run((MonoBehaviour)c, e);
                });
        }

        internal static Coroutine Run(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine { owner = owner, routine = routine };
            if (Step(co))
                routines.Add(co);
            return co;
        }

        static bool Step(Coroutine co)
        {
            bool more = false;
            Guard(() => more = co.routine.MoveNext());
            co.frame = frame;
            if (more)
                co.until = clock + (co.routine.Current is WaitForSeconds w ? w.seconds : 0);
            return more;
        }

        // The scene file is not written: public engine-type fields left empty get fresh root objects.
        internal static void Fill(Component c)
        {
            foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
            {
                Type t = f.FieldType;
                if (Fillable(t) && f.GetValue(c) == null)
                    f.SetValue(c, Make(t, f.Name));
                else if (t.IsArray && Fillable(t.GetElementType()) && f.GetValue(c) is Array a)
                    for (int i = 0; i < a.Length; i++)
                        if (a.GetValue(i) == null)
                            a.SetValue(Make(t.GetElementType(), f.Name + "[" + i + "]"), i);
            }
        }

        static bool Fillable(Type t) => t == typeof(GameObject) || t == typeof(Transform) || t == typeof(AudioClip) || AutoTypes.Contains(t);

        static object Make(Type t, string name)
        {
            if (t == typeof(AudioClip))
                return new AudioClip { name = name };
            var g = new GameObject(name);
            if (t == typeof(GameObject))
                return g;
            if (t == typeof(Transform))
                return g.transform;
            return g.AddComponent(t);
        }
    }
}
