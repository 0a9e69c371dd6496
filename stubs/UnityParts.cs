// Stand-in for Unity (not the engine): renderers, meshes, camera, audio, animation, particles,
// navigation, WWW and resources as plain state the scripts read and write.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Holds renderer, mesh, camera, audio, animation, navigation and loading state in plain
    /// fields. Scripts set and read these fields, and a few values are derived from them, such as
    /// mesh bounds, pinhole camera projections and whether a clip is still playing.
    /// </summary>
    public class Material : Object
    {
        public Color color = Color.white;
    }

    public class Sprite : Object { }
    public class AudioClip : Object { public float length; }

    public class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
        List<int[]> submeshes = new List<int[]> { new int[0] };
        public int subMeshCount { get { return submeshes.Count; } }
        public int[] triangles
        {
            get { List<int> all = new List<int>(); foreach (int[] s in submeshes) all.AddRange(s); return all.ToArray(); }
            set { submeshes = new List<int[]> { value }; }
        }
        public int[] GetTriangles(int submesh) { return submeshes[submesh]; }
        public Bounds bounds
        {
            get
            {
                if (vertices.Length == 0) return new Bounds();
                Vector3 min = vertices[0], max = vertices[0];
                foreach (Vector3 v in vertices)
                {
                    min = new Vector3(Math.Min(min.x, v.x), Math.Min(min.y, v.y), Math.Min(min.z, v.z));
                    max = new Vector3(Math.Max(max.x, v.x), Math.Max(max.y, v.y), Math.Max(max.z, v.z));
                }
                return new Bounds((min + max) * 0.5f, max - min);
            }
        }
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh;
        /// <summary>
        /// Returns the shared mesh itself, where Unity's MeshFilter.mesh gives the filter its own
        /// copy on first access.
        /// </summary>
        public Mesh mesh { get { return sharedMesh; } set { sharedMesh = value; } }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material[] sharedMaterials = new Material[0];
        bool ownMaterial;
        public Material sharedMaterial
        {
            get { return sharedMaterials.Length > 0 ? sharedMaterials[0] : null; }
            set { sharedMaterials = new[] { value }; ownMaterial = false; }
        }
        // Its own copy, made on first use, so recolouring one object leaves the others.
        public Material material
        {
            get
            {
                if (!ownMaterial)
                {
                    Material shared = sharedMaterial;
                    Material own = new Material { color = shared == null ? Color.white : shared.color, name = shared == null ? null : shared.name };
                    if (sharedMaterials.Length == 0) sharedMaterials = new Material[1];
                    sharedMaterials[0] = own;
                    ownMaterial = true;
                }
                return sharedMaterials[0];
            }
            set { sharedMaterial = value; }
        }
    }
    public class MeshRenderer : Renderer { }
    public class ParticleSystemRenderer : Renderer { }

    public class LineRenderer : Renderer
    {
        public Vector3[] points = new Vector3[2];
        public void SetPosition(int index, Vector3 position) { points[index] = position; }
    }

    public class ParticleSystem : Component
    {
        public Color startColor = Color.white;
        public float startSize = 1f;
        public bool enableEmission = true;
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public static Camera main
        {
            get
            {
                foreach (GameObject go in Engine.SceneObjects())
                    if (go.tag == "MainCamera" && go.activeInHierarchy) { Camera c = go.GetComponent<Camera>(); if (c != null && c.enabled) return c; }
                return null;
            }
        }
        float Focal { get { return 1f / Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); } }
        // A pinhole camera at the camera's transform over the whole screen.
        public Ray ScreenPointToRay(Vector3 p)
        {
            float aspect = (float)Screen.width / Screen.height;
            Vector3 local = new Vector3((2f * p.x / Screen.width - 1f) * aspect / Focal, (2f * p.y / Screen.height - 1f) / Focal, 1f);
            return new Ray(transform.position, transform.rotation * local);
        }
        public Vector3 WorldToScreenPoint(Vector3 world)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (world - transform.position);
            float aspect = (float)Screen.width / Screen.height;
            float x = local.x / local.z * Focal / aspect, y = local.y / local.z * Focal;
            return new Vector3((x + 1f) * 0.5f * Screen.width, (y + 1f) * 0.5f * Screen.height, local.z);
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop, playOnAwake = true;
        bool playing;
        float endsAt;
        public bool isPlaying { get { return playing && (loop || clip == null || clip.length <= 0f || Time.unscaledTime < endsAt); } }
        public void Play() { playing = true; endsAt = Time.unscaledTime + (clip == null ? 0f : clip.length); }
        public void Stop() { playing = false; }
    }

    /// <summary>Legacy animation: IsPlaying tells the clip last played or crossfaded to.</summary>
    public class Animation : Behaviour
    {
        public string current;
        /// <summary>
        /// Returns true even for a clip name that was never added, where Unity returns false.
        /// </summary>
        public bool Play(string clip) { current = clip; return true; }
        /// <summary>
        /// fadeLength is ignored and the switch is instant, where Unity blends the clips over it.
        /// </summary>
        public void CrossFade(string clip, float fadeLength = 0.3f) { current = clip; }
        public bool IsPlaying(string clip) { return current == clip; }
    }

    public enum NavMeshPathStatus { PathComplete, PathPartial, PathInvalid }

    /// <summary>Moves straight to its destination at its speed each frame.</summary>
    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;
        Vector3 target;
        bool hasTarget;
        public NavMeshPathStatus pathStatus = NavMeshPathStatus.PathComplete;
        public Vector3 destination { get { return target; } set { target = value; hasTarget = true; } }
        public float remainingDistance { get { return hasTarget ? (target - transform.position).magnitude : 0f; } }
        // Paths are found at once here, so none is ever pending.
        public bool pathPending { get { return false; } }
        internal override void EngineUpdate()
        {
            if (!hasTarget || !enabled) return;
            Vector3 step = Vector3.MoveTowards(transform.position, target, speed * Time.deltaTime) - transform.position;
            transform.position += step;
            if (step.sqrMagnitude > 1e-12f) transform.rotation = Quaternion.LookRotation(step);
        }
    }

    /// <summary>Reads file:// URLs from disk; anything else fails, as there is no network.</summary>
    public class WWW
    {
        public string url, error;
        public byte[] bytes;
        /// <summary>
        /// Loading happens inside the constructor, so isDone is true at once, where Unity's WWW
        /// finishes asynchronously.
        /// </summary>
        public bool isDone = true;
        public WWW(string url)
        {
            this.url = url;
            try
            {
                if (!url.StartsWith("file://")) throw new System.IO.IOException("no network");
                bytes = System.IO.File.ReadAllBytes(url.Substring("file://".Length));
            }
            catch (Exception e) { error = e.Message; }
        }
        /// <summary>
        /// The version number is ignored and nothing is cached, where Unity uses it to pick a
        /// cached bundle.
        /// </summary>
        public static WWW LoadFromCacheOrDownload(string url, int version) { return new WWW(url); }
    }

    public static class Resources
    {
        // Missing art: every sound the scripts load by name is a blank placeholder clip.
        public static Object Load(string path) { return new AudioClip { name = path }; }
    }
}
