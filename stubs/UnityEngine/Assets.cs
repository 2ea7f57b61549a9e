// Stand-in for the Unity 4 engine: assets. Resources.Load reads the project's Resources folder
// (text files become TextAsset); WWW reads file:// URLs and does real HTTP on this machine's
// loopback; an AssetBundle gives back the prefab the host registered under the asset's name, or a
// blank placeholder of the asked kind, since the project's art is not in the repository.
using System;
using System.Collections;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        internal string m_text = string.Empty;
        internal byte[] m_bytes = new byte[0];

        public string text { get { return m_text; } }
    }

    public class Texture : Object
    {
    }

    public class Texture2D : Texture
    {
    }

    public class RenderTexture : Texture
    {
    }

    /// <summary>A placeholder clip: nothing to play, so its length is 0.</summary>
    public sealed class AudioClip : Object
    {
        public float length { get { return 0f; } }
    }

    public static class Resources
    {
        /// <summary>A prefab the host registered, else a file below the Resources folder.</summary>
        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static T Load<T>(string path) where T : Object
        {
            return Load(path, typeof(T)) as T;
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            GameObject prefab;
            if (EngineHost.s_prefabs.TryGetValue(path, out prefab) && systemTypeInstance.IsInstanceOfType(prefab))
                return prefab;
            string full = Path.Combine(EngineHost.ResourcesPath, path);
            string dir = Path.GetDirectoryName(full);
            if (!Directory.Exists(dir))
                return null;
            foreach (string file in Directory.GetFiles(dir, Path.GetFileName(full) + ".*"))
            {
                Object asset = AssetFromFile(file, systemTypeInstance);
                if (asset != null)
                    return asset;
            }
            return null;
        }

        internal static Object AssetFromFile(string file, Type wanted)
        {
            string ext = Path.GetExtension(file).ToLowerInvariant();
            Object asset;
            if (ext == ".png" || ext == ".jpg" || ext == ".tga")
                asset = new Texture2D();
            else if (ext == ".mp3" || ext == ".ogg" || ext == ".wav")
                asset = new AudioClip();
            else if (ext == ".mat")
                asset = new Material((Shader)null);
            else
            {
                TextAsset text = new TextAsset();
                text.m_bytes = File.ReadAllBytes(file);
                text.m_text = WWW.DecodeText(text.m_bytes);
                asset = text;
            }
            asset.name = Path.GetFileNameWithoutExtension(file);
            return wanted.IsInstanceOfType(asset) ? asset : null;
        }

        public static ResourceRequest LoadAsync(string path)
        {
            // Loads at once in this call, so the request is already finished when returned, where
            // Unity's LoadAsync loads over later frames.
            ResourceRequest request = new ResourceRequest();
            request.m_asset = Load(path);
            return request;
        }

        /// <summary>Editor only: a player build has no asset database and gets null.</summary>
        public static Object LoadAssetAtPath(string assetPath, Type type)
        {
            return null;
        }

        /// <summary>
        /// Does nothing here, where Unity frees the asset's memory and reloads it from disk when it
        /// is next used.
        /// </summary>
        public static void UnloadAsset(Object assetToUnload)
        {
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            // Unloads nothing and gives back a bare operation, where Unity frees the assets that
            // nothing references any more.
            return new AsyncOperation();
        }
    }

    public sealed class AssetBundle : Object
    {
        Object m_mainAsset;

        internal AssetBundle(string assetName, string bundlePath)
        {
            name = assetName;
            GameObject prefab;
            if (EngineHost.s_prefabs.TryGetValue(assetName, out prefab))
                m_mainAsset = prefab;
            else if (bundlePath.Contains("/tex/") || bundlePath.Contains("/uitexture/"))
                m_mainAsset = new Texture2D();
            else if (bundlePath.Contains("/audio/"))
                m_mainAsset = new AudioClip();
            else
            {
                Loop.s_assetBuild++;
                m_mainAsset = new GameObject();
                Loop.s_assetBuild--;
            }
            m_mainAsset.name = assetName;
        }

        public Object mainAsset { get { return m_mainAsset; } }

        public Object[] LoadAll()
        {
            // Gives only the main asset, where Unity returns every asset the bundle holds.
            return new Object[] { m_mainAsset };
        }

        /// <summary>
        /// Empty in this stub, where Unity frees the bundle's data and, when the argument is true,
        /// also destroys the objects loaded from it.
        /// </summary>
        public void Unload(bool unloadAllLoadedObjects)
        {
        }
    }

    /// <summary>
    /// A file:// URL is read at once; http goes to this machine only (127.0.0.1 or localhost) and
    /// finishes on a later frame. Any other host fails, so no run reaches outside.
    /// </summary>
    public class WWW : IDisposable
    {
        static readonly HttpClient s_client = new HttpClient();
        readonly string m_url;
        Task<HttpResponseMessage> m_request;
        byte[] m_bytes;
        string m_error;
        bool m_done;

        public WWW(string url)
            : this(url, null, null)
        {
        }

        public WWW(string url, byte[] postData, Hashtable headers)
        {
            m_url = url;
            try
            {
                Uri uri = new Uri(url);
                if (uri.IsFile)
                {
                    m_bytes = File.ReadAllBytes(uri.LocalPath);
                    m_done = true;
                }
                else if (uri.Host != "127.0.0.1" && uri.Host != "localhost")
                {
                    Fail("Couldn't resolve host '" + uri.Host + "'");
                }
                else
                {
                    HttpRequestMessage message = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, uri);
                    if (postData != null)
                    {
                        message.Content = new ByteArrayContent(postData);
                        if (headers != null)
                        {
                            foreach (DictionaryEntry h in headers)
                                message.Content.Headers.TryAddWithoutValidation(h.Key.ToString(), h.Value.ToString());
                        }
                    }
                    m_request = s_client.SendAsync(message);
                }
            }
            catch (Exception e)
            {
                Fail(e is FileNotFoundException || e is DirectoryNotFoundException ? "Couldn't open file " + url : e.Message);
            }
        }

        void Fail(string error)
        {
            m_error = error;
            m_bytes = new byte[0];
            m_done = true;
        }

        public string url { get { return m_url; } }

        public bool isDone
        {
            get
            {
                if (!m_done && m_request != null && m_request.IsCompleted)
                {
                    m_done = true;
                    if (m_request.IsFaulted)
                        Fail(m_request.Exception.GetBaseException().Message);
                    else
                    {
                        HttpResponseMessage response = m_request.Result;
                        m_bytes = response.Content.ReadAsByteArrayAsync().Result;
                        if (!response.IsSuccessStatusCode)
                            m_error = (int)response.StatusCode + " " + response.ReasonPhrase;
                    }
                }
                return m_done;
            }
        }

        /// <summary>
        /// Only ever 0 or 1, where Unity's progress rises through fractions as the download goes
        /// on.
        /// </summary>
        public float progress { get { return isDone ? 1f : 0f; } }
        public string error { get { return isDone ? m_error : null; } }
        public byte[] bytes { get { return isDone ? m_bytes : new byte[0]; } }
        public string text { get { return DecodeText(bytes); } }

        internal static string DecodeText(byte[] data)
        {
            string s = Encoding.UTF8.GetString(data);
            return s.Length > 0 && s[0] == '\uFEFF' ? s.Substring(1) : s;
        }

        string AssetName
        {
            get { return Path.GetFileNameWithoutExtension(new Uri(m_url).AbsolutePath); }
        }

        public AssetBundle assetBundle
        {
            get { return isDone && m_error == null ? new AssetBundle(Uri.UnescapeDataString(AssetName), new Uri(m_url).AbsolutePath.ToLowerInvariant()) : null; }
        }

        public AudioClip audioClip
        {
            get
            {
                AudioClip clip = new AudioClip();
                clip.name = AssetName;
                return clip;
            }
        }

        /// <summary>
        /// Does nothing, where Unity's Dispose aborts a download still under way and frees its
        /// data.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
