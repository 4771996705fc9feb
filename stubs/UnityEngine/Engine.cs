// The engine stand-in's own loop: the scene's objects, the frame loop with Unity's messages, coroutines,
// invokes, Instantiate, deferred Destroy and scene changes. Not a Unity type: the host and the tests drive it
// (Reset, Step, Run, ApplicationPause, ApplicationQuit).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		const BindingFlags AnyInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

		class State
		{
			public bool awoken;
			public bool started;
			public bool enabledCalled;
		}

		static readonly List<GameObject> sceneObjects = new List<GameObject>();
		static readonly HashSet<GameObject> kept = new HashSet<GameObject>();
		static readonly Dictionary<Component, State> states = new Dictionary<Component, State>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
		static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
		static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();
		static int assetDepth;
		static string pendingLevel;

		class InvokeEntry
		{
			public MonoBehaviour target;
			public string method;
			public float time;
			public float repeat;
		}

		static Engine()
		{
			// Unity's players parse the game's tables with an English culture.
			System.Globalization.CultureInfo.DefaultThreadCurrentCulture = System.Globalization.CultureInfo.InvariantCulture;
			System.Globalization.CultureInfo.CurrentCulture = System.Globalization.CultureInfo.InvariantCulture;
		}

		/// <summary>Fixed length of one frame in simulated seconds.</summary>
		public static float frameTime = 1f / 30f;

		// ---- control for the host and tests ----

		/// <summary>Removes every object and resets time, random seed, input, prefs cache, resources root and cache, and logs.</summary>
		public static void Reset()
		{
			foreach(GameObject go in new List<GameObject>(sceneObjects))
				MarkDestroyed(go, false);
			sceneObjects.Clear();
			kept.Clear();
			states.Clear();
			coroutines.Clear();
			destroyQueue.Clear();
			invokes.Clear();
			pendingLevel = null;
			Time.timeValue = 0f;
			Time.frame = 0;
			Input.Reset();
			PlayerPrefs.Reload();
			Resources.root = Resources.defaultRoot;
			Resources.ClearCache();
			Application.loadedLevels.Clear();
			Application.openedUrls.Clear();
			Application.quitRequested = false;
			Application.sceneLoader = null;
			Application.logCallback = null;
			Application.loadedLevelName = "";
			Application.systemLanguage = SystemLanguage.English;
			Application.platform = RuntimePlatform.LinuxPlayer;
			Time.timeScale = 1f;
			Random.InitState(0);
			Physics.pointed = null;
			lock(Debug.log) {
				Debug.log.Clear();
			}
		}

		/// <summary>Runs one frame: input, Start, Update, coroutines, invokes, LateUpdate, OnGUI, then end-of-frame destroys and scene change.</summary>
		public static void Step()
		{
			// Each step adds the fixed frameTime to the clock that WaitForSeconds, Invoke and
			// Destroy delays are measured against, and Time.timeScale is not read. In Unity, frame
			// length follows real time and the scaled clock follows timeScale.
			Time.deltaTimeValue = frameTime;
			Time.timeValue += frameTime;
			Time.frame++;
			Input.BeginFrame();

			StartPending();
			// No FixedUpdate or physics step runs here. Unity calls FixedUpdate on its own fixed
			// timestep alongside the frame loop.
			foreach(MonoBehaviour b in StartedBehaviours())
				Call(b, "Update");
			StepCoroutines();
			StepInvokes();
			foreach(MonoBehaviour b in StartedBehaviours())
				Call(b, "LateUpdate");
			// OnGUI runs once per frame here. Unity calls it once for each GUI event, which is at
			// least a layout pass and a repaint pass per frame.
			foreach(MonoBehaviour b in StartedBehaviours())
				Call(b, "OnGUI");
			EndOfFrame();
		}

		/// <summary>Runs frames for the given simulated seconds.</summary>
		public static void Run(float seconds)
		{
			int frames = Math.Max(1, (int)Math.Ceiling(seconds / frameTime - 1e-4));
			for(int i = 0; i < frames; i++)
				Step();
		}

		/// <summary>Runs frames until the condition holds or the simulated time runs out; says whether it held.</summary>
		public static bool RunUntil(Func<bool> condition, float maxSeconds)
		{
			float end = Time.timeValue + maxSeconds;
			while(!condition()) {
				if(Time.timeValue >= end)
					return false;
				Step();
			}
			return true;
		}

		public static void ApplicationPause(bool paused)
		{
			foreach(MonoBehaviour b in ActiveBehaviours())
				Call(b, "OnApplicationPause", paused);
		}

		public static void ApplicationQuit()
		{
			foreach(MonoBehaviour b in ActiveBehaviours())
				Call(b, "OnApplicationQuit");
		}

		/// <summary>Objects made inside this scope are assets (prefabs): not in the scene, never updated.</summary>
		public static IDisposable AssetScope()
		{
			assetDepth++;
			return new ScopeEnd();
		}

		class ScopeEnd : IDisposable
		{
			public void Dispose()
			{
				assetDepth--;
			}
		}

		// ---- objects ----

		internal static void Register(GameObject go)
		{
			if(assetDepth > 0)
				return;
			sceneObjects.Add(go);
		}

		static bool InScene(GameObject go)
		{
			return sceneObjects.Contains(go);
		}

		static State StateOf(Component c)
		{
			State s;
			if(!states.TryGetValue(c, out s)) {
				s = new State();
				states[c] = s;
			}
			return s;
		}

		internal static void OnComponentAdded(Component c)
		{
			if(!InScene(c.gameObject) || !c.gameObject.activeInHierarchy)
				return;
			Activate(c);
		}

		static void Activate(Component c)
		{
			AudioSource audio = c as AudioSource;
			if(audio != null && audio.enabled && audio.playOnAwake && audio.clip != null)
				audio.Play();
			MonoBehaviour b = c as MonoBehaviour;
			if(b == null || b.destroyed)
				return;
			State s = StateOf(b);
			if(!s.awoken) {
				s.awoken = true;
				Call(b, "Awake");
			}
			if(b.enabled && !s.enabledCalled && !b.destroyed && b.gameObject.activeInHierarchy) {
				s.enabledCalled = true;
				Call(b, "OnEnable");
			}
		}

		static void Deactivate(Component c)
		{
			if(c is AudioSource)
				((AudioSource)c).Stop();
			MonoBehaviour b = c as MonoBehaviour;
			if(b == null)
				return;
			State s = StateOf(b);
			if(s.enabledCalled) {
				s.enabledCalled = false;
				Call(b, "OnDisable");
			}
		}

		internal static void OnEnabledChanged(Behaviour behaviour)
		{
			if(!InScene(behaviour.gameObject) || !behaviour.gameObject.activeInHierarchy)
				return;
			if(behaviour.enabled)
				Activate(behaviour);
			else
				Deactivate(behaviour);
		}

		internal static void OnActiveChanged(GameObject go, bool wasActive)
		{
			if(!InScene(go) || wasActive == go.activeInHierarchy)
				return;
			if(!go.activeInHierarchy)
				StopCoroutinesUnder(go);
			ApplyActivation(go.transform, go.activeInHierarchy, true);
		}

		// The object switched itself is always applied; below it, children that are off themselves do not change.
		static void ApplyActivation(Transform t, bool active, bool switched = false)
		{
			if(!switched && !t.gameObject.activeSelf)
				return;
			foreach(Component c in new List<Component>(t.gameObject.components)) {
				if(active)
					Activate(c);
				else
					Deactivate(c);
			}
			foreach(Transform child in new List<Transform>(t.children))
				ApplyActivation(child, active);
		}

		static void StopCoroutinesUnder(GameObject go)
		{
			foreach(Coroutine c in coroutines) {
				if(c.owner.transform.IsChildOf(go.transform))
					c.done = true;
			}
		}

		static List<MonoBehaviour> ActiveBehaviours()
		{
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			foreach(GameObject go in new List<GameObject>(sceneObjects)) {
				if(go.destroyed || !go.activeInHierarchy)
					continue;
				foreach(Component c in go.components) {
					MonoBehaviour b = c as MonoBehaviour;
					if(b != null && !b.destroyed && b.enabled)
						list.Add(b);
				}
			}
			return list;
		}

		// Behaviours added during this frame's Start calls start next frame; none is updated before its Start.
		static List<MonoBehaviour> StartedBehaviours()
		{
			List<MonoBehaviour> list = ActiveBehaviours();
			list.RemoveAll(b => !StateOf(b).started);
			return list;
		}

		static void CallStart(MonoBehaviour b)
		{
			State s = StateOf(b);
			if(s.started || !s.awoken || b.destroyed || !b.isActiveAndEnabled)
				return;
			s.started = true;
			object result = Call(b, "Start");
			IEnumerator routine = result as IEnumerator;
			if(routine != null)
				StartCoroutine(b, routine, "Start");
		}

		/// <summary>Starts every component that has not started yet (as Unity does before their first Update).</summary>
		public static void StartPending()
		{
			foreach(MonoBehaviour b in ActiveBehaviours())
				CallStart(b);
		}

		// ---- messages ----

		static MethodInfo FindMethod(Type type, string name, int maxParameters)
		{
			for(Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType) {
				foreach(MethodInfo m in t.GetMethods(AnyInstance | BindingFlags.DeclaredOnly)) {
					if(m.Name == name && m.GetParameters().Length <= maxParameters)
						return m;
				}
			}
			return null;
		}

		static object Call(object target, string name, params object[] args)
		{
			MethodInfo m = FindMethod(target.GetType(), name, args.Length);
			if(m == null)
				return null;
			return Invoke(target, m, args);
		}

		static object Invoke(object target, MethodInfo m, object[] args)
		{
			try {
				object[] pass = m.GetParameters().Length == 0 ? null : args;
				return m.Invoke(target, pass);
			}
			catch(TargetInvocationException ex) {
				Debug.LogError("Exception in " + target.GetType().Name + "." + m.Name + ": " + ex.InnerException);
				return null;
			}
			catch(ArgumentException ex) {
				Debug.LogError("Bad arguments for " + target.GetType().Name + "." + m.Name + ": " + ex.Message);
				return null;
			}
		}

		internal static object InvokeMethod(MonoBehaviour target, string name, object value)
		{
			MethodInfo m = FindMethod(target.GetType(), name, 1);
			if(m == null) {
				Debug.LogError("Coroutine '" + name + "' couldn't be started: no such method on " + target.GetType().Name);
				return null;
			}
			return Invoke(target, m, new object[] { value });
		}

		internal static void SendMessage(GameObject go, string methodName, object value, SendMessageOptions options)
		{
			bool received = false;
			// Receivers are not filtered by active state, so an inactive object still gets the
			// message. Unity sends no messages to inactive objects.
			foreach(Component c in new List<Component>(go.components)) {
				MonoBehaviour b = c as MonoBehaviour;
				if(b == null || b.destroyed)
					continue;
				MethodInfo m = FindMethod(b.GetType(), methodName, 1);
				if(m == null)
					continue;
				received = true;
				Invoke(b, m, new object[] { value });
			}
			if(!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		// ---- coroutines ----

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			if(!owner.gameObject.activeInHierarchy) {
				Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine();
			c.owner = owner;
			c.routine = routine;
			c.methodName = methodName;
			coroutines.Add(c);
			Advance(c);
			return c;
		}

		static void Advance(Coroutine c)
		{
			bool more;
			try {
				more = c.routine.MoveNext();
			}
			catch(Exception ex) {
				Debug.LogError("Exception in coroutine " + c.owner.GetType().Name + "." + (c.methodName ?? "?") + ": " + ex);
				more = false;
			}
			if(!more || c.done) {
				c.done = true;
				// The coroutine that waits on this one goes on in the same frame, as in Unity.
				Coroutine waiter = c.waiter;
				if(waiter != null && !waiter.done && waiter.waitingFor == c && !waiter.owner.destroyed && Time.timeValue >= waiter.resumeTime)
					Advance(waiter);
				return;
			}
			object current = c.routine.Current;
			c.waitingFor = null;
			if(current is WaitForSeconds)
				c.resumeTime = Time.timeValue + ((WaitForSeconds)current).seconds;
			else if(current is IEnumerator)
				c.waitingFor = StartCoroutine(c.owner, (IEnumerator)current, null);
			else
				c.waitingFor = current;
			if(c.waitingFor is Coroutine)
				((Coroutine)c.waitingFor).waiter = c;
			if(!(current is WaitForSeconds))
				c.resumeTime = Time.timeValue + 1e-4f;
		}

		static bool Ready(Coroutine c)
		{
			if(Time.timeValue < c.resumeTime)
				return false;
			Coroutine inner = c.waitingFor as Coroutine;
			if(inner != null)
				return inner.done;
			WWW www = c.waitingFor as WWW;
			if(www != null)
				return www.isDone;
			AsyncOperation op = c.waitingFor as AsyncOperation;
			if(op != null)
				return op.isDone;
			// Any other yielded object, including null, resumes at the next frame's coroutine
			// step. Unity gives some yield instructions, such as WaitForEndOfFrame, their own
			// point within the same frame.
			return true;
		}

		static void StepCoroutines()
		{
			foreach(Coroutine c in new List<Coroutine>(coroutines)) {
				if(c.done)
					continue;
				if(c.owner.destroyed || c.owner.gameObject.destroyed) {
					c.done = true;
					continue;
				}
				if(Ready(c))
					Advance(c);
			}
			coroutines.RemoveAll(c => c.done);
		}

		internal static void StopCoroutines(MonoBehaviour owner, string methodName, IEnumerator routine)
		{
			foreach(Coroutine c in coroutines) {
				if(c.owner != owner)
					continue;
				if(methodName != null && c.methodName != methodName)
					continue;
				if(routine != null && c.routine != routine)
					continue;
				c.done = true;
			}
		}

		// ---- invokes ----

		internal static void AddInvoke(MonoBehaviour target, string method, float time, float repeat)
		{
			invokes.Add(new InvokeEntry { target = target, method = method, time = Time.timeValue + time, repeat = repeat });
		}

		internal static void CancelInvoke(MonoBehaviour target, string method)
		{
			invokes.RemoveAll(e => e.target == target && (method == null || e.method == method));
		}

		static void StepInvokes()
		{
			foreach(InvokeEntry e in new List<InvokeEntry>(invokes)) {
				if(e.target.destroyed) {
					invokes.Remove(e);
					continue;
				}
				if(Time.timeValue < e.time || !e.target.isActiveAndEnabled)
					continue;
				if(e.repeat > 0f)
					e.time += e.repeat;
				else
					invokes.Remove(e);
				Call(e.target, e.method);
			}
		}

		// ---- Instantiate ----

		internal static Object Instantiate(Object original)
		{
			if(original == null)
				throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject go = original as GameObject;
			Component component = original as Component;
			if(component != null)
				go = component.gameObject;
			if(go == null)
				return (Object)CopyFields(original, Activator.CreateInstance(original.GetType(), true), null);

			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceComparer.Instance);
			GameObject copy;
			assetDepth++;
			try {
				copy = CloneTree(go, null, map);
			}
			finally {
				assetDepth--;
			}
			copy.name = go.name + "(Clone)";
			foreach(KeyValuePair<Object, Object> pair in map) {
				if(pair.Key is Component && !(pair.Key is Transform))
					CopyFields(pair.Key, pair.Value, map);
			}
			foreach(KeyValuePair<Object, Object> pair in map) {
				if(pair.Value is GameObject)
					sceneObjects.Add((GameObject)pair.Value);
			}
			if(copy.activeInHierarchy)
				ApplyActivation(copy.transform, true);
			return component != null ? map[component] : copy;
		}

		static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject copy = new GameObject(source.name);
			copy.tag = source.tag;
			copy.layer = source.layer;
			if(!source.activeSelf)
				copy.SetActive(false);
			map[source] = copy;
			Transform st = source.transform, ct = copy.transform;
			map[st] = ct;
			ct.localPosition = st.localPosition;
			ct.localRotation = st.localRotation;
			ct.localScale = st.localScale;
			if(parent != null)
				ct.SetParent(parent);
			foreach(Component c in source.components) {
				if(c is Transform || c.destroyed)
					continue;
				Component cc = (Component)Activator.CreateInstance(c.GetType(), true);
				cc.gameObjectValue = copy;
				copy.components.Add(cc);
				map[c] = cc;
			}
			foreach(Transform child in st.children)
				CloneTree(child.gameObject, ct, map);
			return copy;
		}

		// ---- serialized fields ----
		// Unity keeps (and Instantiate copies) a script's public or [SerializeField] fields of the types it can
		// serialize; the stand-ins' own fields are all engine state. Such fields are never null: strings are empty,
		// arrays and lists empty, [Serializable] classes created.

		static bool Serialized(FieldInfo f)
		{
			if(f.IsInitOnly || f.IsStatic || (f.Attributes & FieldAttributes.NotSerialized) != 0 || f.DeclaringType == typeof(Component))
				return false;
			if(f.DeclaringType.Assembly == typeof(Object).Assembly)
				return true;
			return (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && SerializableType(f.FieldType);
		}

		static bool SerializableType(Type t)
		{
			if(t.IsArray)
				return t.GetArrayRank() == 1 && SerializableType(t.GetElementType());
			if(t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
				return SerializableType(t.GetGenericArguments()[0]);
			if(typeof(Delegate).IsAssignableFrom(t) || t.IsAbstract && !typeof(Object).IsAssignableFrom(t))
				return false;
			return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || t.Assembly == typeof(Object).Assembly
				|| t.IsDefined(typeof(SerializableAttribute), false) && t.Assembly != typeof(object).Assembly && !t.IsGenericType;
		}

		// A serialized value that is copied, not shared, by Instantiate.
		static bool IsSerializedClass(Type t)
		{
			return t.IsClass && t != typeof(string) && !t.IsArray && !typeof(Object).IsAssignableFrom(t) && !typeof(IList).IsAssignableFrom(t) && SerializableType(t);
		}

		static object NewInstance(Type t)
		{
			return t.GetConstructor(AnyInstance, null, Type.EmptyTypes, null) != null
				? Activator.CreateInstance(t, true)
				: System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
		}

		internal static void InitSerialized(object target, int depth = 0)
		{
			for(Type t = target.GetType(); t != null && t.Assembly != typeof(Object).Assembly; t = t.BaseType) {
				foreach(FieldInfo f in t.GetFields(AnyInstance | BindingFlags.DeclaredOnly)) {
					if(!Serialized(f) || f.GetValue(target) != null)
						continue;
					Type ft = f.FieldType;
					if(ft == typeof(string))
						f.SetValue(target, "");
					else if(ft.IsArray)
						f.SetValue(target, Array.CreateInstance(ft.GetElementType(), 0));
					else if(ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>))
						f.SetValue(target, Activator.CreateInstance(ft));
					else if(IsSerializedClass(ft) && depth < 7) {
						object value = NewInstance(ft);
						InitSerialized(value, depth + 1);
						f.SetValue(target, value);
					}
				}
			}
		}

		static object CopyFields(object source, object target, Dictionary<Object, Object> map, int depth = 0)
		{
			for(Type t = source.GetType(); t != null && t != typeof(Object); t = t.BaseType) {
				foreach(FieldInfo f in t.GetFields(AnyInstance | BindingFlags.DeclaredOnly)) {
					if(Serialized(f))
						f.SetValue(target, Remap(f.GetValue(source), map, depth));
				}
			}
			return target;
		}

		static object Remap(object value, Dictionary<Object, Object> map, int depth)
		{
			if(value == null)
				return value;
			Object o = value as Object;
			if(o != null) {
				Object mapped;
				return map != null && map.TryGetValue(o, out mapped) ? mapped : value;
			}
			Type type = value.GetType();
			Array array = value as Array;
			if(array != null) {
				Array copy = (Array)array.Clone();
				for(int i = 0; i < copy.Length; i++)
					copy.SetValue(Remap(copy.GetValue(i), map, depth), i);
				return copy;
			}
			IList list = value as IList;
			if(list != null && type.IsGenericType) {
				IList copy = (IList)Activator.CreateInstance(type);
				foreach(object item in list)
					copy.Add(Remap(item, map, depth));
				return copy;
			}
			if(IsSerializedClass(type) && depth < 7)
				return CopyFields(value, NewInstance(type), map, depth + 1);
			return value;
		}

		class ReferenceComparer : IEqualityComparer<Object>
		{
			public static readonly ReferenceComparer Instance = new ReferenceComparer();

			public bool Equals(Object a, Object b)
			{
				return ReferenceEquals(a, b);
			}

			public int GetHashCode(Object o)
			{
				return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(o);
			}
		}

		// ---- Destroy ----

		internal static void Destroy(Object obj, float t)
		{
			if((object)obj == null)
				return;
			destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.timeValue + t));
		}

		static void EndOfFrame()
		{
			foreach(KeyValuePair<Object, float> entry in new List<KeyValuePair<Object, float>>(destroyQueue)) {
				if(entry.Value > Time.timeValue + 1e-4f)
					continue;
				destroyQueue.Remove(entry);
				DestroyNow(entry.Key);
			}
			if(pendingLevel != null) {
				string level = pendingLevel;
				pendingLevel = null;
				foreach(GameObject go in new List<GameObject>(sceneObjects)) {
					if(!go.destroyed && (object)go.transform.parent == null && !kept.Contains(go))
						DestroyNow(go);
				}
				if(Application.sceneLoader != null)
					Application.sceneLoader(level);
			}
		}

		static void DestroyNow(Object obj)
		{
			if(obj.destroyed)
				return;
			GameObject go = obj as GameObject;
			if(go != null) {
				if((object)go.transform.parent != null)
					go.transform.parent.children.Remove(go.transform);
				MarkDestroyed(go, true);
				return;
			}
			Component c = obj as Component;
			if(c != null) {
				Deactivate(c);
				CallDestroy(c);
				c.destroyed = true;
				states.Remove(c);
				c.gameObject.components.Remove(c);
				return;
			}
			obj.destroyed = true;
		}

		// As Unity: the whole tree is disabled first, then each component gets OnDestroy, then all are gone.
		static void MarkDestroyed(GameObject go, bool callbacks)
		{
			List<GameObject> tree = new List<GameObject>();
			CollectTree(go.transform, tree);
			if(callbacks) {
				foreach(GameObject g in tree) {
					foreach(Component c in new List<Component>(g.components))
						Deactivate(c);
				}
				foreach(GameObject g in tree) {
					foreach(Component c in new List<Component>(g.components))
						CallDestroy(c);
				}
			}
			foreach(GameObject g in tree) {
				foreach(Component c in g.components) {
					c.destroyed = true;
					states.Remove(c);
				}
				g.destroyed = true;
				sceneObjects.Remove(g);
				kept.Remove(g);
			}
		}

		static void CollectTree(Transform t, List<GameObject> tree)
		{
			tree.Add(t.gameObject);
			foreach(Transform child in t.children)
				CollectTree(child, tree);
		}

		static void CallDestroy(Component c)
		{
			State s;
			if(c is MonoBehaviour && states.TryGetValue(c, out s) && s.awoken)
				Call(c, "OnDestroy");
		}

		internal static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject;
			if(go == null && target is Component)
				go = ((Component)target).gameObject;
			if(go != null)
				kept.Add(go.transform.root.gameObject);
		}

		internal static void LoadLevel(string name)
		{
			pendingLevel = name;
		}

		// ---- finding ----

		internal static Object FindObjectOfType(Type type)
		{
			foreach(GameObject go in sceneObjects) {
				if(go.destroyed || !go.activeInHierarchy)
					continue;
				Component c = go.GetComponent(type);
				if(c != null)
					return c;
			}
			return null;
		}

		public static T[] FindObjectsOfType<T>() where T : Component
		{
			List<T> list = new List<T>();
			foreach(GameObject go in sceneObjects) {
				if(!go.destroyed && go.activeInHierarchy)
					list.AddRange(go.GetComponents<T>());
			}
			return list.ToArray();
		}

		internal static GameObject Find(string name)
		{
			foreach(GameObject go in sceneObjects) {
				if(!go.destroyed && go.activeInHierarchy && go.name == name)
					return go;
			}
			return null;
		}

		internal static GameObject FindWithTag(string tag)
		{
			foreach(GameObject go in sceneObjects) {
				if(!go.destroyed && go.activeInHierarchy && go.tag == tag)
					return go;
			}
			return null;
		}

		internal static Type FindType(string name)
		{
			Type type;
			if(types.TryGetValue(name, out type))
				return type;
			try {
				// The game's assembly, as Unity names it, may not be loaded before its first type is asked for.
				Assembly.Load("Assembly-CSharp");
			}
			catch(System.IO.IOException) {
			}
			foreach(Assembly assembly in AppDomain.CurrentDomain.GetAssemblies()) {
				type = assembly.GetType(name, false) ?? assembly.GetType("UnityEngine." + name, false);
				if(type != null)
					break;
			}
			types[name] = type;
			return type;
		}
	}
}
