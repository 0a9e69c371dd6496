// Stand-in for Unity (not the engine): renderers, meshes, camera, audio, animation, particles,
// navigation, WWW and resources as plain state the scripts read and write.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        public Color color = Color.white;
        public Material() { }
        public Material(Material source) { color = source.color; name = source.name; }
    }

    public class Texture : Object { public int width, height; }
    public class Texture2D : Texture { }
    public class Sprite : Object { public Texture2D texture; }
    public class AudioClip : Object { public float length; }

    public class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
        public Vector3[] normals = new Vector3[0];
        public Vector2[] uv = new Vector2[0];
        List<int[]> submeshes = new List<int[]> { new int[0] };
        public int subMeshCount
        {
            get { return submeshes.Count; }
            set { while (submeshes.Count < value) submeshes.Add(new int[0]); if (submeshes.Count > value) submeshes.RemoveRange(value, submeshes.Count - value); }
        }
        public int[] triangles
        {
            get { List<int> all = new List<int>(); foreach (int[] s in submeshes) all.AddRange(s); return all.ToArray(); }
            set { submeshes = new List<int[]> { value }; }
        }
        public int[] GetTriangles(int submesh) { return submeshes[submesh]; }
        public void SetTriangles(int[] tris, int submesh) { subMeshCount = Math.Max(subMeshCount, submesh + 1); submeshes[submesh] = tris; }
        public void RecalculateBounds() { }
        public void RecalculateNormals() { }
        public void Optimize() { }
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
                    Material own = shared == null ? new Material() : new Material(shared);
                    if (sharedMaterials.Length == 0) sharedMaterials = new Material[1];
                    sharedMaterials[0] = own;
                    ownMaterial = true;
                }
                return sharedMaterials[0];
            }
            set { sharedMaterial = value; }
        }
        public Material[] materials { get { return sharedMaterials; } set { sharedMaterials = value; } }
    }
    public class MeshRenderer : Renderer { }
    public class ParticleSystemRenderer : Renderer { }

    public class LineRenderer : Renderer
    {
        public Vector3[] points = new Vector3[2];
        public void SetPosition(int index, Vector3 position) { points[index] = position; }
        public void SetVertexCount(int count) { Array.Resize(ref points, count); }
        public void SetWidth(float start, float end) { }
        public void SetColors(Color start, Color end) { }
    }

    public class ParticleSystem : Component
    {
        public Color startColor = Color.white;
        public float startSize = 1f;
        public bool enableEmission = true;
        public bool isPlaying = true;
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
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
        public float volume = 1f, pitch = 1f;
        public bool loop, playOnAwake = true, mute;
        bool playing;
        float endsAt;
        public bool isPlaying { get { return playing && (loop || clip == null || clip.length <= 0f || Time.unscaledTime < endsAt); } }
        public void Play() { playing = true; endsAt = Time.unscaledTime + (clip == null ? 0f : clip.length); }
        public void Stop() { playing = false; }
        public void Pause() { playing = false; }
        public void PlayOneShot(AudioClip c) { }
        public void PlayOneShot(AudioClip c, float volumeScale) { }
    }

    /// <summary>Legacy animation: IsPlaying tells the clip last played or crossfaded to.</summary>
    public class Animation : Behaviour
    {
        public string current;
        public bool Play(string clip) { current = clip; return true; }
        public bool Play() { return true; }
        public void CrossFade(string clip, float fadeLength = 0.3f) { current = clip; }
        public bool IsPlaying(string clip) { return current == clip; }
        public bool isPlaying { get { return current != null; } }
        public void Stop() { current = null; }
    }

    public enum NavMeshPathStatus { PathComplete, PathPartial, PathInvalid }

    /// <summary>Moves straight to its destination at its speed each frame.</summary>
    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f, stoppingDistance, angularSpeed = 120f, acceleration = 8f;
        public bool updateRotation = true, isStopped;
        Vector3 target;
        bool hasTarget;
        public Vector3 velocity;
        public NavMeshPathStatus pathStatus = NavMeshPathStatus.PathComplete;
        public Vector3 destination { get { return target; } set { target = value; hasTarget = true; } }
        public bool SetDestination(Vector3 d) { destination = d; return true; }
        public bool hasPath { get { return hasTarget; } }
        public float remainingDistance { get { return hasTarget ? (target - transform.position).magnitude : 0f; } }
        public void Stop() { isStopped = true; }
        public void Resume() { isStopped = false; }
        internal override void EngineUpdate()
        {
            if (!hasTarget || !enabled || isStopped) { velocity = Vector3.zero; return; }
            Vector3 before = transform.position;
            transform.position = Vector3.MoveTowards(before, target, speed * Time.deltaTime);
            velocity = Time.deltaTime > 0f ? (transform.position - before) / Time.deltaTime : Vector3.zero;
            if (updateRotation && velocity.sqrMagnitude > 1e-6f) transform.rotation = Quaternion.LookRotation(velocity);
        }
    }

    /// <summary>Reads file:// URLs from disk; anything else fails, as there is no network.</summary>
    public class WWW : IDisposable
    {
        public string url, error;
        public byte[] bytes;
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
        public string text { get { return bytes == null ? null : System.Text.Encoding.UTF8.GetString(bytes); } }
        public static WWW LoadFromCacheOrDownload(string url, int version) { return new WWW(url); }
        public void Dispose() { }
    }

    public static class Resources
    {
        // Missing art: every sound the scripts load by name is a blank placeholder clip.
        public static Object Load(string path) { return new AudioClip { name = path }; }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, object> values = new Dictionary<string, object>();
        public static int GetInt(string key, int fallback = 0) { object v; return values.TryGetValue(key, out v) ? (int)v : fallback; }
        public static void SetInt(string key, int value) { values[key] = value; }
        public static void Save() { }
    }
}
