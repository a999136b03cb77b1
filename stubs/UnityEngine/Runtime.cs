// Stand-in for the Unity engine's services: Application, Time, Debug, PlayerPrefs (kept in a file),
// Resources (text assets from the Resources folder beside the build, blank art, assets that the host
// added), WWW/WWWForm, attributes, and plain audio, physics 2D, particles, cameras and Android bridges.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
	public enum RuntimePlatform { Android, IPhonePlayer }

	public static class Application
	{
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static int targetFrameRate = -1;
		// The folder of the player's files: the setting GAME_DATA_DIR, else one under the user's data.
		public static string persistentDataPath
		{
			get
			{
				string dir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
				if (string.IsNullOrEmpty(dir)) dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "game");
				Directory.CreateDirectory(dir);
				return dir;
			}
		}
		public static void OpenURL(string url) { Debug.Log("Application.OpenURL: " + url); }
		public static void CaptureScreenshot(string filename) { Debug.Log("Application.CaptureScreenshot: " + filename); }
	}

	public static class Time
	{
		public static float deltaTime { get { return Engine.deltaTime; } }
		public static float time { get { return Engine.time; } }
		public static int frameCount { get { return Engine.frameCount; } }
		public static float realtimeSinceStartup { get { return Engine.time; } }
	}

	public static class Debug
	{
		static void Write(string level, object message)
		{
			string line = level + message;
			lock (Engine.Log) Engine.Log.Add(line);
			Console.WriteLine(line);
		}
		public static void Log(object message) { Write("", message); }
		public static void LogWarning(object message) { Write("Warning: ", message); }
		public static void LogError(object message) { Write("Error: ", message); }
		public static void LogException(Exception e) { Write("Exception: ", e); }
	}

	// Kept as JSON in playerprefs.json in Application.persistentDataPath, written by Save().
	public static class PlayerPrefs
	{
		static Dictionary<string, string> values;
		static string File { get { return Path.Combine(Application.persistentDataPath, "playerprefs.json"); } }
		static Dictionary<string, string> Values
		{
			get
			{
				if (values == null)
					values = System.IO.File.Exists(File)
						? JsonSerializer.Deserialize<Dictionary<string, string>>(System.IO.File.ReadAllText(File))
						: new Dictionary<string, string>();
				return values;
			}
		}
		internal static void Reload() { values = null; }
		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) { return Values.TryGetValue(key, out string v) ? v : defaultValue; }
		public static void SetString(string key, string value) { Values[key] = value; }
		public static void DeleteKey(string key) { Values.Remove(key); }
		public static void Save() { System.IO.File.WriteAllText(File, JsonSerializer.Serialize(Values)); }
	}

	public class TextAsset : Object
	{
		public string text { get; private set; }
		public TextAsset(string text) { this.text = text; }
	}

	public static class Resources
	{
		public static string Folder = Path.Combine(AppContext.BaseDirectory, "Resources");
		static readonly string[] textExtensions = { ".xml", ".txt", ".json", ".bytes" };

		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static Object Load(string path, Type type)
		{
			if (Engine.assets.TryGetValue(path, out Object asset)) return asset;
			foreach (string ext in textExtensions)
			{
				string file = Path.Combine(Folder, path + ext);
				if (System.IO.File.Exists(file)) return new TextAsset(System.IO.File.ReadAllText(file));
			}
			// Art is not here: a blank placeholder stands for an atlas or a material.
			if (path.StartsWith("Atlas/")) { GameObject g = new GameObject(path.Substring(6)); Engine.AddAsset(path, g); return g; }
			if (path.StartsWith("Materials/")) return new PhysicsMaterial2D { name = path };
			Debug.LogWarning("Resources.Load: no asset at " + path);
			return null;
		}
		public static void UnloadUnusedAssets() { }
	}

	public static class WWW
	{
		public static string EscapeURL(string s) { return EscapeURL(s, Encoding.UTF8); }
		public static string EscapeURL(string s, Encoding e) { return Uri.EscapeDataString(s).Replace("%20", "+"); }
	}

	public class WWWForm
	{
		public readonly Dictionary<string, string> Fields = new Dictionary<string, string>();
		public void AddField(string fieldName, string value) { Fields[fieldName] = value; }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }

	// Audio: sources hold what the game sets; a clip plays for its length (a blank clip has none).
	public sealed class AudioClip : Object
	{
		public float length { get; private set; }
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			return new AudioClip { name = name, length = (float)lengthSamples / frequency };
		}
	}

	public sealed class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop, mute;
		public float volume = 1f;
		bool playing;
		float startedAt;
		public bool isPlaying { get { return playing && clip != null && (loop || Time.time - startedAt < clip.length); } }
		public void Play() { playing = true; startedAt = Time.time; }
		public void Stop() { playing = false; }
	}

	// Physics 2D: plain; nothing moves a body and no collision is found. The host sends the messages.
	public sealed class Rigidbody2D : Component
	{
		public float gravityScale = 1f, drag, mass = 1f;
		public bool isKinematic;
	}
	public sealed class PhysicsMaterial2D : Object { }
	public class Collider2D : Behaviour
	{
		public PhysicsMaterial2D sharedMaterial;
	}
	public sealed class BoxCollider2D : Collider2D
	{
		public Vector2 size = new Vector2(1, 1);
	}
	public sealed class Collision2D
	{
		public GameObject gameObject { get; private set; }
		public Collision2D(GameObject other) { gameObject = other; }
	}

	public sealed class ParticleSystem : Component
	{
		public float emissionRate;
	}

	public sealed class Camera : Behaviour { }

	// Android bridges: plain. Objects are named by the call that made them; a string result is that name.
	public class AndroidJavaObject : IDisposable
	{
		protected readonly string name;
		public AndroidJavaObject(string name) { this.name = name; }
		protected T Make<T>(string member)
		{
			if (typeof(T) == typeof(string)) return (T)(object)name;
			if (typeof(AndroidJavaObject).IsAssignableFrom(typeof(T))) return (T)(object)new AndroidJavaObject(name + "." + member);
			return default(T);
		}
		public T Call<T>(string method, params object[] args) { return Make<T>(method + "()"); }
		public void Call(string method, params object[] args) { Debug.Log("AndroidJavaObject " + name + "." + method); }
		public void Dispose() { }
	}
	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
		public T CallStatic<T>(string method, params object[] args) { return Make<T>(method + "()"); }
		public T GetStatic<T>(string field) { return Make<T>(field); }
	}
}

namespace UnityEngine.Serialization
{
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
	public sealed class FormerlySerializedAsAttribute : Attribute
	{
		public FormerlySerializedAsAttribute(string oldName) { }
	}
}

namespace UnityEngine.UI
{
	// Unity's UI namespace: the game imports it and uses none of its types.
	internal static class Namespace { }
}
