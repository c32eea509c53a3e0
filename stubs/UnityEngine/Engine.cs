// Stand-in for the Unity player itself (no Unity API): the scene's objects, the frame loop the host
// steps, the script messages sent by reflection, Destroy at the end of the frame, level loading,
// pause and quit, and the printed lines of a run.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        private enum Phase
        {
            Idle,
            Start,
            Update,
            Coroutines,
            LateUpdate,
            EndOfFrame,
            Late
        }

        // Scene objects and components in creation order (prefab assets are not in them).
        internal static readonly List<GameObject> sceneObjects = new List<GameObject>();
        internal static readonly List<Component> sceneComponents = new List<Component>();
        private static readonly List<GameObject> s_Assets = new List<GameObject>();
        private static readonly List<MonoBehaviour> s_PendingStart = new List<MonoBehaviour>();
        private static readonly List<KeyValuePair<Object, float>> s_DestroyQueue = new List<KeyValuePair<Object, float>>();
        private static readonly List<Action> s_NextFrame = new List<Action>();
        private static readonly Dictionary<int, KeyValuePair<string, Action>> s_Levels = new Dictionary<int, KeyValuePair<string, Action>>();
        private static readonly Dictionary<(Type, string), MethodInfo[]> s_Methods = new Dictionary<(Type, string), MethodInfo[]>();
        private static readonly Dictionary<(Type, string), MethodInfo> s_NoArgMethods = new Dictionary<(Type, string), MethodInfo>();
        private static int s_PendingLevel = -1;
        private static Phase s_Phase = Phase.Idle;
        private static string s_DataPath;
        private static TextWriter s_Out = Console.Out;
        private static readonly List<string> s_Printed = new List<string>();

        // ---- Host side ----

        // Every line printed so far.
        public static List<string> Printed
        {
            get { return s_Printed; }
        }

        public static bool HasQuit { get; private set; }

        // The data folder (PlayerPrefs, persistentDataPath), created if missing. Until the host sets
        // one, a fresh folder under the temp folder (a first launch).
        public static string DataPath
        {
            get
            {
                if (s_DataPath == null)
                {
                    // Unlike Unity's persistentDataPath, which stays the same from launch to
                    // launch, a run that never sets DataPath gets a new empty folder, so nothing
                    // saved in one such run is seen by the next.
                    DataPath = Path.Combine(Path.GetTempPath(), "unity-data-" + Guid.NewGuid().ToString("N"));
                }
                return s_DataPath;
            }
            set
            {
                s_DataPath = value;
                if (!string.IsNullOrEmpty(value))
                {
                    Directory.CreateDirectory(value);
                }
            }
        }

        public static void Print(string line)
        {
            lock (s_Printed)
            {
                s_Printed.Add(line);
                if (s_Out != null)
                {
                    s_Out.WriteLine(line);
                }
            }
        }

        public static void RegisterLevel(int index, string name, Action build)
        {
            s_Levels[index] = new KeyValuePair<string, Action>(name, build);
        }

        // Runs the action during the next Step (after this frame's end-of-frame coroutines).
        public static void RunNextFrame(Action action)
        {
            lock (s_NextFrame)
            {
                s_NextFrame.Add(action);
            }
        }

        // One frame of deltaTime seconds.
        public static void Step(float deltaTime)
        {
            Action[] queued;
            lock (s_NextFrame)
            {
                queued = s_NextFrame.ToArray();
                s_NextFrame.Clear();
            }
            Time.Advance(deltaTime);

            s_Phase = Phase.Start;
            RunStarts();
            // Unlike a Unity frame, this step sends no FixedUpdate and no OnGUI and does no
            // physics. Scripts get only Start, Update and LateUpdate, plus the coroutine and
            // Invoke passes.
            s_Phase = Phase.Update;
            SendToRunning("Update");
            s_Phase = Phase.Coroutines;
            Coroutine.RunPass(false);
            MonoBehaviour.RunInvokes();
            foreach (Component component in sceneComponents.ToArray())
            {
                Behaviour behaviour = component as Behaviour;
                if (!(component is MonoBehaviour) && component.IsAlive && component.gameObject.activeInHierarchy
                    && ((object)behaviour == null || behaviour.m_Enabled))
                {
                    try
                    {
                        component.EngineTick();
                    }
                    catch (Exception e)
                    {
                        LogException(e);
                    }
                }
            }
            s_Phase = Phase.LateUpdate;
            SendToRunning("LateUpdate");
            s_Phase = Phase.EndOfFrame;
            Coroutine.RunPass(true);
            s_Phase = Phase.Late;
            foreach (Action action in queued)
            {
                try
                {
                    action();
                }
                catch (Exception e)
                {
                    LogException(e);
                }
            }
            RunDestroys();
            if (s_PendingLevel >= 0)
            {
                LoadPendingLevel();
            }
            Input.EndFrame();
            s_Phase = Phase.Idle;
        }

        // OnApplicationPause(paused) to every live script.
        public static void SetPaused(bool paused)
        {
            foreach (MonoBehaviour script in LiveScripts())
            {
                CallWith(script, "OnApplicationPause", paused);
            }
        }

        // OnApplicationQuit to every live script; the run is then over.
        public static void Quit()
        {
            if (HasQuit)
            {
                return;
            }
            foreach (MonoBehaviour script in LiveScripts())
            {
                Call(script, "OnApplicationQuit");
            }
            // Nothing is destroyed here. Scripts therefore get no OnDisable or OnDestroy, which
            // Unity sends after OnApplicationQuit as the scene unloads.
            HasQuit = true;
        }

        // Turns root (built inactive, so no Awake ran) into a prefab asset outside the scene.
        public static GameObject MakePrefab(GameObject root)
        {
            root.transform.AttachTo(null);
            MarkAsset(root);
            root.m_ActiveSelf = true;
            return root;
        }

        private static void MarkAsset(GameObject go)
        {
            go.m_IsAsset = true;
            sceneObjects.Remove(go);
            s_Assets.Add(go);
            foreach (Component component in go.m_Components)
            {
                sceneComponents.Remove(component);
            }
            foreach (Transform child in go.transform.m_Children)
            {
                MarkAsset(child.gameObject);
            }
        }

        // Destroys everything (OnDisable/OnDestroy for the scene) and forgets all state; for tests.
        public static void Reset()
        {
            for (int pass = 0; pass < 10 && sceneObjects.Count > 0; pass++)
            {
                foreach (GameObject go in sceneObjects.ToArray())
                {
                    if ((object)go.transform.m_Parent == null)
                    {
                        DestroyNow(go);
                    }
                }
            }
            foreach (GameObject go in s_Assets.ToArray())
            {
                MarkDestroyed(go);
            }
            sceneObjects.Clear();
            sceneComponents.Clear();
            s_Assets.Clear();
            s_PendingStart.Clear();
            s_DestroyQueue.Clear();
            lock (s_NextFrame)
            {
                s_NextFrame.Clear();
            }
            s_Levels.Clear();
            s_PendingLevel = -1;
            s_Phase = Phase.Idle;
            Coroutine.Clear();
            MonoBehaviour.ClearInvokes();
            Time.Reset();
            Application.Reset();
            PlayGameServices.Reset();
            HasQuit = false;
            lock (s_Printed)
            {
                s_Printed.Clear();
            }
        }

        // ---- The frame ----

        internal static bool BeforeEndOfFrame
        {
            get { return s_Phase != Phase.Idle && s_Phase < Phase.EndOfFrame; }
        }

        // Start for the scripts awake, enabled and active that have not had it (also for those that
        // appear during these Start calls).
        private static void RunStarts()
        {
            bool started = true;
            while (started && s_PendingStart.Count > 0)
            {
                started = false;
                MonoBehaviour[] pending = s_PendingStart.ToArray();
                s_PendingStart.Clear();
                foreach (MonoBehaviour script in pending)
                {
                    if (!script.IsAlive || script.gameObject.m_IsAsset)
                    {
                        continue;
                    }
                    if (!script.m_Enabled || !script.gameObject.activeInHierarchy)
                    {
                        s_PendingStart.Add(script);
                        continue;
                    }
                    started = true;
                    script.m_Started = true;
                    IEnumerator routine = Call(script, "Start") as IEnumerator;
                    if (routine != null && script.gameObject.activeInHierarchy)
                    {
                        Coroutine.Start(script, routine, null);
                    }
                }
            }
        }

        private static void SendToRunning(string message)
        {
            foreach (Component component in sceneComponents.ToArray())
            {
                MonoBehaviour script = component as MonoBehaviour;
                if ((object)script != null && script.m_Started && script.m_Enabled && script.IsAlive
                    && script.gameObject.activeInHierarchy)
                {
                    Call(script, message);
                }
            }
        }

        private static List<MonoBehaviour> LiveScripts()
        {
            List<MonoBehaviour> scripts = new List<MonoBehaviour>();
            foreach (Component component in sceneComponents)
            {
                MonoBehaviour script = component as MonoBehaviour;
                if ((object)script != null && script.m_Awoken && script.IsAlive && script.gameObject.activeInHierarchy)
                {
                    scripts.Add(script);
                }
            }
            return scripts;
        }

        // ---- Activation ----

        // After go's active flag or parent changed: OnEnable/OnDisable (Awake the first time) down
        // its hierarchy when its active-in-hierarchy state changed.
        internal static void ActivationChanged(GameObject go, bool wasActive)
        {
            bool active = go.activeInHierarchy;
            if (active == wasActive || go.m_IsAsset || go.m_Destroyed)
            {
                return;
            }
            if (active)
            {
                Activate(go);
            }
            else
            {
                Deactivate(go);
            }
        }

        // go has become active in the hierarchy.
        internal static void Activate(GameObject go)
        {
            foreach (Component component in go.m_Components.ToArray())
            {
                MonoBehaviour script = component as MonoBehaviour;
                if ((object)script != null && script.IsAlive && go.activeInHierarchy)
                {
                    Awaken(script);
                }
            }
            foreach (Transform child in go.transform.m_Children.ToArray())
            {
                if (child.gameObject.m_ActiveSelf && go.activeInHierarchy)
                {
                    Activate(child.gameObject);
                }
            }
        }

        // Awake the first time, then OnEnable when enabled; the script's object is active.
        internal static void Awaken(MonoBehaviour script)
        {
            if (script.gameObject.m_IsAsset)
            {
                return;
            }
            if (!script.m_Awoken)
            {
                script.m_Awoken = true;
                s_PendingStart.Add(script);
                Call(script, "Awake");
            }
            RefreshEnabled(script);
        }

        // go is no longer active in the hierarchy (or is being destroyed): OnDisable, and its
        // coroutines stop.
        private static void Deactivate(GameObject go)
        {
            foreach (Component component in go.m_Components.ToArray())
            {
                MonoBehaviour script = component as MonoBehaviour;
                if ((object)script != null)
                {
                    Disable(script);
                    Coroutine.StopAll(script, null);
                }
            }
            foreach (Transform child in go.transform.m_Children.ToArray())
            {
                if (child.gameObject.m_ActiveSelf)
                {
                    Deactivate(child.gameObject);
                }
            }
        }

        private static void Disable(MonoBehaviour script)
        {
            if (script.m_Live)
            {
                script.m_Live = false;
                Call(script, "OnDisable");
            }
        }

        // Sends OnEnable or OnDisable when the script's running state changed.
        internal static void RefreshEnabled(MonoBehaviour script)
        {
            bool live = script.m_Enabled && script.m_Awoken && script.IsAlive && !script.gameObject.m_IsAsset
                && script.gameObject.activeInHierarchy;
            if (live != script.m_Live)
            {
                script.m_Live = live;
                Call(script, live ? "OnEnable" : "OnDisable");
            }
        }

        // ---- Destroy ----

        internal static void QueueDestroy(Object obj, float delay)
        {
            s_DestroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
        }

        private static void RunDestroys()
        {
            for (int pass = 0; pass < 100; pass++)
            {
                List<Object> due = new List<Object>();
                for (int i = 0; i < s_DestroyQueue.Count; i++)
                {
                    if (s_DestroyQueue[i].Value <= Time.time)
                    {
                        due.Add(s_DestroyQueue[i].Key);
                        s_DestroyQueue.RemoveAt(i--);
                    }
                }
                if (due.Count == 0)
                {
                    return;
                }
                foreach (Object obj in due)
                {
                    DestroyNow(obj);
                }
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.m_Destroyed)
            {
                return;
            }
            GameObject go = obj as GameObject;
            Component component = obj as Component;
            if ((object)go != null)
            {
                if (go.activeInHierarchy && !go.m_IsAsset)
                {
                    Deactivate(go);
                }
                SendOnDestroy(go);
                go.transform.AttachTo(null);
                MarkDestroyed(go);
            }
            else if (component is Transform)
            {
                Debug.LogError("Destroying the transform component is not permitted. Destroy the game object '"
                    + component.name + "' instead.");
            }
            else if ((object)component != null)
            {
                if (!component.IsAlive)
                {
                    return;
                }
                MonoBehaviour script = component as MonoBehaviour;
                if ((object)script != null)
                {
                    Disable(script);
                    if (script.m_Awoken)
                    {
                        Call(script, "OnDestroy");
                    }
                    Coroutine.StopAll(script, null);
                }
                component.m_Destroyed = true;
                component.gameObject.m_Components.Remove(component);
                sceneComponents.Remove(component);
            }
            else
            {
                obj.m_Destroyed = true;
            }
        }

        private static void SendOnDestroy(GameObject go)
        {
            foreach (Component component in go.m_Components.ToArray())
            {
                MonoBehaviour script = component as MonoBehaviour;
                if ((object)script != null && script.m_Awoken && !script.m_Destroyed)
                {
                    Call(script, "OnDestroy");
                }
            }
            foreach (Transform child in go.transform.m_Children.ToArray())
            {
                SendOnDestroy(child.gameObject);
            }
        }

        private static void MarkDestroyed(GameObject go)
        {
            go.m_Destroyed = true;
            sceneObjects.Remove(go);
            s_Assets.Remove(go);
            foreach (Component component in go.m_Components)
            {
                component.m_Destroyed = true;
                sceneComponents.Remove(component);
                MonoBehaviour script = component as MonoBehaviour;
                if ((object)script != null)
                {
                    Coroutine.StopAll(script, null);
                }
            }
            foreach (Transform child in go.transform.m_Children)
            {
                MarkDestroyed(child.gameObject);
            }
        }

        // ---- Levels ----

        internal static void RequestLevel(int index)
        {
            if (!s_Levels.ContainsKey(index))
            {
                Debug.LogError("Level '" + index + "' couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            s_PendingLevel = index;
        }

        internal static void RequestLevel(string name)
        {
            foreach (KeyValuePair<int, KeyValuePair<string, Action>> level in s_Levels)
            {
                if (level.Value.Key == name)
                {
                    s_PendingLevel = level.Key;
                    return;
                }
            }
            Debug.LogError("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings.");
        }

        // Destroys the scene except what DontDestroyOnLoad keeps, builds the level, then sends
        // OnLevelWasLoaded(index).
        private static void LoadPendingLevel()
        {
            int index = s_PendingLevel;
            s_PendingLevel = -1;
            foreach (GameObject go in sceneObjects.ToArray())
            {
                if ((object)go.transform.m_Parent == null && !go.m_Destroyed && !IsKept(go))
                {
                    DestroyNow(go);
                }
            }
            KeyValuePair<string, Action> level = s_Levels[index];
            Time.LevelLoaded();
            try
            {
                level.Value();
            }
            catch (Exception e)
            {
                LogException(e);
            }
            foreach (MonoBehaviour script in LiveScripts())
            {
                CallWith(script, "OnLevelWasLoaded", index);
            }
        }

        private static bool IsKept(GameObject go)
        {
            if (go.m_DontDestroyOnLoad)
            {
                return true;
            }
            foreach (Transform child in go.transform.m_Children)
            {
                if (IsKept(child.gameObject))
                {
                    return true;
                }
            }
            return false;
        }

        // ---- Script methods by reflection ----

        // The instance methods of that name (private too) on the script's class and its bases up to
        // MonoBehaviour, the most derived first.
        internal static MethodInfo[] MethodsNamed(Type type, string name)
        {
            (Type, string) key = (type, name);
            MethodInfo[] methods;
            if (!s_Methods.TryGetValue(key, out methods))
            {
                List<MethodInfo> found = new List<MethodInfo>();
                for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
                {
                    foreach (MethodInfo method in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (method.Name == name && !method.ContainsGenericParameters)
                        {
                            found.Add(method);
                        }
                    }
                }
                methods = found.ToArray();
                s_Methods[key] = methods;
            }
            return methods;
        }

        // An engine message without parameter; answers what the method returned.
        internal static object Call(MonoBehaviour script, string name)
        {
            (Type, string) key = (script.GetType(), name);
            MethodInfo found;
            if (!s_NoArgMethods.TryGetValue(key, out found))
            {
                foreach (MethodInfo method in MethodsNamed(key.Item1, name))
                {
                    if (method.GetParameters().Length == 0)
                    {
                        found = method;
                        break;
                    }
                }
                s_NoArgMethods[key] = found;
            }
            return found == null ? null : Invoke(script, found, null);
        }

        // An engine message with one parameter.
        private static void CallWith(MonoBehaviour script, string name, object value)
        {
            foreach (MethodInfo method in MethodsNamed(script.GetType(), name))
            {
                ParameterInfo[] parameters = method.GetParameters();
                if (parameters.Length == 1 && parameters[0].ParameterType.IsInstanceOfType(value))
                {
                    Invoke(script, method, new object[] { value });
                    return;
                }
            }
        }

        // SendMessage to one script: false when it has no method of that name. With a value the
        // method may take it or nothing; without one it must take nothing.
        internal static bool CallMessage(MonoBehaviour script, string name, bool hasValue, object value)
        {
            MethodInfo[] methods = MethodsNamed(script.GetType(), name);
            if (methods.Length == 0)
            {
                return false;
            }
            if (hasValue)
            {
                foreach (MethodInfo method in methods)
                {
                    ParameterInfo[] parameters = method.GetParameters();
                    if (parameters.Length == 1 && (value == null ? !parameters[0].ParameterType.IsValueType : parameters[0].ParameterType.IsInstanceOfType(value)))
                    {
                        Invoke(script, method, new object[] { value });
                        return true;
                    }
                }
            }
            foreach (MethodInfo method in methods)
            {
                if (method.GetParameters().Length == 0)
                {
                    Invoke(script, method, null);
                    return true;
                }
            }
            Debug.LogError("Failed to call function " + name + " of class " + script.GetType().Name + "\nCalling function "
                + name + (hasValue ? " with a parameter of the wrong type." : " with no parameters but the function requires 1."));
            return true;
        }

        // Calls the method; an exception it throws is printed and the frame goes on, as in Unity.
        internal static object Invoke(MonoBehaviour script, MethodInfo method, object[] arguments)
        {
            try
            {
                return method.Invoke(script, arguments);
            }
            catch (TargetInvocationException e)
            {
                LogException(e.InnerException ?? e);
                return null;
            }
        }

        internal static void LogException(Exception e)
        {
            Print(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
        }
    }
}
