// Stand-in for the Unity engine (UnityEngine): TextAsset, a text or binary file asset (text is its UTF-8 reading).
namespace UnityEngine
{
    public class TextAsset : Object
    {
        readonly byte[] _bytes;
        internal TextAsset(string name, byte[] bytes) { this.name = name; _bytes = bytes; }
        public byte[] bytes { get { return _bytes; } }
        public string text { get { return Utf8(_bytes); } }
        internal static string Utf8(byte[] b)
        {
            int skip = b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF ? 3 : 0;
            return System.Text.Encoding.UTF8.GetString(b, skip, b.Length - skip);
        }
    }
}
