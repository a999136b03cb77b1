// Stand-in for the Unity engine's player loop: the frame loop that sends Awake, Start and Update,
// runs Invoke, coroutines and deferred Destroy, and the assets that Resources.Load finds.
// Not part of Unity's API: the host (start program) and the tests drive it.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
	public static class Engine
	{
		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<(MonoBehaviour owner, string method, float at)> invokes = new List<(MonoBehaviour, string, float)>();
		static readonly List<(Object obj, float at)> destroys = new List<(Object, float)>();
		static readonly ConcurrentQueue<Action> posted = new ConcurrentQueue<Action>();
		internal static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
		static readonly System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
		internal static float time, deltaTime;
		internal static int frameCount;

		// Every line that Debug wrote, for a test to read.
		public static readonly List<string> Log = new List<string>();

		// Runs an action on the frame loop at the next frame: results from other threads come in here.
		public static void Post(Action action) { posted.Enqueue(action); }

		// Counts the Resets: work begun before a Reset posts nothing into the next run (the old process is gone).
		public static int Generation { get; private set; }

		// Makes an object the asset that Resources.Load returns for a path (what a prefab would hold).
		// Its components get no Awake until a copy of it is made by Instantiate.
		public static void AddAsset(string path, Object asset)
		{
			if (asset is GameObject g) { g.transform.Detach(); g.isAssetRoot = true; }
			assets[path] = asset;
		}

		static readonly Dictionary<FieldInfo, object> initialStatics = new Dictionary<FieldInfo, object>();

		// Stand-ins whose state belongs to one run of the game (a plugin's listeners) forget it here.
		internal static event Action Resetting;

		// Forgets every object, asset and pending call: a fresh scene for the next test. The static
		// fields of the given assemblies go back to the values they had at the first Reset, as a
		// domain reload of Unity's play mode does.
		public static void Reset(params Assembly[] reload)
		{
			foreach (Type t in reload.SelectMany(a => a.GetTypes()).Where(t => !t.ContainsGenericParameters))
				foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsLiteral || f.IsInitOnly) continue;
					if (initialStatics.TryGetValue(f, out object v)) f.SetValue(null, v);
					else initialStatics[f] = f.GetValue(null);
				}
			Resetting?.Invoke();
			objects.Clear(); coroutines.Clear(); invokes.Clear(); destroys.Clear(); assets.Clear();
			while (posted.TryDequeue(out _)) { }
			Generation++;
			lock (Log) Log.Clear();
			time = 0; deltaTime = 0; frameCount = 0;
			PlayerPrefs.Reload();
		}

		// Runs frames in real time at Application.targetFrameRate until the token is cancelled.
		public static void Run(CancellationToken token)
		{
			long last = clock.ElapsedTicks;
			while (!token.IsCancellationRequested)
			{
				long now = clock.ElapsedTicks;
				Step((float)(now - last) / System.Diagnostics.Stopwatch.Frequency);
				last = now;
				int fps = Application.targetFrameRate > 0 ? Application.targetFrameRate : 60;
				Thread.Sleep(Math.Max(1, 1000 / fps - 1));
			}
		}

		// One frame: posted actions, Start, Update, Invoke, coroutines, then the destroys that are due.
		public static void Step(float dt)
		{
			deltaTime = dt;
			time += dt;
			frameCount++;
			while (posted.TryDequeue(out Action a)) Guard(a);
			List<MonoBehaviour> live = Behaviours();
			foreach (MonoBehaviour b in live)
				if (!b.started && Alive(b)) { b.started = true; Call(b, "Start", null); }
			foreach (MonoBehaviour b in live)
				if (b.started && Alive(b)) Call(b, "Update", null);
			foreach (var inv in invokes.Where(i => i.at <= time).ToList())
			{
				invokes.Remove(inv);
				if (!inv.owner.destroyed) Call(inv.owner, inv.method, null);
			}
			foreach (Coroutine c in coroutines.Where(c => c.resumeAt <= time).ToList()) Resume(c);
			foreach (var d in destroys.Where(d => d.at <= time).ToList())
			{
				destroys.Remove(d);
				DestroyNow(d.obj);
			}
		}

		static bool Alive(MonoBehaviour b) { return !b.destroyed && b.enabled && b.gameObject.activeInHierarchy && b.gameObject.inScene; }
		static List<MonoBehaviour> Behaviours()
		{
			return objects.ToList().Where(g => g.activeInHierarchy && g.inScene)
				.SelectMany(g => g.components.OfType<MonoBehaviour>()).Where(b => b.awoken).ToList();
		}

		internal static void Register(GameObject g) { objects.Add(g); }
		internal static IEnumerable<GameObject> SceneObjects() { return objects.Where(g => !g.destroyed && g.inScene).ToList(); }

		internal static void Awake(Component c)
		{
			if (c is MonoBehaviour b && !b.awoken) { b.awoken = true; Call(b, "Awake", null); }
		}
		internal static void AwakeHierarchy(GameObject g)
		{
			if (!g.activeInHierarchy || !g.inScene) return;
			foreach (Component c in g.components.ToList()) Awake(c);
			foreach (Transform t in g.transform) AwakeHierarchy(t.gameObject);
		}

		internal static MethodInfo FindMethod(Type type, string name)
		{
			for (Type t = type; t != null; t = t.BaseType)
			{
				MethodInfo m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
				if (m != null) return m;
			}
			return null;
		}

		// Sends a message by name, as Unity does: a method with no parameter or with one.
		internal static void Call(Component c, string name, object value)
		{
			MethodInfo m = FindMethod(c.GetType(), name);
			if (m == null) return;
			object[] args = m.GetParameters().Length == 0 ? null : new object[] { value };
			object result = null;
			Guard(() => result = m.Invoke(c, args));
			if (result is IEnumerator routine && c is MonoBehaviour b) StartCoroutine(b, name, routine);
		}

		static void Guard(Action a)
		{
			try { a(); }
			catch (Exception e)
			{
				Exception inner = e is TargetInvocationException && e.InnerException != null ? e.InnerException : e;
				Debug.LogException(inner);
			}
		}

		internal static void Schedule(MonoBehaviour owner, string method, float delay) { invokes.Add((owner, method, time + delay)); }

		internal static Coroutine StartCoroutine(MonoBehaviour owner, string name, IEnumerator routine)
		{
			Coroutine c = new Coroutine { owner = owner, name = name, routine = routine };
			coroutines.Add(c);
			Resume(c);
			return c;
		}
		internal static void StopCoroutine(MonoBehaviour owner, string name)
		{
			foreach (Coroutine c in coroutines.Where(c => c.owner == (Object)owner && c.name == name).ToList()) { c.stopped = true; coroutines.Remove(c); }
		}
		// Unity stops the coroutines of an object that is deactivated.
		internal static void StopInactiveCoroutines()
		{
			foreach (Coroutine c in coroutines.Where(c => !c.owner.gameObject.activeInHierarchy).ToList()) { c.stopped = true; coroutines.Remove(c); }
		}
		static void Resume(Coroutine c)
		{
			if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy) { coroutines.Remove(c); return; }
			bool more = false;
			Guard(() => more = c.routine.MoveNext());
			if (!more || c.stopped) { coroutines.Remove(c); return; }
			c.resumeAt = c.routine.Current is WaitForSeconds w ? time + w.seconds : time;
		}

		internal static void ScheduleDestroy(Object obj, float delay) { destroys.Add((obj, time + delay)); }
		static void DestroyNow(Object obj)
		{
			if (obj.destroyed) return;
			if (obj is GameObject g)
			{
				foreach (Transform t in g.transform) DestroyNow(t.gameObject);
				foreach (Component c in g.components) c.destroyed = true;
				g.transform.Detach();
				g.destroyed = true;
				objects.Remove(g);
			}
			else if (obj is Component c)
			{
				c.destroyed = true;
				c.gameObject.components.Remove(c);
			}
			else obj.destroyed = true;
			coroutines.RemoveAll(c => c.owner.destroyed);
		}

		// Instantiate: copies an object with its children and components; references inside the copied
		// hierarchy point at the copies. Awake runs on each copied component of an active object.
		internal static Object Clone(Object original, Transform parent)
		{
			GameObject source = original is GameObject g ? g : (original as Component)?.gameObject;
			if (source == null) throw new ArgumentException("The Object you want to instantiate is null.");
			var map = new Dictionary<object, object>();
			GameObject copy = CopyTree(source, map);
			foreach (var pair in map.ToList())
				if (pair.Key is Component src && !(src is Transform)) CopyFields(src, (Component)pair.Value, map);
			if (parent != null) copy.transform.SetParent(parent, false);
			copy.name = source.name + "(Clone)";
			AwakeHierarchy(copy);
			return original is GameObject ? copy : (Object)map[original];
		}
		static GameObject CopyTree(GameObject source, Dictionary<object, object> map)
		{
			GameObject copy = new GameObject(source.name) { tag = source.tag, layer = source.layer };
			copy.activeSelfFlag = source.activeSelfFlag;
			copy.transform.localPosition = source.transform.localPosition;
			copy.transform.localRotation = source.transform.localRotation;
			copy.transform.localScale = source.transform.localScale;
			map[source] = copy;
			map[source.transform] = copy.transform;
			foreach (Component c in source.components)
			{
				if (c is Transform) continue;
				Component cc = (Component)Activator.CreateInstance(c.GetType());
				cc.Attach(copy);
				copy.components.Add(cc);
				map[c] = cc;
			}
			foreach (Transform t in source.transform)
			{
				GameObject child = CopyTree(t.gameObject, map);
				child.transform.AttachTo(copy.transform);
			}
			return copy;
		}
		static void CopyFields(Component src, Component dst, Dictionary<object, object> map)
		{
			for (Type t = src.GetType(); t != typeof(Component) && t != null; t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.DeclaringType == typeof(MonoBehaviour)) continue;
					object v = f.GetValue(src);
					if (v != null && map.TryGetValue(v, out object mapped)) v = mapped;
					else if (v is IList list && !(v is Array) && v.GetType().IsGenericType)
					{
						IList copyList = (IList)Activator.CreateInstance(v.GetType());
						foreach (object o in list) copyList.Add(o != null && map.TryGetValue(o, out object m) ? m : o);
						v = copyList;
					}
					else if (v is Array arr) v = arr.Clone();
					f.SetValue(dst, v);
				}
		}
	}
}
