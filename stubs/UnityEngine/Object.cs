// Stand-in for the Unity engine's object model (UnityEngine.Object, GameObject, Component, Behaviour,
// MonoBehaviour): objects with names, tags, an active flag, components and Unity's null for destroyed
// objects. The frame loop that drives them is in Engine.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;
		string ownName;

		public virtual string name { get { return ownName; } set { ownName = value; } }

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
		public static bool operator ==(Object a, Object b)
		{
			if (IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b);
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }
		public override bool Equals(object other) { return other is Object o ? this == o : other == null && destroyed; }
		public override int GetHashCode() { return base.GetHashCode(); }
		/// <summary>
		/// Gives the bare name in this stub, unlike Unity, whose ToString adds the type in brackets
		/// after the name.
		/// </summary>
		public override string ToString() { return name; }

		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t)
		{
			if (!IsNull(obj)) Engine.ScheduleDestroy(obj, t);
		}
		/// <summary>
		/// Does nothing in this stub, unlike Unity, which keeps the object alive when a new scene
		/// loads.
		/// </summary>
		public static void DontDestroyOnLoad(Object obj) { }

		public static Object FindObjectOfType(Type type)
		{
			return Engine.SceneObjects().Where(g => g.activeInHierarchy)
				.SelectMany(g => g.components).FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed);
		}

		public static Object Instantiate(Object original) { return Engine.Clone(original, null); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			Object copy = Engine.Clone(original, null);
			Transform t = copy is GameObject g ? g.transform : (copy as Component)?.transform;
			if (t != null) { t.position = position; t.rotation = rotation; }
			return copy;
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelfFlag = true;
		internal bool isAssetRoot;
		/// <summary>
		/// Any string is taken in this stub, unlike Unity, which throws when a tag not defined in
		/// the project is set.
		/// </summary>
		public string tag = "Untagged";
		public int layer;
		public Transform transform { get; private set; }
		public GameObject gameObject { get { return this; } }

		public GameObject() : this("New Game Object") { }
		public GameObject(string name)
		{
			this.name = name;
			transform = new Transform();
			transform.Attach(this);
			components.Add(transform);
			Engine.Register(this);
		}

		public bool activeSelf { get { return activeSelfFlag; } }
		public bool activeInHierarchy
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
					if (!t.gameObject.activeSelfFlag) return false;
				return true;
			}
		}
		internal bool inScene
		{
			get
			{
				Transform t = transform;
				while (t.parent != null) t = t.parent;
				return !t.gameObject.isAssetRoot && !destroyed;
			}
		}

		public void SetActive(bool value)
		{
			if (activeSelfFlag == value) return;
			activeSelfFlag = value;
			if (value) Engine.AwakeHierarchy(this);
			else Engine.StopInactiveCoroutines();
		}

		public T AddComponent<T>() where T : Component, new()
		{
			T c = new T();
			// As Unity's serializer leaves them: public arrays and lists are empty, never null.
			foreach (FieldInfo f in typeof(T).GetFields(BindingFlags.Instance | BindingFlags.Public))
				if (f.GetValue(c) == null && (f.FieldType.IsArray || f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>)))
					f.SetValue(c, f.FieldType.IsArray ? Array.CreateInstance(f.FieldType.GetElementType(), 0) : Activator.CreateInstance(f.FieldType));
			c.Attach(this);
			components.Add(c);
			if (activeInHierarchy && inScene) Engine.Awake(c);
			return c;
		}

		public T GetComponent<T>() where T : class
		{
			foreach (Component c in components) if (c is T t && !c.destroyed) return t;
			return null;
		}

		public void SendMessage(string methodName) { SendMessage(methodName, null); }
		public void SendMessage(string methodName, object value)
		{
			if (!activeInHierarchy) return;
			foreach (Component c in components.ToArray()) Engine.Call(c, methodName, value);
		}

		public static GameObject Find(string name)
		{
			string[] parts = name.Trim('/').Split('/');
			bool fromRoot = name.StartsWith("/");
			foreach (GameObject g in Engine.SceneObjects())
			{
				if (g.name != parts[parts.Length - 1] || !g.activeInHierarchy) continue;
				Transform t = g.transform;
				bool ok = true;
				for (int i = parts.Length - 2; i >= 0 && ok; i--)
				{
					t = t.parent;
					ok = t != null && t.name == parts[i];
				}
				if (ok && (!fromRoot || t.parent == null)) return g;
			}
			return null;
		}

		/// <summary>
		/// A tag that no object has gives an empty array in this stub, while Unity throws for a tag
		/// not defined in the project.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			return Engine.SceneObjects().Where(g => g.tag == tag && g.activeInHierarchy).ToArray();
		}
	}

	public class Component : Object
	{
		GameObject owner;
		internal void Attach(GameObject g) { owner = g; }
		public GameObject gameObject { get { return owner; } }
		public Transform transform { get { return owner.transform; } }
		public override string name { get { return owner.name; } set { owner.name = value; } }
		public string tag { get { return owner.tag; } set { owner.tag = value; } }
		public T GetComponent<T>() where T : class { return owner.GetComponent<T>(); }
		public void SendMessage(string methodName, object value = null) { owner.SendMessage(methodName, value); }
	}

	public class Behaviour : Component
	{
		/// <summary>
		/// A plain field in this stub: changing it calls no OnEnable or OnDisable, as Unity's
		/// enabled property does.
		/// </summary>
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;

		public void Invoke(string methodName, float time) { Engine.Schedule(this, methodName, time); }

		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
		public Coroutine StartCoroutine(string methodName, object value)
		{
			MethodInfo m = Engine.FindMethod(GetType(), methodName);
			if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
			object[] args = m.GetParameters().Length == 0 ? null : new object[] { value };
			IEnumerator routine = (IEnumerator)m.Invoke(this, args);
			return Engine.StartCoroutine(this, methodName, routine);
		}
		public void StopCoroutine(string methodName) { Engine.StopCoroutine(this, methodName); }

	}

	public sealed class Coroutine
	{
		internal MonoBehaviour owner;
		internal string name;
		internal IEnumerator routine;
		internal float resumeAt;
		internal bool stopped;
	}

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
}
