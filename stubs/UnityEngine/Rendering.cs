// Stand-in for the Unity 4 engine: rendering, audio and particles keep the values set on them;
// nothing is drawn or played. Camera does the projection math that rays and screen points need.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Shader : Object
    {
        /// <summary>
        /// Every name gives a new Shader with that name, so the result is never null; Unity gives
        /// null for a shader it can't find.
        /// </summary>
        public static Shader Find(string name)
        {
            Shader s = new Shader();
            s.name = name;
            return s;
        }
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> m_values = new Dictionary<string, object>();

        public Material(Shader shader)
        {
            this.shader = shader;
        }

        public Shader shader { get; set; }
        public int renderQueue { get; set; }

        public Color color
        {
            get { return GetColor("_Color"); }
            set { SetColor("_Color", value); }
        }

        public Texture mainTexture
        {
            get { object v; return m_values.TryGetValue("_MainTex", out v) ? (Texture)v : null; }
            set { m_values["_MainTex"] = value; }
        }

        public Vector2 mainTextureOffset
        {
            // Only a setter here; Unity also lets the offset be read.
            set { m_values["_MainTex_ST_offset"] = value; }
        }

        /// <summary>
        /// True only for names already set on this material; Unity instead asks whether the shader
        /// declares the property.
        /// </summary>
        public bool HasProperty(string propertyName)
        {
            return m_values.ContainsKey(propertyName);
        }

        public Color GetColor(string propertyName)
        {
            object v;
            return m_values.TryGetValue(propertyName, out v) ? (Color)v : Color.white;
        }

        public void SetColor(string propertyName, Color color) { m_values[propertyName] = color; }
        public void SetFloat(string propertyName, float value) { m_values[propertyName] = value; }
        public void SetTexture(string propertyName, Texture texture) { m_values[propertyName] = texture; }
        public void SetTextureOffset(string propertyName, Vector2 offset) { m_values[propertyName + "_offset"] = offset; }
        public void SetTextureScale(string propertyName, Vector2 scale) { m_values[propertyName + "_scale"] = scale; }

        /// <summary>
        /// Always true, and no pass is made active; Unity activates the pass and can return false.
        /// </summary>
        public bool SetPass(int pass)
        {
            return true;
        }

        internal override Object CloneAsset()
        {
            Material copy = new Material(shader);
            foreach (KeyValuePair<string, object> kv in m_values)
                copy.m_values[kv.Key] = kv.Value;
            copy.renderQueue = renderQueue;
            copy.name = name;
            return copy;
        }
    }

    public class Renderer : Component
    {
        [SerializeField]
        Material m_SharedMaterial;
        Material m_instance;
        [SerializeField]
        bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            set { m_Enabled = value; }
        }

        public Material sharedMaterial
        {
            get { return m_SharedMaterial; }
            set { m_SharedMaterial = value; m_instance = null; }
        }

        /// <summary>The renderer's own copy of its shared material, made on first use.</summary>
        public Material material
        {
            get
            {
                if (m_instance == null)
                {
                    m_instance = m_SharedMaterial != null ? (Material)m_SharedMaterial.CloneAsset() : new Material(Shader.Find("Diffuse"));
                    m_SharedMaterial = m_instance;
                }
                return m_instance;
            }
            set { m_SharedMaterial = value; m_instance = value; }
        }

        /// <summary>
        /// Always an array of one, the renderer's own instance; Unity gives one material per slot.
        /// </summary>
        public Material[] materials
        {
            get { return new Material[] { material }; }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SkinnedMeshRenderer : Renderer
    {
    }

    public sealed class TrailRenderer : Renderer
    {
        public float time { get; set; }
    }

    public sealed class ParticleSystem : Component
    {
        public bool loop { get; set; }
        public float startSize { get; set; }
        public float startRotation { get; set; }

        /// <summary>
        /// Starts nothing here; Unity's ParticleSystem begins emitting.
        /// </summary>
        public void Play()
        {
        }
    }

    public sealed class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public float orthographicSize = 5f;
        public bool orthographic;
        public int cullingMask = -1;
        public float depth;
        public Rect rect = new Rect(0, 0, 1, 1);

        /// <summary>The first enabled camera tagged "MainCamera".</summary>
        public static Camera main
        {
            get
            {
                foreach (Camera c in Loop.Running<Camera>())
                {
                    if (c.tag == "MainCamera")
                        return c;
                }
                return null;
            }
        }

        float Aspect
        {
            get { return Screen.width * rect.width / (Screen.height * rect.height); }
        }

        float HalfHeight(float distance)
        {
            return orthographic ? orthographicSize : distance * Mathf.Sin(fieldOfView * 0.5f * Mathf.Deg2Rad) / Mathf.Cos(fieldOfView * 0.5f * Mathf.Deg2Rad);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            float h = HalfHeight(position.z);
            Vector3 local = new Vector3((position.x * 2 - 1) * h * Aspect, (position.y * 2 - 1) * h, position.z);
            return transform.position + transform.rotation * local;
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float h = HalfHeight(local.z);
            if (h == 0)
                return new Vector3(0.5f, 0.5f, local.z);
            return new Vector3((local.x / (h * Aspect) + 1) / 2, (local.y / h + 1) / 2, local.z);
        }

        public Vector3 ViewportToScreenPoint(Vector3 position)
        {
            return new Vector3((rect.x + position.x * rect.width) * Screen.width, (rect.y + position.y * rect.height) * Screen.height, position.z);
        }

        Vector3 ScreenToViewportPoint(Vector3 position)
        {
            return new Vector3((position.x / Screen.width - rect.x) / rect.width, (position.y / Screen.height - rect.y) / rect.height, position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            return ViewportToScreenPoint(WorldToViewportPoint(position));
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return ViewportToWorldPoint(ScreenToViewportPoint(position));
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 vp = ScreenToViewportPoint(position);
            Vector3 near = ViewportToWorldPoint(new Vector3(vp.x, vp.y, 1f));
            if (orthographic)
                return new Ray(near - transform.forward, transform.forward);
            // The ray starts at the camera position, where Unity starts it on the near clip plane.
            return new Ray(transform.position, near - transform.position);
        }
    }

    public sealed class AudioSource : Behaviour
    {
        float m_endTime = -1f;

        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        /// <summary>
        /// Defaults to 0 here; Unity's AudioSource starts at a volume of 1.
        /// </summary>
        public float volume { get; set; }

        public bool isPlaying
        {
            get { return m_endTime >= 0 && (loop || clip == null || clip.length <= 0 || Time.time < m_endTime); }
        }

        public void Play()
        {
            m_endTime = Time.time + (clip != null ? clip.length : 0f);
        }

        public void PlayDelayed(float delay)
        {
            Play();
            m_endTime += delay;
        }

        /// <summary>
        /// Plays nothing and leaves isPlaying as it was; Unity plays the clip once.
        /// </summary>
        public void PlayOneShot(AudioClip clip)
        {
        }

        public void Pause()
        {
            // Forgets playback just as Stop does; Unity keeps the position so playback can resume.
            m_endTime = -1f;
        }

        public void Stop()
        {
            m_endTime = -1f;
        }
    }

    public enum TextAnchor
    {
        UpperLeft = 0,
        UpperCenter = 1,
        MiddleCenter = 4,
    }

    public sealed class GUIStyle
    {
        public TextAnchor alignment { get; set; }
        public bool wordWrap { get; set; }
    }

    public sealed class GUILayoutOption
    {
    }

    /// <summary>Immediate-mode GUI: nothing is drawn and no control is ever used.</summary>
    public static class GUI
    {
        public static int depth { get; set; }
        public static void BeginGroup(Rect position) { }
        public static void EndGroup() { }
        public static void Box(Rect position, string text) { }
        public static void Label(Rect position, string text) { }
        public static string TextArea(Rect position, string text, GUIStyle style) { return text; }
        public static float VerticalScrollbar(Rect position, float value, float size, float topValue, float bottomValue) { return value; }
    }

    public static class GUILayout
    {
        public static void BeginArea(Rect screenRect) { }
        public static void EndArea() { }
        public static void Box(string text, GUIStyle style, params GUILayoutOption[] options) { }
    }

    public static class Gizmos
    {
        public static Color color { get; set; }
        public static void DrawIcon(Vector3 center, string name) { }
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawSphere(Vector3 center, float radius) { }
    }

    public static class GL
    {
        public const int LINES = 1;
        public const int QUADS = 7;
        public static void Begin(int mode) { }
        public static void End() { }
        public static void Color(Color c) { }
        public static void Vertex3(float x, float y, float z) { }
        public static void LoadPixelMatrix() { }
        public static void PushMatrix() { }
        public static void PopMatrix() { }
    }

    public static class Graphics
    {
        public static void Blit(Texture source, RenderTexture dest, Material mat) { }
    }

    public enum EventType
    {
        MouseDown = 0,
        MouseUp = 1,
        MouseMove = 2,
        MouseDrag = 3,
        Repaint = 7,
        Layout = 8,
    }

    /// <summary>The GUI event being handled: the frame's mouse event from the host's input, else Repaint.</summary>
    public sealed class Event
    {
        static readonly Event s_current = new Event();

        public static Event current { get { return s_current; } }

        public EventType type
        {
            get
            {
                if (Input.GetMouseButtonDown(0) || Input.GetMouseButtonDown(1) || Input.GetMouseButtonDown(2))
                    return EventType.MouseDown;
                if (Input.GetMouseButtonUp(0) || Input.GetMouseButtonUp(1) || Input.GetMouseButtonUp(2))
                    return EventType.MouseUp;
                if (Input.s_mouseMoved)
                    return Input.GetMouseButton(0) || Input.GetMouseButton(1) || Input.GetMouseButton(2) ? EventType.MouseDrag : EventType.MouseMove;
                return EventType.Repaint;
            }
        }
    }

    public class AndroidJavaObject
    {
        public AndroidJavaObject(string className, params object[] args)
        {
        }

        public void Call(string methodName, params object[] args)
        {
        }

        public void CallStatic(string methodName, params object[] args)
        {
        }

        /// <summary>
        /// Always default(T); on a device Unity reads the Java static field.
        /// </summary>
        public T GetStatic<T>(string fieldName)
        {
            return default(T);
        }
    }

    /// <summary>Java classes exist only on an Android device; on this host calls do nothing.</summary>
    public sealed class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className)
            : base(className)
        {
        }
    }
}
