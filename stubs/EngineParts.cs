// Stand-in for the Unity engine's output and platform parts: logging, saved preferences, the
// application, renderers, camera, audio, animator, physics bodies, particles, the UI widgets and
// the inspector attributes. They hold their values; nothing is drawn or played.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		/// <summary>
		/// Unity's LogError writes to the error log, while here it only prints to standard output
		/// with an "Error: " prefix.
		/// </summary>
		public static void LogError(object message) { Console.WriteLine("Error: " + message); }
	}

	/// Kept in one file beside the program, so a second start continues the saved game.
	public static class PlayerPrefs
	{
		public static string path = Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.json");
		static Dictionary<string, string> data;
		static Dictionary<string, string> Data { get { return data ??= File.Exists(path) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path)) : new Dictionary<string, string>(); } }

		public static bool HasKey(string key) { return Data.ContainsKey(key); }
		public static string GetString(string key, string fallback = "") { return Data.TryGetValue(key, out string v) ? v : fallback; }
		public static int GetInt(string key, int fallback = 0) { return HasKey(key) ? int.Parse(Data[key], CultureInfo.InvariantCulture) : fallback; }
		public static void SetString(string key, string value) { Data[key] = value; }
		public static void SetInt(string key, int value) { Data[key] = value.ToString(CultureInfo.InvariantCulture); }
		public static void Save() { File.WriteAllText(path, JsonSerializer.Serialize(Data)); }

		public static void DeleteAll()
		{
			data = new Dictionary<string, string>();
			File.Delete(path);
		}
	}

	public enum RuntimePlatform { OSXPlayer, IPhonePlayer, Android }
	public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork }

	public static class Application
	{
		public static int targetFrameRate;
		/// <summary>
		/// These are fixed values: isEditor is always false, platform is always Android and version
		/// is always 1.0, while Unity reports the running player.
		/// </summary>
		public static bool isEditor { get { return false; } }
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static string version { get { return "1.0"; } }
		/// The host or a test sets it to NotReachable to take the device offline.
		public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
	}

	public class Renderer : Component
	{
		/// True while active and inside the main camera's view (its orthographic size times aspect either side of its x).
		public bool isVisible
		{
			get
			{
				Camera c = Camera.main;
				return gameObject.activeInHierarchy && c && Mathf.Abs(transform.position.x - c.transform.position.x) <= c.orthographicSize * c.aspect;
			}
		}
	}

	public class SkinnedMeshRenderer : Renderer
	{
		public Transform[] bones = new Transform[0];
		public Transform rootBone;
	}

	public class Camera : Behaviour
	{
		public float orthographicSize = 5, aspect = 16 / 9f;
		/// <summary>
		/// This returns the first Camera found, with no tag or enabled check, while Unity's
		/// Camera.main looks for an enabled camera tagged MainCamera.
		/// </summary>
		public static Camera main { get { return Object.FindObjectOfType<Camera>(); } }
	}

	public class AudioClip : Object
	{
		public float length { get; private set; }
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) { return new AudioClip { name = name, length = (float)lengthSamples / frequency }; }
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1;
		public void Play() { }
	}

	public static class AudioListener
	{
		public static float volume = 1;
	}

	public class Animator : Behaviour
	{
		public string playing;
		Dictionary<string, bool> bools = new Dictionary<string, bool>();
		/// <summary>
		/// It only records the state name and ignores layer and normalizedTime, while Unity's
		/// Animator starts that state.
		/// </summary>
		public void Play(string state, int layer = -1, float normalizedTime = 0) { playing = state; }
		public void SetBool(string parameter, bool value) { bools[parameter] = value; }
		public bool GetBool(string parameter) { return bools.TryGetValue(parameter, out bool v) && v; }
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity, angularVelocity;
		public float maxAngularVelocity = 7;
	}

	public class ParticleSystem : Component
	{
		public Color startColor = Color.white;
	}

	public class Collider : Component { }
	public class Sprite : Object { }

	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject, new() { return new T { name = typeof(T).Name }; }
	}

	public static class StaticBatchingUtility
	{
		/// <summary>
		/// The body is empty here, while Unity merges the static meshes under root into batches.
		/// </summary>
		public static void Combine(GameObject root) { }
	}

	public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
	public class HideInInspector : Attribute { }
	public class ExecuteInEditMode : Attribute { }
}

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	public class UnityEvent
	{
		List<UnityAction> calls = new List<UnityAction>();
		public void AddListener(UnityAction call) { calls.Add(call); }
		public void Invoke() { foreach (UnityAction call in calls.ToArray()) call(); }
	}
}

namespace UnityEngine.UI
{
	public class Graphic : Behaviour
	{
		public Color color = Color.white;
		public RectTransform rectTransform { get { return transform as RectTransform; } }
	}

	public class Image : Graphic
	{
		public Sprite sprite;
		public float fillAmount = 1;
	}

	public class Text : Graphic
	{
		public string text = "";
	}

	public class Button : Behaviour
	{
		public bool interactable = true;
		public Events.UnityEvent onClick = new Events.UnityEvent();
		public Animator animator { get { return GetComponent<Animator>(); } }

		/// A tap: calls the wired handlers unless the button is off screen or not interactable.
		public void Press()
		{
			if (interactable && isActiveAndEnabled)
				onClick.Invoke();
		}
	}

	public class Canvas : Behaviour
	{
		public float scaleFactor = 1;
	}
}
