// Stand-in for the Unity engine's platform services (UnityEngine): time, input fed by the start,
// a portrait phone screen, the camera, the application, the log, PlayerPrefs kept in a file and
// Resources, which has no art here and answers blank placeholders.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float time;
        public static readonly float deltaTime = 1 / 60f, smoothDeltaTime = 1 / 60f;
    }

    public enum KeyCode { Escape }

    public static class Input
    {
        // Set by the start: the finger's place in screen pixels, whether it is down, whether it
        // went down this frame, and the key pressed this frame.
        public static Vector3 mousePosition;
        public static bool fingerDown, fingerPressed;
        public static KeyCode? keyPressed;

        public static bool GetKeyDown(KeyCode key) => keyPressed == key;
        public static bool GetMouseButtonDown(int button) => fingerPressed;
        public static bool GetMouseButton(int button) => fingerDown;
    }

    public static class Screen
    {
        public static int width = 1080, height = 1920;
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5;

        public static Camera main => Object.FindObjectOfType<Camera>();

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float unit = 2 * orthographicSize / Screen.height;
            Vector3 center = transform.position;
            return new Vector3(center.x + (position.x - Screen.width / 2f) * unit, center.y + (position.y - Screen.height / 2f) * unit, 0);
        }
    }

    public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        // The ad and sign-in stand-ins are local, so they are always reachable.
        public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static string bundleIdentifier = "com.example.spaceships";
        public static event Action quitting;

        public static void Quit() => quitting?.Invoke();
        public static void OpenURL(string url) => Debug.Log("Open " + url);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class PlayerPrefs
    {
        const string file = "PlayerPrefs.txt";
        static Dictionary<string, int> values;

        static Dictionary<string, int> Values => values ??= File.Exists(file)
            ? File.ReadAllLines(file).Select(line => line.Split('=')).ToDictionary(pair => pair[0], pair => int.Parse(pair[1]))
            : new Dictionary<string, int>();

        public static int GetInt(string key) => Values.GetValueOrDefault(key);
        public static void SetInt(string key, int value) => Values[key] = value;
        public static void Save() => File.WriteAllLines(file, Values.Select(pair => pair.Key + "=" + pair.Value));

        public static void DeleteAll()
        {
            Values.Clear();
            Save();
        }
    }

    public static class Resources
    {
        public static T Load<T>(string path) where T : Object, new() => new T { name = path };
    }
}
