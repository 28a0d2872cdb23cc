// Stand-in for the Unity engine (UnityEngine): vectors, colours and the small static services
// (Time, Input, Random, Screen, Application, Debug, PlayerPrefs, Resources) the scripts call.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine {

	/// <summary>
	/// Value types and static services for the game scripts, fed by the engine loop. Time is frame
	/// count times a fixed frame length, input is one tap flag, and randomness is one System.Random
	/// that InitState replaces. Prefs are a tab-separated file the engine opens, and resources are
	/// registered prefabs or csv files.
	/// </summary>
	public struct Vector2 {
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
		public static Vector2 up { get { return new Vector2(0f, 1f); } }
		public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.x + b.x, a.y + b.y); }
		public static Vector2 operator *(Vector2 a, float d) { return new Vector2(a.x * d, a.y * d); }
		public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
		public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0f); }
	}

	public struct Vector3 {
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 one { get { return new Vector3(1f, 1f, 1f); } }
		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
		public static Vector3 Scale(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }
		internal static Vector3 Unscale(Vector3 a, Vector3 b) { return new Vector3(a.x / b.x, a.y / b.y, a.z / b.z); }
		public override string ToString() { return string.Format(CultureInfo.InvariantCulture, "({0:0.#}, {1:0.#}, {2:0.#})", x, y, z); }
	}

	public struct Quaternion {
		public Vector3 euler;
		public static Quaternion identity { get { return new Quaternion(); } }
		public static Quaternion Euler(float x, float y, float z) { return new Quaternion { euler = new Vector3(x, y, z) }; }
	}

	public struct Color {
		public float r, g, b, a;
		public Color(float r, float g, float b, float a = 1f) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public static Color white { get { return new Color(1f, 1f, 1f); } }
		public static Color black { get { return new Color(0f, 0f, 0f); } }
		public static Color gray { get { return new Color(0.5f, 0.5f, 0.5f); } }
		public static Color red { get { return new Color(1f, 0f, 0f); } }
	}

	public static class Mathf {
		public const float Deg2Rad = (float)Math.PI / 180f;
	}

	public static class Time {
		/// <summary>
		/// Always the engine's fixed frame length, whereas Unity reports the real duration of the
		/// last frame.
		/// </summary>
		public static float deltaTime { get { return Engine.FrameTime; } }
		public static float time { get { return Engine.frameCount * Engine.FrameTime; } }
	}

	/// <summary>
	/// Only button 0 can report a press in this stub; Unity also reports buttons 1 and 2.
	/// </summary>
	public static class Input {
		/// <summary>True in the frame after a tap on the screen.</summary>
		public static bool GetMouseButtonDown(int button) { return button == 0 && Engine.mouseDown; }
	}

	public static class Random {
		static System.Random _random = new System.Random();
		public static void InitState(int seed) { _random = new System.Random(seed); }
		/// <summary>The int form leaves out max; the float form takes it in.</summary>
		public static int Range(int min, int max) { return max <= min ? min : _random.Next(min, max); }
		public static float Range(float min, float max) { return min + (float)_random.NextDouble() * (max - min); }
		public static int RandomRange(int min, int max) { return Range(min, max); }
	}

	public static class Screen {
		public static bool fullScreen;
		/// <summary>
		/// Fixed at 1080 by 1920 here, unlike Unity, where these give the current screen or window
		/// size.
		/// </summary>
		public static int width { get { return 1080; } }
		public static int height { get { return 1920; } }
		public static float dpi = 480f;
	}

	public static class Application {
		public static void OpenURL(string url) { Engine.Print("[open url] " + url); }
	}

	public static class Debug {
		public static void Log(object message) { Console.Error.WriteLine(message); }
	}

	/// <summary>Kept in one file per install: read when the world starts, written on Save.</summary>
	public static class PlayerPrefs {
		static Dictionary<string, object> _values = new Dictionary<string, object>();
		static string _path;

		internal static void Open(string path) {
			_path = path;
			_values = new Dictionary<string, object>();
			if (!File.Exists(path)) return;
			foreach (var line in File.ReadAllLines(path)) {
				var part = line.Split('\t');
				_values[part[0]] = part[1] == "f" ? (object)float.Parse(part[2], CultureInfo.InvariantCulture) : int.Parse(part[2], CultureInfo.InvariantCulture);
			}
		}
		public static void Save() {
			File.WriteAllLines(_path, _values.Select(p => p.Key + "\t" + (p.Value is float ? "f" : "i") + "\t" + Convert.ToString(p.Value, CultureInfo.InvariantCulture)));
		}
		public static int GetInt(string key, int defaultValue = 0) { return _values.TryGetValue(key, out var v) && v is int i ? i : defaultValue; }
		public static float GetFloat(string key, float defaultValue = 0f) { return _values.TryGetValue(key, out var v) && v is float f ? f : defaultValue; }
		public static void SetInt(string key, int value) { _values[key] = value; }
		public static void SetFloat(string key, float value) { _values[key] = value; }
	}

	public static class Resources {
		/// <summary>A registered prefab, else the text file Resources/&lt;path&gt;.csv beside the game.</summary>
		public static Object Load(string path) {
			var prefab = Engine.LoadPrefab(path);
			if (prefab != null) return prefab;
			var file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".csv");
			return File.Exists(file) ? new TextAsset { name = path, text = File.ReadAllText(file) } : null;
		}
	}

	public class TextAsset : Object {
		public string text;
	}

	/// <summary>Art is a blank placeholder: a texture is only its name.</summary>
	public class Texture : Object {}
	public class Texture2D : Texture {
		public Texture2D(string name) { this.name = name; }
	}
	public class Sprite : Object {
		public Texture texture;
	}
	public class SpriteRenderer : Behaviour {
		public Sprite sprite;
	}

	public class AudioClip : Object {
		public AudioClip(string name) { this.name = name; }
	}
	public class AudioSource : Behaviour {
		public AudioClip clip;
		public bool mute;
		/// <summary>Heard at the end of the frame, unless the source is muted by then.</summary>
		public void Play() {
			var played = clip;
			if (played != null) Engine.Schedule(0, 0, () => { if (!mute) Engine.Print("[sound] " + played.name); });
		}
	}
}

namespace UnityEngine.SceneManagement {
	public static class SceneManager {
		/// <summary>Takes effect in the next frame.</summary>
		public static void LoadScene(string sceneName) { Engine.LoadScene(sceneName); }
	}
}
