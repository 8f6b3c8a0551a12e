// Stand-in for ArabicSupport's ArabicFixerTool, the shaping engine behind src/ArabicSupport/
// ArabicFixer.cs: the options are stored and FixLine returns the line as given (no glyph shaping).
namespace ArabicSupport
{
    public static class ArabicFixerTool
    {
        public static bool showTashkeel = true;
        public static bool combineTashkeel = true;
        public static bool useHinduNumbers = false;

        public static string FixLine(string str)
        {
            return str;
        }
    }
}
