// Stand-ins for the outside code the scripts call: Unity's analytics and ads services, the
// billing plug-in, the expansion-file downloader, the video player plug-in, two camera image
// effects and the standard assets' mesh combiner. None of these services is rebuilt.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult { Ok }

    /// <summary>Stand-in for the analytics service: records each event and writes it to the log.</summary>
    public static class Analytics
    {
        public static List<KeyValuePair<string, IDictionary<string, object>>> events = new List<KeyValuePair<string, IDictionary<string, object>>>();
        public static AnalyticsResult CustomEvent(string name, IDictionary<string, object> data)
        {
            events.Add(new KeyValuePair<string, IDictionary<string, object>>(name, data));
            List<string> parts = new List<string>();
            if (data != null) foreach (KeyValuePair<string, object> kv in data) parts.Add(kv.Key + "=" + kv.Value);
            Debug.Log("Analytics event " + name + " {" + string.Join(", ", parts) + "}");
            return AnalyticsResult.Ok;
        }
    }
}

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions { public Action<ShowResult> resultCallback; }

    /// <summary>
    /// Stand-in for the ad service: no video is ready unless a test's own call makes one ready,
    /// with the result Show hands back.
    /// </summary>
    public static class Advertisement
    {
        static bool ready;
        static ShowResult result;
        public static void SetVideoReadyForTest(ShowResult resultToHandBack) { ready = true; result = resultToHandBack; }
        public static void Reset() { ready = false; }
        public static bool IsReady(string placementId) { return ready; }
        public static void Show(string placementId, ShowOptions options)
        {
            if (!ready) return;
            ready = false;
            if (options != null && options.resultCallback != null) options.resultCallback(result);
        }
    }
}

/// <summary>Stand-in for the billing plug-in: it records each request and answers unpaid.</summary>
public static class Unibiller
{
    public static List<string> requests = new List<string>();
    public static void initiatePurchase(string productId, string developerPayload)
    {
        requests.Add(productId);
        Debug.Log("Billing stand-in: purchase of " + productId + " requested; unpaid, nothing credited");
    }
}

/// <summary>
/// Stand-in for the expansion-file downloader of the device store. The expansion folder is a
/// setting; there is no store, so FetchOBB starts no download.
/// </summary>
public static class GooglePlayDownloader
{
    public static string expansionFolder;
    public static string mainFileName = "main.obb";

    public static string GetExpansionFilePath()
    {
        return expansionFolder ?? Path.Combine(Application.persistentDataPath, "obb");
    }

    public static string GetMainOBBPath(string expansionFilePath)
    {
        if (expansionFilePath == null) return null;
        string path = Path.Combine(expansionFilePath, mainFileName);
        return File.Exists(path) ? path : null;
    }

    public static void FetchOBB() { Debug.Log("Downloader stand-in: no store, no download started"); }
}

/// <summary>Stand-in for the video player plug-in (a renderer): it only raises OnEnd when told the video ended.</summary>
public class MediaPlayerCtrl : MonoBehaviour
{
    public delegate void VideoEnd();
    public event VideoEnd OnEnd;
    public void EndVideo() { if (OnEnd != null) OnEnd(); }
}

/// <summary>Stand-in for a camera image effect (a renderer): plain state.</summary>
public class Vignetting : MonoBehaviour
{
    public float chromaticAberration;
}

/// <summary>Stand-in for a camera image effect (a renderer): plain state.</summary>
public class CameraFilterPack_Vision_Plasma : MonoBehaviour { }

/// <summary>Stand-in for the standard assets' mesh combiner: one mesh of all instances, vertices moved by their matrices.</summary>
public class MeshCombineUtility
{
    public struct MeshInstance
    {
        public Mesh mesh;
        public int subMeshIndex;
        public Matrix4x4 transform;
    }

    public static Mesh Combine(MeshInstance[] combines)
    {
        List<Vector3> vertices = new List<Vector3>();
        List<int> triangles = new List<int>();
        foreach (MeshInstance instance in combines)
        {
            if (instance.mesh == null) continue;
            int offset = vertices.Count;
            foreach (Vector3 v in instance.mesh.vertices) vertices.Add(instance.transform.MultiplyPoint3x4(v));
            foreach (int index in instance.mesh.GetTriangles(instance.subMeshIndex)) triangles.Add(index + offset);
        }
        Mesh mesh = new Mesh { name = "Combined Mesh" };
        mesh.vertices = vertices.ToArray();
        mesh.triangles = triangles.ToArray();
        return mesh;
    }
}
