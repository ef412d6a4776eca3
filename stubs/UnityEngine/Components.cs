// Stand-in for the Unity components, assets and services that the game calls: renderers, colliders,
// the camera, audio (which only logs the clip's name), text, Resources, PlayerPrefs, JsonUtility and
// the data folder. Nothing is drawn or played.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public class Texture2D : Object
    {
        public Texture2D(int width, int height) { }
    }

    public class Sprite : Object
    {
        public Rect textureRect { get; private set; }

        /// <summary>
        /// The texture and pivot are dropped here, while a Unity sprite keeps both.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { textureRect = rect };
    }

    public class SpriteRenderer : Component
    {
        public int sortingOrder { get; set; }
        public Color color { get; set; }
        public Sprite sprite { get; set; }
    }

    public class BoxCollider2D : Behaviour
    {
        public Vector2 size { get; set; } = new Vector2(1, 1);
        public Bounds bounds => new Bounds(transform.position, Vector3.Scale(size, transform.lossyScale));
    }

    public struct RaycastHit2D
    {
        public Transform transform { get; internal set; }

        public static implicit operator bool(RaycastHit2D hit) => hit.transform != null;
    }

    public static class Physics2D
    {
        // Only points: the first enabled collider of an active scene object that holds the origin.
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction)
        {
            BoxCollider2D hit = Host.scene.Where(go => go.activeInHierarchy)
                .SelectMany(go => go.components.OfType<BoxCollider2D>())
                .FirstOrDefault(collider => collider.enabled && collider.bounds.Contains2D(origin));
            return new RaycastHit2D { transform = hit?.transform };
        }
    }

    // One screen unit is one world unit.
    public class Camera : Behaviour
    {
        /// <summary>
        /// This takes the first camera on any active object, whatever its tag, while Unity's
        /// Camera.main returns only an enabled camera tagged MainCamera.
        /// </summary>
        public static Camera main => Host.scene.Where(go => go.activeInHierarchy).Select(go => go.GetComponent<Camera>()).FirstOrDefault(camera => camera != null);

        public Vector3 ScreenToWorldPoint(Vector3 position) => new Vector3(position.x, position.y, transform.position.z + position.z);
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public void PlayOneShot(AudioClip clip) => Debug.Log("sound: " + clip.name);
    }

    public static class Resources
    {
        internal static Dictionary<string, Object> assets = new Dictionary<string, Object>();

        public static Object Load(string path) => assets.TryGetValue(path, out Object asset) ? asset : null;

        public static T Load<T>(string path) where T : Object
        {
            Object asset = Load(path);
            return asset as T ?? (asset as GameObject)?.GetComponent<T>();
        }
    }

    public static class Application
    {
        /// <summary>
        /// This property can be set here, and Program sets it, while in Unity it is read-only.
        /// </summary>
        public static string persistentDataPath { get; set; }
    }

    // Kept in a file in the data folder, written at each change.
    public static class PlayerPrefs
    {
        static string FilePath => Path.Combine(Application.persistentDataPath, "playerprefs.json");

        static Dictionary<string, int> Read() =>
            File.Exists(FilePath) ? JsonSerializer.Deserialize<Dictionary<string, int>>(File.ReadAllText(FilePath)) : new Dictionary<string, int>();

        public static int GetInt(string key, int defaultValue = 0) => Read().TryGetValue(key, out int value) ? value : defaultValue;

        public static void SetInt(string key, int value)
        {
            Dictionary<string, int> prefs = Read();
            prefs[key] = value;
            File.WriteAllText(FilePath, JsonSerializer.Serialize(prefs));
        }
    }

    // Public fields only, as Unity's JsonUtility; the work is done by System.Text.Json.
    public static class JsonUtility
    {
        /// <summary>
        /// System.Text.Json also writes public properties, which Unity's JsonUtility leaves out.
        /// </summary>
        static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };

        public static string ToJson(object obj) => JsonSerializer.Serialize(obj, obj.GetType(), options);

        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, options);
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    public static class SceneManager
    {
        internal static string activeSceneName;

        public static Scene GetActiveScene() => new Scene { name = activeSceneName };
    }
}

namespace TMPro
{
    public class TextMeshPro : UnityEngine.Component
    {
        public string text { get; set; }
    }
}
