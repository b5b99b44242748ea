// Stand-in for the Unity engine: built-in components (camera, audio, renderers, particles, animation, colliders) as plain state holders.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum DepthTextureMode
    {
        None = 0,
        Depth = 1,
        DepthNormals = 2,
        MotionVectors = 4
    }

    public enum CameraClearFlags
    {
        Skybox = 1,
        Color = 2,
        SolidColor = 2,
        Depth = 3,
        Nothing = 4
    }

    public struct Ray
    {
        public Vector3 origin;
        public Vector3 direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
        public Vector3 GetPoint(float distance) { return origin + direction * distance; }
    }

    public class Camera : Behaviour
    {
        float m_Aspect = -1f;

        public float orthographicSize { get; set; } = 5f;
        /// <summary>
        /// Defaults to orthographic here, whereas a Camera added in Unity starts in perspective
        /// mode.
        /// </summary>
        public bool orthographic { get; set; } = true;
        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public float depth { get; set; }
        public int cullingMask { get; set; } = -1;
        public Color backgroundColor { get; set; } = Color.black;
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
        public DepthTextureMode depthTextureMode { get; set; }
        public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);
        public bool useOcclusionCulling { get; set; } = true;

        /// <summary>Width/height; unless set, that of the screen.</summary>
        public float aspect
        {
            get { return m_Aspect > 0f ? m_Aspect : (float)Screen.width / Math.Max(1, Screen.height); }
            set { m_Aspect = value; }
        }

        public void ResetAspect() { m_Aspect = -1f; }

        public int pixelWidth { get { return (int)(Screen.width * rect.width); } }
        public int pixelHeight { get { return (int)(Screen.height * rect.height); } }
        public Rect pixelRect { get { return new Rect(rect.x * Screen.width, rect.y * Screen.height, pixelWidth, pixelHeight); } }

        public static Camera main
        {
            get
            {
                Camera first = null;
                foreach (GameObject go in Engine.SceneObjects())
                {
                    if (!go.activeInHierarchy) continue;
                    foreach (Component c in go.m_Components)
                    {
                        Camera cam = c as Camera;
                        if (cam == null || !cam.enabled) continue;
                        // A camera tagged MainCamera is returned at once; failing that, the first
                        // enabled camera found is returned, whereas Unity gives null when no
                        // tagged camera exists.
                        if (go.CompareTag("MainCamera")) return cam;
                        if (first == null) first = cam;
                    }
                }
                return first;
            }
        }

        /// <summary>
        /// Always the main camera here; in Unity this is the camera rendering at the moment, and
        /// null outside rendering.
        /// </summary>
        public static Camera current { get { return main; } }

        public static Camera[] allCameras
        {
            get
            {
                List<Camera> r = new List<Camera>();
                foreach (GameObject go in Engine.SceneObjects())
                    if (go.activeInHierarchy)
                        foreach (Component c in go.m_Components)
                            if (c is Camera && ((Camera)c).enabled) r.Add((Camera)c);
                return r.ToArray();
            }
        }

        public static int allCamerasCount { get { return allCameras.Length; } }

        // Plain orthographic mapping: the viewport spans 2*orthographicSize world units high, centred on the camera.
        public Vector3 ScreenToViewportPoint(Vector3 p) { Rect pr = pixelRect; return new Vector3((p.x - pr.x) / Math.Max(1f, pr.width), (p.y - pr.y) / Math.Max(1f, pr.height), p.z); }
        public Vector3 ViewportToScreenPoint(Vector3 p) { Rect pr = pixelRect; return new Vector3(pr.x + p.x * pr.width, pr.y + p.y * pr.height, p.z); }

        /// <summary>
        /// Both directions ignore orthographic and fieldOfView, so a perspective camera is still
        /// mapped as orthographic, unlike Unity, which projects through its frustum.
        /// </summary>
        public Vector3 ViewportToWorldPoint(Vector3 p)
        {
            Vector3 local = new Vector3((p.x * 2f - 1f) * orthographicSize * aspect, (p.y * 2f - 1f) * orthographicSize, p.z);
            Transform t = transform;
            return t.position + t.rotation * local;
        }

        public Vector3 WorldToViewportPoint(Vector3 w)
        {
            Transform t = transform;
            Vector3 local = Quaternion.Inverse(t.rotation) * (w - t.position);
            float h = orthographicSize <= 0f ? 1f : orthographicSize;
            return new Vector3((local.x / (h * aspect) + 1f) * 0.5f, (local.y / h + 1f) * 0.5f, local.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position) { return ViewportToWorldPoint(ScreenToViewportPoint(position)); }
        public Vector3 WorldToScreenPoint(Vector3 position) { return ViewportToScreenPoint(WorldToViewportPoint(position)); }

        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 p = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
            return new Ray(p, transform.rotation * Vector3.forward);
        }

        public Ray ViewportPointToRay(Vector3 position) { return ScreenPointToRay(ViewportToScreenPoint(position)); }

        /// <summary>
        /// Draws nothing here, unlike Unity, which renders the camera.
        /// </summary>
        public void Render() { }
    }

    public sealed class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
        public static bool pause { get; set; }
    }

    public sealed class AudioSource : Behaviour
    {
        bool m_Playing;
        float m_StartTime;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool playOnAwake { get; set; } = true;
        public int priority { get; set; } = 128;
        public float spatialBlend { get; set; }
        public float time { get; set; }

        /// <summary>Playing: started, not stopped, and either looping or within the clip's length.</summary>
        public bool isPlaying
        {
            get
            {
                if (!m_Playing) return false;
                if (loop || clip == null || clip.length <= 0f) return clip != null || loop;
                return Time.time - m_StartTime < clip.length;
            }
        }

        public void Play() { m_Playing = true; m_StartTime = Time.time; }
        /// <summary>
        /// The delay is ignored and playback counts from now; Unity starts the sound after the
        /// delay.
        /// </summary>
        public void Play(ulong delay) { Play(); }
        public void PlayDelayed(float delay) { Play(); }
        /// <summary>
        /// PlayOneShot and PlayClipAtPoint play nothing and change no state here, so isPlaying
        /// stays as it was; in Unity they play the clip.
        /// </summary>
        public void PlayOneShot(AudioClip clip) { }
        public void PlayOneShot(AudioClip clip, float volumeScale) { }
        public void Stop() { m_Playing = false; }
        public void Pause() { m_Playing = false; }
        /// <summary>
        /// Resuming keeps the old start time, so the paused span still counts toward the clip
        /// length in isPlaying, while Unity resumes from where it paused.
        /// </summary>
        public void UnPause() { m_Playing = true; }

        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { }
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume) { }
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
        /// <summary>
        /// A zero-size box at the object's position; SphereCollider uses it too, so its radius is
        /// not counted, unlike Unity.
        /// </summary>
        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
    }

    public class BoxCollider : Collider
    {
        public Vector3 size { get; set; } = Vector3.one;
        public Vector3 center { get; set; } = Vector3.zero;
        /// <summary>
        /// The box is scaled but rotation is ignored, whereas Unity's bounds enclose the rotated
        /// box.
        /// </summary>
        public override Bounds bounds { get { return new Bounds(transform.TransformPoint(center), Vector3.Scale(size, transform.lossyScale)); } }
    }

    public class SphereCollider : Collider
    {
        public float radius { get; set; } = 0.5f;
        public Vector3 center { get; set; } = Vector3.zero;
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;
        public Vector2 offset { get; set; }
    }

    public class Rigidbody : Component
    {
        public bool isKinematic { get; set; }
        public bool useGravity { get; set; } = true;
        public Vector3 velocity { get; set; }
    }

    public class Rigidbody2D : Component
    {
        public bool isKinematic { get; set; }
        public float gravityScale { get; set; } = 1f;
        public Vector2 velocity { get; set; }
    }

    public class Renderer : Component
    {
        Material[] m_Materials = new Material[0];

        public bool enabled { get; set; } = true;
        /// <summary>
        /// True for any enabled renderer on an active object; Unity reports true only when some
        /// camera sees it.
        /// </summary>
        public bool isVisible { get { return enabled && gameObject.activeInHierarchy; } }
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        public int sortingLayerID { get; set; }
        public bool receiveShadows { get; set; }
        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }

        public Material[] sharedMaterials
        {
            get { return (Material[])m_Materials.Clone(); }
            set { m_Materials = value == null ? new Material[0] : (Material[])value.Clone(); }
        }

        public Material sharedMaterial
        {
            get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
            set { if (m_Materials.Length == 0) m_Materials = new Material[1]; m_Materials[0] = value; }
        }

        // The instance materials: shared ones are copied once, on first use, as Unity does.
        bool m_Instanced;

        public Material[] materials
        {
            get { Instance(); return (Material[])m_Materials.Clone(); }
            set { m_Materials = value == null ? new Material[0] : (Material[])value.Clone(); m_Instanced = true; }
        }

        public Material material
        {
            get { Instance(); return m_Materials.Length > 0 ? m_Materials[0] : null; }
            set { sharedMaterial = value; m_Instanced = true; }
        }

        void Instance()
        {
            if (m_Instanced) return;
            m_Instanced = true;
            for (int i = 0; i < m_Materials.Length; i++)
                if (m_Materials[i] != null) m_Materials[i] = new Material(m_Materials[i]);
        }
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer { }

    public class LineRenderer : Renderer { }

    public class TrailRenderer : Renderer
    {
        public float time { get; set; } = 5f;
        public void Clear() { }
    }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public bool flipX { get; set; }
        public bool flipY { get; set; }
    }

    public sealed class MeshFilter : Component
    {
        public Mesh mesh { get; set; }
        public Mesh sharedMesh { get; set; }
    }

    public sealed class Mesh : Object
    {
        public Mesh() { name = ""; }
        public Vector3[] vertices { get; set; } = new Vector3[0];
        public int[] triangles { get; set; } = new int[0];
        public Vector2[] uv { get; set; } = new Vector2[0];
        public Color[] colors { get; set; } = new Color[0];
        public Bounds bounds { get; set; }
        public void Clear() { vertices = new Vector3[0]; triangles = new int[0]; uv = new Vector2[0]; colors = new Color[0]; }
        /// <summary>
        /// Leaves bounds unchanged here; Unity computes them from the vertices.
        /// </summary>
        public void RecalculateBounds() { }
    }

    public enum ParticleSystemStopBehavior
    {
        StopEmittingAndClear = 0,
        StopEmitting = 1
    }

    public enum ParticleSystemSimulationSpace
    {
        Local = 0,
        World = 1,
        Custom = 2
    }

    public struct MinMaxCurve
    {
        public float constant;
        public MinMaxCurve(float constant) { this.constant = constant; }
        public static implicit operator MinMaxCurve(float constant) { return new MinMaxCurve(constant); }
    }

    public struct MinMaxGradient
    {
        public Color color;
        public MinMaxGradient(Color color) { this.color = color; }
        public static implicit operator MinMaxGradient(Color color) { return new MinMaxGradient(color); }
    }

    public sealed class ParticleSystem : Component
    {
        bool m_Playing;
        bool m_Paused;
        internal bool m_Emission = true;

        public Color startColor { get; set; } = Color.white;
        public float startSize { get; set; } = 1f;
        public float startSpeed { get; set; } = 5f;
        public float startLifetime { get; set; } = 5f;
        public float startRotation { get; set; }
        public float startDelay { get; set; }
        public float duration { get; set; } = 5f;
        public bool loop { get; set; } = true;
        public bool playOnAwake { get; set; } = true;
        public float playbackSpeed { get; set; } = 1f;
        public float emissionRate { get; set; } = 10f;
        public bool enableEmission { get { return m_Emission; } set { m_Emission = value; } }
        public float time { get; set; }
        /// <summary>
        /// Always zero here; Unity counts live particles.
        /// </summary>
        public int particleCount { get { return 0; } }
        public int maxParticles { get; set; } = 1000;
        public ParticleSystemSimulationSpace simulationSpace { get; set; }
        public bool isPlaying { get { return m_Playing && !m_Paused; } }
        public bool isPaused { get { return m_Paused; } }
        public bool isStopped { get { return !m_Playing; } }
        public bool isEmitting { get { return m_Playing && m_Emission; } }

        public EmissionModule emission { get { return new EmissionModule(this); } }
        public MainModule main { get { return new MainModule(this); } }

        public struct EmissionModule
        {
            readonly ParticleSystem m_System;
            internal EmissionModule(ParticleSystem system) { m_System = system; }
            public bool enabled { get { return m_System.m_Emission; } set { m_System.m_Emission = value; } }
            public MinMaxCurve rateOverTime { get { return m_System.emissionRate; } set { m_System.emissionRate = value.constant; } }
        }

        public struct MainModule
        {
            readonly ParticleSystem m_System;
            internal MainModule(ParticleSystem system) { m_System = system; }
            public bool loop { get { return m_System.loop; } set { m_System.loop = value; } }
            public float duration { get { return m_System.duration; } set { m_System.duration = value; } }
            public MinMaxGradient startColor { get { return m_System.startColor; } set { m_System.startColor = value.color; } }
            public MinMaxCurve startSize { get { return m_System.startSize; } set { m_System.startSize = value.constant; } }
            public MinMaxCurve startDelay { get { return m_System.startDelay; } set { m_System.startDelay = value.constant; } }
            public MinMaxCurve startLifetime { get { return m_System.startLifetime; } set { m_System.startLifetime = value.constant; } }
            public float simulationSpeed { get { return m_System.playbackSpeed; } set { m_System.playbackSpeed = value; } }
            public bool playOnAwake { get { return m_System.playOnAwake; } set { m_System.playOnAwake = value; } }
        }

        List<ParticleSystem> Family(bool withChildren)
        {
            List<ParticleSystem> r = new List<ParticleSystem>();
            if (withChildren) r.AddRange(GetComponentsInChildren<ParticleSystem>(true));
            else r.Add(this);
            return r;
        }

        public void Play() { Play(true); }
        public void Play(bool withChildren) { foreach (ParticleSystem p in Family(withChildren)) { p.m_Playing = true; p.m_Paused = false; } }
        public void Stop() { Stop(true); }
        public void Stop(bool withChildren) { foreach (ParticleSystem p in Family(withChildren)) { p.m_Playing = false; p.m_Paused = false; } }
        /// <summary>
        /// The stop behaviour is ignored, and Clear and Emit below do nothing, since no particles
        /// exist here.
        /// </summary>
        public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior) { Stop(withChildren); }
        public void Pause() { Pause(true); }
        public void Pause(bool withChildren) { foreach (ParticleSystem p in Family(withChildren)) p.m_Paused = true; }
        public void Clear() { }
        public void Clear(bool withChildren) { }
        public void Emit(int count) { }
        /// <summary>
        /// Only the playing flag counts, so a paused system is alive and withChildren is ignored;
        /// Unity also stays alive while particles remain.
        /// </summary>
        public bool IsAlive() { return m_Playing; }
        public bool IsAlive(bool withChildren) { return m_Playing; }
        public void Simulate(float t) { Simulate(t, true, true); }
        public void Simulate(float t, bool withChildren) { Simulate(t, withChildren, true); }

        /// <summary>
        /// Only time and the playing and paused flags change; Unity advances the particle
        /// simulation by t.
        /// </summary>
        public void Simulate(float t, bool withChildren, bool restart)
        {
            foreach (ParticleSystem p in Family(withChildren))
            {
                p.time = restart ? t : p.time + t;
                p.m_Paused = true;
                p.m_Playing = true;
            }
        }
    }

    public sealed class ParticleSystemRenderer : Renderer
    {
        public float sortingFudge { get; set; }
    }

    public sealed class ParticleEmitter : Component
    {
        public bool emit { get; set; } = true;
        public bool enabled { get; set; } = true;
        public float minSize { get; set; }
        public float maxSize { get; set; }
        public void ClearParticles() { }
        public void Emit() { }
    }

    public sealed class ParticleRenderer : Renderer { }

    public sealed class Animator : Behaviour
    {
        readonly Dictionary<string, float> m_Floats = new Dictionary<string, float>();
        readonly Dictionary<string, int> m_Ints = new Dictionary<string, int>();
        readonly Dictionary<string, bool> m_Bools = new Dictionary<string, bool>();
        readonly HashSet<string> m_Triggers = new HashSet<string>();

        public float speed { get; set; } = 1f;
        public bool applyRootMotion { get; set; }

        /// <summary>The state last asked for by Play (a stand-in has no state machine).</summary>
        public string currentStateName { get; private set; }
        public bool isPlaying { get; private set; }

        public void Play(string stateName) { Play(stateName, -1, float.NegativeInfinity); }
        public void Play(string stateName, int layer) { Play(stateName, layer, float.NegativeInfinity); }
        public void Play(string stateName, int layer, float normalizedTime) { currentStateName = stateName; isPlaying = true; }
        public void CrossFade(string stateName, float transitionDuration) { Play(stateName); }
        public void StopPlayback() { isPlaying = false; }
        public void StartPlayback() { isPlaying = true; }
        public void Rebind() { }
        /// <summary>
        /// Does nothing here, while Unity steps the animator by deltaTime; triggers below are only
        /// stored and never consumed.
        /// </summary>
        public void Update(float deltaTime) { }

        public void SetFloat(string name, float value) { m_Floats[name] = value; }
        public float GetFloat(string name) { float v; return m_Floats.TryGetValue(name, out v) ? v : 0f; }
        public void SetInteger(string name, int value) { m_Ints[name] = value; }
        public int GetInteger(string name) { int v; return m_Ints.TryGetValue(name, out v) ? v : 0; }
        public void SetBool(string name, bool value) { m_Bools[name] = value; }
        public bool GetBool(string name) { bool v; return m_Bools.TryGetValue(name, out v) && v; }
        public void SetTrigger(string name) { m_Triggers.Add(name); }
        public void ResetTrigger(string name) { m_Triggers.Remove(name); }
    }

    public enum WrapMode
    {
        Once = 1,
        Loop = 2,
        PingPong = 4,
        Default = 0,
        ClampForever = 8,
        Clamp = 1
    }

    public enum PlayMode
    {
        StopSameLayer = 0,
        StopAll = 4
    }

    public sealed class AnimationClip : Object
    {
        public float length { get; set; } = 1f;
        public WrapMode wrapMode { get; set; }
        public bool legacy { get; set; } = true;
    }

    public sealed class Animation : Behaviour, System.Collections.IEnumerable
    {
        string m_Playing;
        float m_Start;
        readonly Dictionary<string, AnimationClip> m_Clips = new Dictionary<string, AnimationClip>();

        public AnimationClip clip { get; set; }
        public bool playAutomatically { get; set; } = true;
        public WrapMode wrapMode { get; set; }

        public bool isPlaying { get { return m_Playing != null && IsPlayingNow(m_Playing); } }

        bool IsPlayingNow(string n)
        {
            AnimationClip c = GetClip(n);
            // A clip name that cannot be found counts as playing forever, and Play below always
            // returns true; Unity returns false and does not play when the clip is missing.
            if (c == null || c.wrapMode == WrapMode.Loop || wrapMode == WrapMode.Loop) return true;
            return Time.time - m_Start < c.length;
        }

        public bool IsPlaying(string name) { return m_Playing == name && IsPlayingNow(name); }
        public bool Play() { return Play(clip != null ? clip.name : "", PlayMode.StopSameLayer); }
        public bool Play(string animation) { return Play(animation, PlayMode.StopSameLayer); }
        public bool Play(PlayMode mode) { return Play(); }
        public bool Play(string animation, PlayMode mode) { m_Playing = animation; m_Start = Time.time; return true; }
        public void CrossFade(string animation) { Play(animation); }
        public void CrossFade(string animation, float fadeLength) { Play(animation); }
        public void Stop() { m_Playing = null; }
        public void Stop(string name) { if (m_Playing == name) m_Playing = null; }
        public void Rewind() { m_Start = Time.time; }
        public void Sample() { }
        public void AddClip(AnimationClip clip, string newName) { m_Clips[newName] = clip; }
        public AnimationClip GetClip(string name) { AnimationClip c; if (m_Clips.TryGetValue(name, out c)) return c; return clip != null && clip.name == name ? clip : null; }
        public int GetClipCount() { return m_Clips.Count; }
        public System.Collections.IEnumerator GetEnumerator() { return m_Clips.Values.GetEnumerator(); }
    }

    public sealed class Light : Behaviour
    {
        public Color color { get; set; } = Color.white;
        public float intensity { get; set; } = 1f;
    }
}
