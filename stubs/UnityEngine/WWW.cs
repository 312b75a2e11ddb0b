// Stand-in for the Unity engine (UnityEngine): WWW on local files only. A `file://` URL or a plain path (relative
// ones from <root>, see Application.cs) is read at once: bytes, text, and the plain form of a bundle (see
// AssetBundle.cs); an http(s) URL answers the error "no network".
using System;
using System.IO;
namespace UnityEngine
{
    // a YieldInstruction, so that a coroutine can yield it (it is done at once)
    public class WWW : YieldInstruction, IDisposable
    {
        readonly byte[] _bytes = new byte[0];
        AssetBundle _bundle;
        public string url { get; private set; }
        public string error { get; private set; }
        public bool isDone { get { return true; } }
        public float progress { get { return 1f; } }
        public byte[] bytes { get { return _bytes; } }
        public string text { get { return TextAsset.Utf8(_bytes); } }
        public Texture2D texture { get { return error == null ? new Texture2D { name = Path.GetFileNameWithoutExtension(url) } : null; } }
        public AudioClip audioClip { get { return error == null ? new AudioClip { name = Path.GetFileNameWithoutExtension(url) } : null; } }
        public AssetBundle assetBundle { get { return _bundle ?? (error == null ? _bundle = new AssetBundle(_bytes) : null); } }

        public WWW(string url)
        {
            this.url = url;
            if (url.StartsWith("http://") || url.StartsWith("https://")) { error = "no network"; return; }
            string path = url.StartsWith("file://") ? url.Substring(7) : url;
            path = Path.Combine(Application.root, path);   // a relative path is taken from <root>
            if (File.Exists(path)) _bytes = File.ReadAllBytes(path);
            else error = "Couldn't open file " + path;
        }

        public void Dispose() { }
    }
}
