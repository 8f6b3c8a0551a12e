// Stand-in for UnityEngine.UI's Text: keeps its text and font settings (the host prints the text for
// `screen`) and draws nothing.
namespace UnityEngine.UI
{
    public class Text : MaskableGraphic
    {
        public string text = "";
        public Font font;
        public int fontSize = 14;
        public float lineSpacing = 1f;
        public bool resizeTextForBestFit;
        public int resizeTextMaxSize = 40;
    }
}
