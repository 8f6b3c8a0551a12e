// Stand-in for UnityEngine.TextAsset: a Resources file's bytes and text.
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        internal byte[] m_Bytes;

        public TextAsset() : this("") { }
        public TextAsset(string text) { m_Bytes = Encoding.UTF8.GetBytes(text ?? ""); }
        internal TextAsset(byte[] bytes, string name) { m_Bytes = bytes ?? new byte[0]; this.name = name; }

        public byte[] bytes => (byte[])m_Bytes.Clone();
        public string text
        {
            get
            {
                var b = m_Bytes;
                // strip a UTF-8 byte order mark, as Unity does
                if (b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF) return Encoding.UTF8.GetString(b, 3, b.Length - 3);
                return Encoding.UTF8.GetString(b);
            }
        }
        public override string ToString() => text;
    }
}
