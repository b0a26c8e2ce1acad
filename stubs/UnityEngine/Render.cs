// Stand-in for the Unity engine's rendering, animation and audio parts (UnityEngine). Nothing is drawn:
// Camera, Canvas, Material, Sprite, SpriteRenderer and textures are plain holders; the Animator records
// the state it plays and fires that state's animation events; AudioSource records what it sounds.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize = 5;

        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            float aspect = (float)Screen.width / Screen.height;
            // Camera rotation is ignored; Unity projects through the camera's actual facing.
            return new Vector3((p.x - c.x) / (2 * orthographicSize * aspect) + 0.5f, (p.y - c.y) / (2 * orthographicSize) + 0.5f, p.z - c.z);
        }
    }

    public class Canvas : Behaviour { }

    public class Material : Object
    {
        public readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        public Material(string name) { this.name = name; }
        public void SetColor(string propertyName, Color color) => colors[propertyName] = color;
    }

    public class Sprite : Object
    {
        public Sprite(string name) { this.name = name; }
    }

    public class SpriteRenderer : Behaviour
    {
        public Sprite sprite;
    }

    public class Texture : Object
    {
        public int width, height;
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }

        // Reads the size from a PNG header.
        public bool LoadImage(byte[] bytes)
        {
            // Only the PNG size is read and no pixels are decoded; Unity's LoadImage also accepts
            // JPG data.
            if (bytes.Length < 24 || bytes[1] != 'P' || bytes[2] != 'N' || bytes[3] != 'G') return false;
            width = bytes[16] << 24 | bytes[17] << 16 | bytes[18] << 8 | bytes[19];
            height = bytes[20] << 24 | bytes[21] << 16 | bytes[22] << 8 | bytes[23];
            return true;
        }
    }

    public struct AnimationEvent
    {
        public float time;
        public string functionName;
        public AnimationEvent(float time, string functionName) { this.time = time; this.functionName = functionName; }
    }

    public class Animator : Behaviour
    {
        // Each state's animation events, set by the scene.
        public Dictionary<string, AnimationEvent[]> states = new Dictionary<string, AnimationEvent[]>();
        public string currentState;
        float startTime;
        readonly List<AnimationEvent> pending = new List<AnimationEvent>();

        public void Play(string stateName)
        {
            currentState = stateName;
            startTime = Time.time;
            pending.Clear();
            if (gameObject.activeInHierarchy && states.TryGetValue(stateName ?? "", out AnimationEvent[] events)) pending.AddRange(events);
        }

        internal override void SetActiveState(bool nowActive)
        {
            if (!nowActive) pending.Clear();
        }

        // Sends each event that is due to every script on the animator's object, as the engine does.
        internal void Tick()
        {
            foreach (AnimationEvent e in pending.Where(e => Time.time - startTime >= e.time).ToList())
            {
                pending.Remove(e);
                foreach (MonoBehaviour m in gameObject.components.OfType<MonoBehaviour>().ToList()) Engine.Send(m, e.functionName);
            }
        }
    }

    public class ParticleSystem : Component
    {
        bool emitting;
        public EmissionModule emission => new EmissionModule(this);

        public struct EmissionModule
        {
            readonly ParticleSystem system;
            internal EmissionModule(ParticleSystem system) { this.system = system; }
            public bool enabled
            {
                get => system.emitting;
                set => system.emitting = value;
            }
        }
    }

    public class AudioClip : Object
    {
        public AudioClip(string name) { this.name = name; }
    }

    public class AudioSource : Behaviour
    {
        public bool isPlaying { get; private set; }
        public readonly List<AudioClip> shots = new List<AudioClip>();
        /// <summary>
        /// Clips have no length, so isPlaying stays true until Stop, whereas Unity clears it when
        /// the clip ends.
        /// </summary>
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
        /// <summary>
        /// The volume scale is ignored.
        /// </summary>
        public void PlayOneShot(AudioClip oneShot, float volumeScale) => shots.Add(oneShot);
    }
}
