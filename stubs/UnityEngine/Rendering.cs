// Stand-in for the Unity engine (UnityEngine): cameras, renderers, text, particles, lines, animators and audio, keeping the state the scripts set and read back; nothing is drawn or heard.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Texture2D : Object
    {
    }

    public class Sprite : Object
    {
    }

    public class Font : Object
    {
        public Material material;
    }

    public class Mesh : Object
    {
        /// <summary>
        /// A plain field, so editing the array's elements changes the mesh here, unlike Unity,
        /// where reading vertices gives a copy that must be assigned back.
        /// </summary>
        public Vector3[] vertices = new Vector3[0];
    }

    public class MeshFilter : Component
    {
        public Mesh mesh;
    }

    public class Shader : Object
    {
    }

    public class Material : Object
    {
        public Color color = Color.white;
        public Vector2 mainTextureScale = new Vector2(1f, 1f);
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();

        public Material(Material source)
        {
            name = source.name;
            color = source.color;
            mainTextureScale = source.mainTextureScale;
            colors = new Dictionary<string, Color>(source.colors);
        }

        /// <summary>
        /// The shader is ignored and the material starts white with no other colours, unlike Unity,
        /// which builds the material from the shader's properties.
        /// </summary>
        public Material(Shader shader)
        {
        }

        public void SetColor(string propertyName, Color value)
        {
            if (propertyName == "_Color")
            {
                color = value;
            }
            colors[propertyName] = value;
        }

        public Color GetColor(string propertyName)
        {
            Color value;
            return propertyName == "_Color" ? color : colors.TryGetValue(propertyName, out value) ? value : new Color(0f, 0f, 0f, 0f);
        }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material sharedMaterial;
        public int sortingOrder;
        public string sortingLayerName = "Default";
        [NonSerialized] bool ownMaterial;

        public Material material
        {
            get
            {
                if (!ownMaterial)
                {
                    sharedMaterial = sharedMaterial == null ? new Material((Shader)null) : new Material(sharedMaterial);
                    ownMaterial = true;
                }
                return sharedMaterial;
            }
            set
            {
                sharedMaterial = value;
                ownMaterial = true;
            }
        }

        // A box of the transform's scale; a text's is as wide as its characters, a fixed advance each, scaled by the text's size.
        public Bounds bounds
        {
            // Unlike Unity, whose bounds enclose the renderer's real geometry in world space, this
            // box ignores any mesh and the rotation.
            get
            {
                Vector3 size = transform.lossyScale;
                TextMesh text = GetComponent<TextMesh>();
                if (text != null)
                {
                    size.x *= 0.5f * (text.text ?? "").Length;
                }
                return new Bounds(transform.position, size);
            }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class ParticleSystemRenderer : Renderer
    {
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class TrailRenderer : Renderer
    {
        public float time = 5f;
    }

    public class LineRenderer : Renderer
    {
        public Vector3[] positions = new Vector3[2];
        public float startWidth = 1f;
        public float endWidth = 1f;
        public Color startColor = Color.white;
        public Color endColor = Color.white;

        public void SetVertexCount(int count)
        {
            Array.Resize(ref positions, count);
        }

        public void SetPosition(int index, Vector3 position)
        {
            positions[index] = position;
        }

        public void SetWidth(float start, float end)
        {
            startWidth = start;
            endWidth = end;
        }

        public void SetColors(Color start, Color end)
        {
            startColor = start;
            endColor = end;
        }
    }

    public enum FontStyle
    {
        Normal,
        Bold,
        Italic,
        BoldAndItalic
    }

    public class TextMesh : Component
    {
        public string text = "";
        public Color color = Color.white;
        public Font font;
        public int fontSize;
        public FontStyle fontStyle;
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        public float nearClipPlane = 0.3f;
        public float[] layerCullDistances = new float[32];
        public Rect rect = new Rect(0f, 0f, 1f, 1f);

        public static Camera main
        {
            get
            {
                return Engine.SceneObjects().Where(g => g.CompareTag("MainCamera") && g.activeInHierarchy)
                    .Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);
            }
        }

        public float pixelWidth
        {
            get { return Screen.width * rect.width; }
        }

        public float pixelHeight
        {
            get { return Screen.height * rect.height; }
        }

        public float aspect
        {
            get { return pixelWidth / pixelHeight; }
        }

        public Vector3 ViewportToWorldPoint(Vector3 point)
        {
            // Always projects orthographically, unlike Unity, which uses a perspective projection
            // unless the camera is set to orthographic.
            Vector3 local = new Vector3((point.x * 2f - 1f) * orthographicSize * aspect, (point.y * 2f - 1f) * orthographicSize, point.z);
            return transform.position + transform.rotation * local;
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            return new Vector3(local.x / (orthographicSize * aspect) * 0.5f + 0.5f, local.y / orthographicSize * 0.5f + 0.5f, local.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return ViewportToWorldPoint(new Vector3((position.x - rect.x * Screen.width) / pixelWidth, (position.y - rect.y * Screen.height) / pixelHeight, position.z));
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 viewport = WorldToViewportPoint(position);
            return new Vector3(viewport.x * pixelWidth + rect.x * Screen.width, viewport.y * pixelHeight + rect.y * Screen.height, viewport.z);
        }
    }

    public class ParticleSystem : Component
    {
        public struct Particle
        {
            public float lifetime { get; set; }
        }

        public Color startColor = Color.white;
        public float startLifetime = 5f;
        public int maxParticles = 1000;
        public bool enableEmission = true;
        [NonSerialized] bool playing;
        [NonSerialized] List<Particle> particles = new List<Particle>();

        public bool isPlaying
        {
            get { return playing; }
        }

        public int particleCount
        {
            get { return particles.Count; }
        }

        /// <summary>
        /// Only flags change: no particle is ever emitted, so particleCount moves only through
        /// SetParticles, Clear or a restarting Simulate, unlike Unity, which emits over time.
        /// </summary>
        public void Play()
        {
            playing = true;
            foreach (ParticleSystem child in GetComponentsInChildren<ParticleSystem>().Where(p => p != this))
            {
                child.playing = true;
            }
        }

        public void Stop()
        {
            playing = false;
            foreach (ParticleSystem child in GetComponentsInChildren<ParticleSystem>().Where(p => p != this))
            {
                child.playing = false;
            }
        }

        public void Clear()
        {
            particles.Clear();
        }

        /// <summary>
        /// Time is ignored and particles never advance; only restart clears them, unlike Unity,
        /// which runs the system forward by t.
        /// </summary>
        public void Simulate(float t, bool withChildren, bool restart)
        {
            if (restart)
            {
                particles.Clear();
            }
        }

        public int GetParticles(Particle[] destination)
        {
            int count = Math.Min(destination.Length, particles.Count);
            particles.CopyTo(0, destination, 0, count);
            return count;
        }

        public void SetParticles(Particle[] source, int count)
        {
            particles = source.Take(count).ToList();
        }
    }

    public class RuntimeAnimatorController : Object
    {
    }

    public struct AnimatorStateInfo
    {
        public float length { get; internal set; }
    }

    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController;
        [NonSerialized] public string currentState = "";
        [NonSerialized] public readonly HashSet<string> triggers = new HashSet<string>();
        [NonSerialized] public readonly Dictionary<string, object> parameters = new Dictionary<string, object>();

        public void Play(string stateName)
        {
            currentState = stateName;
        }

        /// <summary>
        /// Layer and normalized time are ignored here; Unity uses them.
        /// </summary>
        public void Play(string stateName, int layer)
        {
            Play(stateName);
        }

        public void Play(string stateName, int layer, float normalizedTime)
        {
            Play(stateName);
        }

        public void SetTrigger(string name)
        {
            triggers.Add(name);
        }

        public void SetBool(string name, bool value)
        {
            parameters[name] = value;
        }

        public void StopPlayback()
        {
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            // Always a default value, so length is 0, unlike Unity, which describes the state
            // playing on that layer.
            return new AnimatorStateInfo();
        }
    }

    public class AudioClip : Object
    {
        public float length;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public bool playOnAwake = true;
        [NonSerialized] bool playing;
        [NonSerialized] float playStart;

        public bool isPlaying
        {
            // Play time uses scaled Time.time, so timeScale speeds or stalls it, unlike Unity,
            // where audio plays on regardless; a null clip also counts as playing here, while
            // Unity plays nothing.
            get { return playing && (loop || clip == null || clip.length <= 0f || Time.time - playStart < clip.length); }
        }

        public void Play()
        {
            playing = true;
            playStart = Time.time;
        }

        public void Stop()
        {
            playing = false;
        }
    }

    public static class Gizmos
    {
        public static Color color { get; set; }

        public static void DrawSphere(Vector3 center, float radius)
        {
        }
    }

    public class GUIStyleState
    {
        public Color textColor;
    }

    public class GUIStyle
    {
        public int fontSize;
        public GUIStyleState normal = new GUIStyleState();
    }

    public static class GUI
    {
        public static void Label(Rect position, string text)
        {
        }

        public static void Label(Rect position, string text, GUIStyle style)
        {
        }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class Text : Graphic
    {
        public string text = "";
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
    }
}

namespace UnityStandardAssets.ImageEffects
{
    public class VignetteAndChromaticAberration : UnityEngine.MonoBehaviour
    {
    }
}
