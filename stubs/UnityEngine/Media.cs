// Stand-in for the Unity engine: animators, audio, sprites, renderers, particles and video. Nothing
// is drawn or heard: art and sound are blank placeholders that carry a name.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum AnimatorUpdateMode
    {
        Normal,
        UnscaledTime
    }

    public class AnimationClip : Object
    {
        /// <summary>A state's clip: it lasts 1 s at 60 frames a second.</summary>
        internal AnimationClip(string name)
        {
            objectName = name;
        }

        public float length { get; } = 1;
        public float frameRate { get; } = 60;
    }

    public struct AnimatorClipInfo
    {
        public AnimationClip clip { get; internal set; }
    }

    public struct AnimatorStateInfo
    {
        internal string state;

        public float normalizedTime { get; internal set; }

        public bool IsName(string name)
        {
            return state == name;
        }
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, AnimationClip> clips = new Dictionary<string, AnimationClip>();
        string state;
        float normalizedTime;

        public float speed { get; set; } = 1;
        public AnimatorUpdateMode updateMode { get; set; }

        /// <summary>Host side: every state this animator has played, in order.</summary>
        public readonly List<string> played = new List<string>();

        AnimationClip Clip(string stateName)
        {
            if (stateName == null)
            {
                return null;
            }
            if (!clips.TryGetValue(stateName, out AnimationClip clip))
            {
                clip = new AnimationClip(stateName);
                clips[stateName] = clip;
            }
            return clip;
        }

        public void Play(string stateName)
        {
            if (stateName != state)
            {
                Play(stateName, 0, 0);
            }
        }

        public void Play(string stateName, int layer, float normalizedTime)
        {
            state = stateName;
            this.normalizedTime = normalizedTime;
            played.Add(stateName);
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            // The layer index is ignored here because there is a single state for the whole
            // animator; Unity reports the state of the given layer.
            return new AnimatorStateInfo { state = state, normalizedTime = normalizedTime };
        }

        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex)
        {
            return state == null ? new AnimatorClipInfo[0] : new[] { new AnimatorClipInfo { clip = Clip(state) } };
        }

        public bool IsInTransition(int layerIndex)
        {
            // Always false here, since this stub has no blending between states, while Unity
            // reports true for as long as a cross-fade runs.
            return false;
        }

        internal void Advance()
        {
            AnimationClip clip = Clip(state);
            if (clip == null)
            {
                return;
            }
            float dt = updateMode == AnimatorUpdateMode.UnscaledTime ? Time.unscaledDeltaTime : Time.deltaTime;
            normalizedTime += dt * speed / clip.length;
        }
    }

    public sealed class AudioClip : Object
    {
        /// <summary>Host side: a clip of that name; a length of 0 plays until stopped.</summary>
        public AudioClip(string name, float length = 0)
        {
            objectName = name;
            this.length = length;
        }

        public float length { get; }
    }

    public sealed class AudioSource : Behaviour
    {
        float playedTime;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1;
        public bool ignoreListenerPause { get; set; }
        public bool ignoreListenerVolume { get; set; }
        public bool isPlaying { get; private set; }

        /// <summary>Host side: the clip starts again at its end.</summary>
        public bool loop;

        /// <summary>Host side: the names of the clips this source has played, in order.</summary>
        public readonly List<string> played = new List<string>();

        public void Play()
        {
            isPlaying = clip != null;
            playedTime = 0;
            if (clip != null)
            {
                played.Add(clip.name);
            }
        }

        public void Stop()
        {
            isPlaying = false;
        }

        public void PlayOneShot(AudioClip clip)
        {
            if (clip != null)
            {
                played.Add(clip.name);
            }
        }

        internal void Advance()
        {
            if (!isPlaying || AudioListener.pause && !ignoreListenerPause)
            {
                return;
            }
            // Playback time here follows the scaled frame time, so Time.timeScale speeds or slows
            // it; in Unity audio plays on in real time.
            playedTime += Time.deltaTime;
            if (!loop && clip.length > 0 && playedTime >= clip.length)
            {
                isPlaying = false;
            }
        }
    }

    public sealed class AudioListener : Behaviour
    {
        public static bool pause { get; set; }
        public static float volume { get; set; } = 1;
    }

    public sealed class Sprite : Object
    {
        /// <summary>Host side: a blank sprite of that name and rect.</summary>
        public Sprite(string name, Rect rect)
        {
            objectName = name;
            this.rect = rect;
        }

        public Rect rect { get; }
    }

    public sealed class SpriteRenderer : Component
    {
        public bool enabled { get; set; } = true;
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public Vector2 size { get; set; }
    }

    public class RenderTexture : Object
    {
        /// <summary>
        /// Does nothing here; in Unity it frees the texture's hardware resources.
        /// </summary>
        public void Release()
        {
        }
    }

    public enum ParticleSystemStopBehavior
    {
        StopEmitting
    }

    public sealed class ParticleSystem : Component
    {
        /// <summary>Host side: whether it emits; particles themselves are not simulated.</summary>
        public bool isEmitting { get; private set; }

        public void Play()
        {
            isEmitting = true;
        }

        public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior)
        {
            // Both arguments are ignored here, so child particle systems keep emitting, unlike
            // Unity when withChildren is true.
            isEmitting = false;
        }
    }
}

namespace UnityEngine.Video
{
    public sealed class VideoClip : Object
    {
        /// <summary>Host side: a blank clip of that name.</summary>
        public VideoClip(string name)
        {
            objectName = name;
        }
    }

    public sealed class VideoPlayer : Behaviour
    {
        public VideoClip clip { get; set; }

        /// <summary>Host side: the texture it draws into.</summary>
        public RenderTexture targetTexture { get; set; }
    }
}
