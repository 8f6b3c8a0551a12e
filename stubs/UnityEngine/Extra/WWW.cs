// Stand-in for UnityEngine's WWW: there is no network, so a request is done at once with an error and
// an empty 8x8 texture (what Unity hands back for a failed download).
namespace UnityEngine
{
    public class WWW : System.IDisposable
    {
        Texture2D _texture;

        public WWW(string url)
        {
            this.url = url;
        }

        public string url { get; private set; }
        public bool isDone { get { return true; } }
        public string error { get { return "Cannot resolve destination host (no network in the stand-in)"; } }

        public Texture2D texture
        {
            get { return _texture ?? (_texture = new Texture2D(8, 8)); }
        }

        public void Dispose() { }
    }
}
