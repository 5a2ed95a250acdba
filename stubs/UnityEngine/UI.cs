// Stand-in for the Unity engine: the UI components. Nothing is drawn; UI events (a click, a pointer
// entering) are the host's, which calls the handler the inspector would name.
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color { get; set; } = Color.white;
    }

    public class Text : Graphic
    {
        public string text { get; set; } = "";
    }

    public class Image : Graphic
    {
        public Sprite sprite { get; set; }
    }

    public class Selectable : MonoBehaviour
    {
        public enum Transition
        {
            ColorTint,
            SpriteSwap
        }

        public bool interactable { get; set; } = true;
        public Transition transition { get; set; } = Transition.ColorTint;
    }

    public class Button : Selectable
    {
    }

    public class Dropdown : Selectable
    {
        public class OptionData
        {
            public string text { get; set; }

            /// <summary>Host side: an option with that caption.</summary>
            public OptionData(string text)
            {
                this.text = text;
            }
        }

        int selected;

        /// <summary>Host side: the caption, which shows the chosen option.</summary>
        public Text captionText;

        public List<OptionData> options { get; } = new List<OptionData>();

        /// <summary>Kept within the options, as in Unity.</summary>
        public int value
        {
            get
            {
                return selected;
            }
            set
            {
                selected = options.Count == 0 ? 0 : System.Math.Clamp(value, 0, options.Count - 1);
                if (captionText != null && options.Count > 0)
                {
                    captionText.text = options[selected].text;
                }
            }
        }
    }

    public class Slider : Selectable
    {
        float current;

        /// <summary>Host side: the range the value is kept within.</summary>
        public float minValue;
        public float maxValue = 1;

        public float value
        {
            get
            {
                return current;
            }
            set
            {
                current = System.Math.Clamp(value, minValue, maxValue);
            }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    using System;

    public struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
    }

    public static class SceneManager
    {
        static readonly List<KeyValuePair<string, Action>> scenes = new List<KeyValuePair<string, Action>>();
        static Scene active;
        static Scene? pending;
        static bool pendingAsync;

        internal static void Reset()
        {
            scenes.Clear();
            active = new Scene { name = "", buildIndex = -1 };
            pending = null;
        }

        /// <summary>Host side: the next scene in build order, with the code that builds it.</summary>
        public static void AddScene(string name, Action build)
        {
            scenes.Add(new KeyValuePair<string, Action>(name, build));
        }

        public static Scene GetActiveScene()
        {
            return active;
        }

        /// <summary>Loads at the end of this frame.</summary>
        public static void LoadScene(string sceneName)
        {
            pending = Find(sceneName);
            pendingAsync = false;
        }

        /// <summary>Loads at the start of the next frame.</summary>
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            pending = Find(sceneName);
            pendingAsync = true;
            return new AsyncOperation();
        }

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex)
        {
            pending = new Scene { name = scenes[sceneBuildIndex].Key, buildIndex = sceneBuildIndex };
            pendingAsync = true;
            return new AsyncOperation();
        }

        /// <summary>Host side: destroys every object of the scene and builds the named one now.</summary>
        public static void Load(string sceneName)
        {
            Load(Find(sceneName));
        }

        static Scene Find(string sceneName)
        {
            int index = scenes.FindIndex(s => s.Key == sceneName);
            return new Scene { name = sceneName, buildIndex = index };
        }

        static void Load(Scene scene)
        {
            Host.ClearScene();
            active = scene;
            if (scene.buildIndex >= 0)
            {
                scenes[scene.buildIndex].Value();
            }
        }

        internal static void LoadPending(bool frameStart)
        {
            if (pending.HasValue && pendingAsync == frameStart)
            {
                Scene scene = pending.Value;
                pending = null;
                Load(scene);
            }
        }
    }
}
