// Stand-in for the Unity engine: time, input, application, screen, cursor, log, resources and the
// inspector attributes.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Time
    {
        static float delta;
        internal static bool inFixedStep;

        /// <summary>Scaled seconds of this frame; the fixed step inside FixedUpdate.</summary>
        public static float deltaTime
        {
            get
            {
                return inFixedStep ? fixedDeltaTime : delta;
            }
            internal set
            {
                delta = value;
            }
        }

        public static float unscaledDeltaTime { get; internal set; }

        public static float fixedDeltaTime
        {
            get
            {
                // Fixed at 0.02 with no setter in this stub, whereas Unity lets scripts change
                // Time.fixedDeltaTime.
                return 0.02f;
            }
        }

        public static float timeScale { get; set; } = 1;
    }

    public enum KeyCode
    {
        Escape,
        LeftShift
    }

    public static class Input
    {
        static readonly HashSet<string> held = new HashSet<string>();
        static readonly HashSet<string> down = new HashSet<string>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        internal static void Reset()
        {
            held.Clear();
            down.Clear();
            axes.Clear();
        }

        internal static void EndFrame()
        {
            down.Clear();
        }

        static string Name(KeyCode key)
        {
            return key == KeyCode.LeftShift ? "left shift" : key.ToString().ToLowerInvariant();
        }

        /// <summary>Host side: a key ("q", "left shift", "escape", "mouse 0" ...) goes down.</summary>
        public static void Press(string key)
        {
            if (held.Add(key))
            {
                down.Add(key);
            }
        }

        /// <summary>Host side: a key comes up.</summary>
        public static void Release(string key)
        {
            held.Remove(key);
        }

        /// <summary>Host side: sets an axis ("Mouse X", or "Horizontal" as a stick) over its keys.</summary>
        public static void SetAxis(string axisName, float value)
        {
            axes[axisName] = value;
        }

        public static bool GetKey(string name)
        {
            return held.Contains(name);
        }

        public static bool GetKey(KeyCode key)
        {
            return held.Contains(Name(key));
        }

        public static bool GetKeyDown(string name)
        {
            return down.Contains(name);
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return down.Contains(Name(key));
        }

        public static bool GetMouseButton(int button)
        {
            return held.Contains("mouse " + button);
        }

        public static bool GetMouseButtonDown(int button)
        {
            return down.Contains("mouse " + button);
        }

        public static float GetAxis(string axisName)
        {
            if (axes.TryGetValue(axisName, out float value))
            {
                return value;
            }
            // Keyboard axes here jump straight to -1, 0 or 1. Unity smooths Input.GetAxis for keys
            // over several frames, as only GetAxisRaw does not.
            switch (axisName)
            {
                case "Horizontal":
                    return (held.Contains("d") || held.Contains("right") ? 1 : 0) - (held.Contains("a") || held.Contains("left") ? 1 : 0);
                case "Vertical":
                    return (held.Contains("w") || held.Contains("up") ? 1 : 0) - (held.Contains("s") || held.Contains("down") ? 1 : 0);
            }
            return 0;
        }
    }

    public static class Application
    {
        static string path;

        /// <summary>Host side: set when the game calls Quit.</summary>
        public static bool quit { get; private set; }

        public static string dataPath
        {
            get
            {
                return path ?? Path.Combine(Directory.GetCurrentDirectory(), "Data");
            }
            set
            {
                path = value;
            }
        }

        public static void Quit()
        {
            // Only sets the flag here; Unity's Application.Quit closes the player.
            quit = true;
        }

        internal static void Reset()
        {
            quit = false;
        }
    }

    public enum FullScreenMode
    {
        ExclusiveFullScreen,
        FullScreenWindow,
        MaximizedWindow,
        Windowed
    }

    public static class Screen
    {
        public static int width { get; private set; }
        public static int height { get; private set; }

        /// <summary>Host side: the mode the last SetResolution asked for.</summary>
        public static FullScreenMode fullScreenMode { get; private set; }

        public static void SetResolution(int width, int height, FullScreenMode fullscreenMode)
        {
            Screen.width = width;
            Screen.height = height;
            fullScreenMode = fullscreenMode;
        }

        internal static void Reset()
        {
            SetResolution(1920, 1080, FullScreenMode.ExclusiveFullScreen);
        }
    }

    public enum CursorLockMode
    {
        None,
        Locked,
        Confined
    }

    public static class Cursor
    {
        public static bool visible { get; set; } = true;
        public static CursorLockMode lockState { get; set; }
    }

    public static class Debug
    {
        /// <summary>Host side: set false to keep the log quiet.</summary>
        public static bool enabled = true;

        public static void Log(object message)
        {
            if (enabled)
            {
                Console.Error.WriteLine(message);
            }
        }

        /// <summary>
        /// Draws nothing in this stub, whereas Unity draws the ray in the Scene view.
        /// </summary>
        public static void DrawRay(Vector3 start, Vector3 dir, Color color)
        {
        }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

        /// <summary>Host side: makes an asset loadable under that path.</summary>
        public static void Add(string path, Object asset)
        {
            assets[path] = asset;
        }

        public static T Load<T>(string path) where T : Object
        {
            // Finds only assets registered through Add, whereas Unity loads from the project's
            // Resources folders.
            return path != null && assets.TryGetValue(path, out Object asset) ? asset as T : null;
        }

        internal static void Reset()
        {
            assets.Clear();
        }
    }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    public class TextAreaAttribute : Attribute
    {
        public TextAreaAttribute()
        {
        }
    }

    public sealed class HideInInspector : Attribute
    {
    }
}
