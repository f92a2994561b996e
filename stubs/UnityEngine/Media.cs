// Stand-in for the Unity engine: renderers, particles and sound, which draw and sound nothing.
namespace UnityEngine
{
    public class Material : Object
    {
    }

    public class Sprite : Object
    {
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material material;
    }

    public class MeshRenderer : Renderer
    {
    }

    public class LineRenderer : Renderer
    {
        public void SetPosition(int index, Vector3 position)
        {
        }
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        /// <summary>
        /// A fresh module on each read, so setting enabled does nothing here, unlike Unity, where
        /// it switches the system's emission.
        /// </summary>
        public EmissionModule emission => new EmissionModule();

        public void Play()
        {
            isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = false;
        }

        public struct EmissionModule
        {
            public bool enabled { get; set; }
        }
    }

    public class AudioClip : Object
    {
        /// <summary>
        /// A fixed half second for every clip, unlike Unity, where length comes from the audio
        /// data.
        /// </summary>
        public float length = 0.5f;
    }

    // Plays for the clip's length, and says so.
    public class AudioSource : Component
    {
        public AudioClip clip;
        float end = float.MinValue;

        public bool isPlaying => Time.time < end;

        public void Play()
        {
            end = Time.time + clip.length;
            Debug.output("play " + clip.name);
        }

        public void Stop()
        {
            end = float.MinValue;
        }
    }
}

namespace UnityEngine.UI
{
    using System;
    using System.Collections.Generic;

    public class Text : Component
    {
        public string text = "";
    }

    public class Image : Component
    {
        public Sprite sprite;
    }

    public class InputField : Component
    {
        public string text = "";
    }

    public class Slider : Component
    {
        float current;

        public float value
        {
            get => current;
            set => current = Mathf.Clamp(value, 0, 1);
        }
    }

    public class Button : Component
    {
        public bool interactable = true;
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
        public Image image => GetComponent<Image>();

        public class ButtonClickedEvent
        {
            readonly List<Action> listeners = new List<Action>();

            public void AddListener(Action call) => listeners.Add(call);
            public void Invoke() => listeners.ForEach(l => l());
        }
    }
}
