// Part of the Unity engine stand-in: UnityEngine.Engine, the host's handle (not Unity API): the player loop, scenes, resources, input and records.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
	/// Per-frame work of an engine component (animation, sound, particles), run after Update and the
	/// coroutines and before LateUpdate, on components of active objects.
	internal interface IEngineTick
	{
		void EngineTick(float deltaTime);
	}

	/// An engine component that needs its own fixups after Instantiate copied its fields.
	internal interface ICloneHook
	{
		void OnCloned();
	}

	public static class Engine
	{
		// Scene state.
		internal static List<GameObject> s_Objects = new List<GameObject>();
		internal static List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
		internal static List<Coroutine> s_Coroutines = new List<Coroutine>();
		static List<MonoBehaviour> s_PendingWake = new List<MonoBehaviour>();
		static List<MonoBehaviour> s_PendingStart = new List<MonoBehaviour>();
		static List<DelayedDestroy> s_Destroys = new List<DelayedDestroy>();
		static List<LevelLoad> s_Loads = new List<LevelLoad>();
		internal static int s_Hold;				// > 0 while a scene builder or Instantiate runs: Awake waits
		static int s_Stamp;						// counts coroutine yields, see RunCoroutines
		static float s_FixedAccumulator;

		// Registries.
		static Dictionary<string, Action> s_Scenes = new Dictionary<string, Action>();
		internal static Dictionary<string, Object> s_Resources = new Dictionary<string, Object>();
		static Dictionary<Type, ScriptMethods> s_Methods = new Dictionary<Type, ScriptMethods>();

		static string s_DataPath = Path.Combine(Path.GetTempPath(), "UnityEngineData");

		/// The folder behind Application.dataPath / persistentDataPath (PlayerPrefs live there too).
		public static string dataPath { get { return s_DataPath; } }

		/// Exceptions thrown by scripts (and engine errors such as a message without receiver), as text.
		public static List<string> errors { get; } = new List<string>();

		/// Every Debug.Log / LogWarning / LogError / LogException line.
		public static List<string> log { get; } = new List<string>();

		/// Where log lines are echoed as well; null = silent.
		public static TextWriter logWriter { get; set; }

		/// What the scripts' OnGUI drew this frame (label, box and button texts), in order.
		public static List<string> gui { get; } = new List<string>();

		/// The URLs Application.OpenURL was asked to open.
		public static List<string> openedUrls { get; } = new List<string>();

		/// Set by Application.Quit.
		public static bool quitRequested { get; internal set; }

		static bool s_QuitSaved;		// the PlayerPrefs were saved at the end of the frame that quit

		/// Drops every object (no callbacks), clears time, input, prefs, registries and records, and uses
		/// dataFolder (created if missing) as the data folder.
		public static void Reset(string dataFolder)
		{
			foreach (GameObject go in s_Objects)
			{
				go.m_Destroyed = true;
				foreach (Component c in go.m_Components) c.m_Destroyed = true;
			}
			s_Objects.Clear();
			s_Behaviours.Clear();
			s_Coroutines.Clear();
			s_PendingWake.Clear();
			s_PendingStart.Clear();
			s_Destroys.Clear();
			s_Loads.Clear();
			s_Scenes.Clear();
			s_Resources.Clear();
			s_Hold = 0;
			s_Stamp = 0;
			s_FixedAccumulator = 0f;
			errors.Clear();
			log.Clear();
			openedUrls.Clear();
			gui.Clear();
			quitRequested = false;
			s_QuitSaved = false;
			s_DataPath = dataFolder;
			Directory.CreateDirectory(dataFolder);

			// Every class of the stand-in that keeps static state has an internal static ResetState().
			foreach (Type t in typeof(Engine).Assembly.GetTypes())
			{
				MethodInfo reset = t.GetMethod("ResetState", BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
				if (reset != null && !t.ContainsGenericParameters) reset.Invoke(null, null);
			}
		}

		/// Names a scene: the builder creates its objects as the engine would load them from the scene file.
		public static void RegisterScene(string name, Action builder)
		{
			s_Scenes[name] = builder;
		}

		/// What Resources.Load(path) returns; a GameObject becomes a prefab template.
		public static void RegisterResource(string path, Object asset)
		{
			GameObject go = asset as GameObject;
			if (go != null && !go.m_Template) MakePrefab(go);
			s_Resources[path] = asset;
		}

		/// Loads a scene at once (the first scene): the current one is destroyed, except DontDestroyOnLoad
		/// objects and prefab templates.
		public static void LoadScene(string name)
		{
			if (!s_Scenes.ContainsKey(name)) throw new ArgumentException("No scene registered as '" + name + "'.");
			LoadNow(name, false);
		}

		/// Makes the object a prefab template: inactive, never woken, not found by Find or FindObjectOfType,
		/// kept across level loads. Its clones are active.
		public static GameObject MakePrefab(GameObject template)
		{
			template.m_Template = true;
			SyncHierarchy(template);
			return template;
		}

		/// Sets Screen.width and Screen.height (1280 x 720 after Reset).
		public static void SetScreenSize(int width, int height)
		{
			Screen.s_Width = width;
			Screen.s_Height = height;
		}

		// Input, as the host sets it between frames.
		public static void SetKey(KeyCode key, bool down) { Input.SetKey(key, down, false); }
		public static void PressKey(KeyCode key) { Input.SetKey(key, true, true); }
		public static void SetButton(string name, bool down) { Input.SetButton(name, down, false); }
		public static void PressButton(string name) { Input.SetButton(name, true, true); }
		/// An axis keeps its value until set again (set "Mouse X" back to 0 when the mouse stops).
		public static void SetAxis(string name, float value) { Input.s_Axes[name] = value; }
		public static void SetMousePosition(Vector3 position) { Input.s_MousePosition = position; }
		public static void SetMouseButton(int button, bool down) { Input.SetKey(KeyCode.Mouse0 + button, down, false); }
		public static void ClickMouse(int button) { Input.SetKey(KeyCode.Mouse0 + button, true, true); }
		public static void SetInputString(string text) { Input.s_PendingString = text; }

		/// One frame: time, Start, fixed steps with physics, Update, coroutines, engine ticks,
		/// LateUpdate, OnGUI, end-of-frame coroutines, destroys, level loads, the save on quit; then this frame's input edges end.
		public static void Step(float seconds)
		{
			Time.BeginFrame(seconds);
			Input.BeginFrame();
			RunStarts();

			s_FixedAccumulator += Time.deltaTime;
			float fixedStep = Time.fixedDeltaTime;
			while (fixedStep > 0f && s_FixedAccumulator + 1e-6f >= fixedStep)
			{
				s_FixedAccumulator -= fixedStep;
				Time.s_InFixedStep = true;
				RunPass(Pass.FixedUpdate);
				try { Physics.Simulate(fixedStep); }
				catch (Exception e) { Report(e); }
				Time.s_InFixedStep = false;
				RunStarts();
			}

			s_UpdateStamp = s_Stamp;
			RunPass(Pass.Update);
			RunCoroutines();
			RunTicks();
			RunPass(Pass.LateUpdate);
			gui.Clear();
			RunPass(Pass.OnGUI);
			RunEndOfFrame();
			RunDestroys();
			RunLoads();
			if (quitRequested && !s_QuitSaved)
			{
				s_QuitSaved = true;
				PlayerPrefs.Save();
			}
			Input.EndFrame();
		}

		/// Components of type T on active objects (prefab templates excluded).
		internal static IEnumerable<T> AllComponents<T>()
		{
			List<T> found = new List<T>();
			foreach (GameObject go in s_Objects)
			{
				if (!go.activeInHierarchy) continue;
				foreach (Component c in go.m_Components)
				{
					if (c is T) found.Add((T)(object)c);
				}
			}
			return found;
		}

		// ---- Calls into scripts ----

		/// Calls a script method; an exception is logged and recorded, and the frame goes on.
		internal static object Call(object target, MethodInfo method, object[] args)
		{
			try
			{
				return method.Invoke(target, args);
			}
			catch (TargetInvocationException e)
			{
				Report(e.InnerException ?? e);
			}
			catch (Exception e)
			{
				Report(e);
			}
			return null;
		}

		internal static void Report(Exception e)
		{
			Debug.LogException(e);
		}

		/// An error the engine itself reports (as Unity logs it).
		internal static void Error(string message)
		{
			errors.Add(message);
			WriteLog("Error: " + message);
		}

		internal static void WriteLog(string line)
		{
			log.Add(line);
			if (logWriter != null) logWriter.WriteLine(line);
		}

		internal sealed class ScriptMethods
		{
			public MethodInfo Awake, OnEnable, Start, Update, FixedUpdate, LateUpdate, OnGUI, OnDisable, OnDestroy;
		}

		static ScriptMethods MethodsOf(MonoBehaviour mb)
		{
			Type type = mb.GetType();
			ScriptMethods m;
			if (!s_Methods.TryGetValue(type, out m))
			{
				m = new ScriptMethods();
				m.Awake = FindCallback(type, "Awake");
				m.OnEnable = FindCallback(type, "OnEnable");
				m.Start = FindCallback(type, "Start");
				m.Update = FindCallback(type, "Update");
				m.FixedUpdate = FindCallback(type, "FixedUpdate");
				m.LateUpdate = FindCallback(type, "LateUpdate");
				m.OnGUI = FindCallback(type, "OnGUI");
				m.OnDisable = FindCallback(type, "OnDisable");
				m.OnDestroy = FindCallback(type, "OnDestroy");
				s_Methods[type] = m;
			}
			return m;
		}

		/// A parameterless method of the name, public or not, declared anywhere below MonoBehaviour.
		static MethodInfo FindCallback(Type type, string name)
		{
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				MethodInfo m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
				if (m != null) return m;
			}
			return null;
		}

		static void Callback(MonoBehaviour mb, MethodInfo method)
		{
			if (method == null) return;
			IEnumerator routine = Call(mb, method, null) as IEnumerator;
			if (routine != null) StartCoroutine(mb, routine, null);
		}

		// ---- Lifecycle ----

		internal static void ComponentAdded(Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb == null) return;
			s_Behaviours.Add(mb);
			Sync(mb);
		}

		/// Brings a script in line with its object's state: Awake once when first active (held while a
		/// builder or Instantiate runs), OnEnable / OnDisable as it turns on or off; coroutines end when
		/// the object goes inactive.
		internal static void Sync(Behaviour b)
		{
			MonoBehaviour mb = b as MonoBehaviour;
			if (mb == null) return;
			GameObject go = mb.m_GameObject;
			bool active = !mb.m_Destroyed && go != null && go.activeInHierarchy;
			if (!active)
			{
				if (mb.m_EnableCalled)
				{
					mb.m_EnableCalled = false;
					Callback(mb, MethodsOf(mb).OnDisable);
				}
				StopCoroutines(mb);
				return;
			}
			if (!mb.m_Awoken)
			{
				if (s_Hold > 0)
				{
					if (!mb.m_WakeQueued)
					{
						mb.m_WakeQueued = true;
						s_PendingWake.Add(mb);
					}
					return;
				}
				mb.m_Awoken = true;
				s_PendingStart.Add(mb);
				Callback(mb, MethodsOf(mb).Awake);
				if (mb.m_Destroyed || !go.activeInHierarchy) return;
			}
			if (mb.m_Enabled && !mb.m_EnableCalled)
			{
				mb.m_EnableCalled = true;
				Callback(mb, MethodsOf(mb).OnEnable);
			}
			else if (!mb.m_Enabled && mb.m_EnableCalled)
			{
				mb.m_EnableCalled = false;
				Callback(mb, MethodsOf(mb).OnDisable);
			}
		}

		/// Syncs every script on the object and below it (after SetActive, a parent change, MakePrefab).
		internal static void SyncHierarchy(GameObject go)
		{
			foreach (Component c in go.m_Components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null) Sync(mb);
			}
			foreach (Transform child in go.m_Transform.m_Children.ToArray())
			{
				SyncHierarchy(child.gameObject);
			}
		}

		/// Runs the Awake / OnEnable held back while a builder or Instantiate ran.
		internal static void FlushWakes()
		{
			while (s_Hold == 0 && s_PendingWake.Count > 0)
			{
				List<MonoBehaviour> batch = s_PendingWake;
				s_PendingWake = new List<MonoBehaviour>();
				foreach (MonoBehaviour mb in batch)
				{
					mb.m_WakeQueued = false;
					Sync(mb);
				}
			}
		}

		/// Start, once, for scripts that are awake, enabled and active; again until none is left that can start.
		static void RunStarts()
		{
			while (true)
			{
				List<MonoBehaviour> ready = new List<MonoBehaviour>();
				List<MonoBehaviour> waiting = new List<MonoBehaviour>();
				foreach (MonoBehaviour mb in s_PendingStart)
				{
					if (mb.m_Destroyed) continue;
					if (mb.m_Enabled && mb.m_GameObject.activeInHierarchy) ready.Add(mb);
					else waiting.Add(mb);
				}
				s_PendingStart = waiting;
				if (ready.Count == 0) return;
				foreach (MonoBehaviour mb in ready)
				{
					if (mb.m_Destroyed || !mb.m_Enabled || !mb.m_GameObject.activeInHierarchy)
					{
						s_PendingStart.Add(mb);
						continue;
					}
					mb.m_Started = true;
					Callback(mb, MethodsOf(mb).Start);
				}
			}
		}

		enum Pass { FixedUpdate, Update, LateUpdate, OnGUI }

		static void RunPass(Pass pass)
		{
			s_Behaviours.RemoveAll(b => b.m_Destroyed);
			foreach (MonoBehaviour mb in s_Behaviours.ToArray())
			{
				ScriptMethods methods = MethodsOf(mb);
				MethodInfo method = pass == Pass.Update ? methods.Update : pass == Pass.FixedUpdate ? methods.FixedUpdate : pass == Pass.LateUpdate ? methods.LateUpdate : methods.OnGUI;
				if (method == null || !mb.m_Started || mb.m_Destroyed || !mb.m_Enabled || !mb.m_GameObject.activeInHierarchy) continue;
				Call(mb, method, null);
			}
		}

		static void RunTicks()
		{
			foreach (GameObject go in s_Objects.ToArray())
			{
				if (!go.activeInHierarchy) continue;
				foreach (Component c in go.m_Components.ToArray())
				{
					IEngineTick tick = c as IEngineTick;
					if (tick == null || c.m_Destroyed) continue;
					try { tick.EngineTick(Time.deltaTime); }
					catch (Exception e) { Report(e); }
				}
			}
		}

		// ---- Coroutines ----

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			if (routine == null) return null;
			if (!owner.m_GameObject.activeInHierarchy)
			{
				Error("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine(owner, routine, methodName);
			s_Coroutines.Add(c);
			Advance(c);
			return c;
		}

		internal static void StopCoroutines(MonoBehaviour owner)
		{
			foreach (Coroutine c in s_Coroutines)
			{
				if ((object)c.m_Owner == (object)owner) c.m_Done = true;
			}
		}

		/// Runs the coroutine to its next yield and notes what it waits for.
		static void Advance(Coroutine c)
		{
			if (c.m_Done || c.m_Running) return;
			c.m_Running = true;
			bool more;
			try
			{
				more = c.m_Routine.MoveNext();
			}
			catch (Exception e)
			{
				Report(e);
				more = false;
			}
			c.m_Running = false;
			if (c.m_Done) return;
			if (!more)
			{
				c.m_Done = true;
				// Coroutines waiting for this one go on at once.
				foreach (Coroutine waiting in s_Coroutines.ToArray())
				{
					if (!waiting.m_Done && waiting.m_Wait == (object)c) Advance(waiting);
				}
				return;
			}
			c.m_Wait = c.m_Routine.Current;
			c.m_Stamp = ++s_Stamp;
			WaitForSeconds wait = c.m_Wait as WaitForSeconds;
			if (wait != null) c.m_ResumeAt = Time.time + wait.m_Seconds;
		}

		/// After Update: resumes coroutines that yielded before this frame's Update (null and other values
		/// wait one frame), whose seconds are up, whose nested coroutine ended or whose level is loaded.
		static void RunCoroutines()
		{
			int before = s_UpdateStamp;
			foreach (Coroutine c in s_Coroutines.ToArray())
			{
				if (c.m_Done || c.m_Stamp > before) continue;
				object w = c.m_Wait;
				if (w is WaitForEndOfFrame) continue;
				if (w is WaitForSeconds && Time.time < c.m_ResumeAt) continue;
				if (w is Coroutine && !((Coroutine)w).m_Done) continue;
				if (w is AsyncOperation && !((AsyncOperation)w).isDone) continue;
				Advance(c);
			}
			s_Coroutines.RemoveAll(c => c.m_Done);
		}

		static int s_UpdateStamp;

		static void RunEndOfFrame()
		{
			foreach (Coroutine c in s_Coroutines.ToArray())
			{
				if (!c.m_Done && c.m_Wait is WaitForEndOfFrame) Advance(c);
			}
			s_Coroutines.RemoveAll(c => c.m_Done);
		}

		// ---- Destroy ----

		struct DelayedDestroy
		{
			public Object obj;
			public float time;
		}

		internal static void QueueDestroy(Object obj, float delay)
		{
			DelayedDestroy d;
			d.obj = obj;
			d.time = Time.time + delay;
			s_Destroys.Add(d);
		}

		/// At the end of the frame: destroys what is due (OnDestroy may ask for more).
		static void RunDestroys()
		{
			while (true)
			{
				List<Object> due = new List<Object>();
				List<DelayedDestroy> later = new List<DelayedDestroy>();
				foreach (DelayedDestroy d in s_Destroys)
				{
					if (d.time <= Time.time) due.Add(d.obj);
					else later.Add(d);
				}
				s_Destroys = later;
				if (due.Count == 0) return;
				foreach (Object obj in due) DestroyNow(obj);
			}
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj.m_Destroyed) return;
			GameObject go = obj as GameObject;
			if (go != null)
			{
				DestroyGameObject(go);
				return;
			}
			if (obj is Transform)
			{
				Error("Can't destroy Transform component of '" + obj.name + "'. If you want to destroy the game object, please call 'Destroy' on the game object instead.");
				return;
			}
			Component c = obj as Component;
			if (c != null)
			{
				DestroyComponent(c);
				return;
			}
			obj.m_Destroyed = true;
		}

		static void DestroyGameObject(GameObject go)
		{
			if (go.m_Dying) return;
			List<GameObject> tree = new List<GameObject>();
			CollectTree(go, tree);
			foreach (GameObject g in tree) g.m_Dying = true;
			foreach (GameObject g in tree)
			{
				foreach (Component c in g.m_Components.ToArray())
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb != null) Sync(mb);
				}
			}
			foreach (GameObject g in tree)
			{
				foreach (Component c in g.m_Components.ToArray())
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb != null && mb.m_Awoken && !mb.m_Destroyed) Callback(mb, MethodsOf(mb).OnDestroy);
				}
			}
			Transform parent = go.m_Transform.m_Parent;
			if (parent != null) parent.m_Children.Remove(go.m_Transform);
			foreach (GameObject g in tree)
			{
				s_Objects.Remove(g);
				foreach (Component c in g.m_Components) c.m_Destroyed = true;
				g.m_Destroyed = true;
			}
		}

		static void CollectTree(GameObject go, List<GameObject> tree)
		{
			tree.Add(go);
			foreach (Transform child in go.m_Transform.m_Children) CollectTree(child.gameObject, tree);
		}

		static void DestroyComponent(Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null)
			{
				if (mb.m_EnableCalled)
				{
					mb.m_EnableCalled = false;
					Callback(mb, MethodsOf(mb).OnDisable);
				}
				StopCoroutines(mb);
				if (mb.m_Awoken) Callback(mb, MethodsOf(mb).OnDestroy);
			}
			if (c.m_GameObject != null) c.m_GameObject.m_Components.Remove(c);
			c.m_Destroyed = true;
		}

		// ---- Levels ----

		sealed class LevelLoad
		{
			public string name;
			public bool additive;
			public AsyncOperation operation;
		}

		/// Application.LoadLevel*: done at the end of the frame.
		internal static void RequestLoad(string name, bool additive, AsyncOperation operation)
		{
			LevelLoad load = new LevelLoad();
			load.name = name;
			load.additive = additive;
			load.operation = operation;
			s_Loads.Add(load);
		}

		static void RunLoads()
		{
			while (s_Loads.Count > 0)
			{
				LevelLoad load = s_Loads[0];
				s_Loads.RemoveAt(0);
				LoadNow(load.name, load.additive);
				if (load.operation != null) load.operation.m_Done = true;
			}
		}

		static void LoadNow(string name, bool additive)
		{
			Action builder;
			if (!s_Scenes.TryGetValue(name, out builder))
			{
				Error("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			if (!additive)
			{
				foreach (GameObject go in s_Objects.ToArray())
				{
					if (go.m_Destroyed || go.m_Transform.m_Parent != null || go.m_KeepOnLoad || go.m_Template) continue;
					DestroyNow(go);
				}
				Application.s_LoadedLevelName = name;
				Time.s_LevelLoadTime = Time.s_Time;
			}
			s_Hold++;
			try
			{
				builder();
			}
			catch (Exception e)
			{
				Report(e);
			}
			finally
			{
				s_Hold--;
			}
			FlushWakes();
		}
	}
}
