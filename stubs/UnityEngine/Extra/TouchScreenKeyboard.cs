// Stand-in for UnityEngine's TouchScreenKeyboard and TouchScreenKeyboardType: Open gives a keyboard
// that stays open until the host types into it (`type TEXT` calls TouchScreenKeyboard.StandInEnter).
namespace UnityEngine
{
    public enum TouchScreenKeyboardType
    {
        Default = 0, ASCIICapable = 1, NumbersAndPunctuation = 2, URL = 3, NumberPad = 4, PhonePad = 5,
        NamePhonePad = 6, EmailAddress = 7,
    }

    public class TouchScreenKeyboard
    {
        static TouchScreenKeyboard open;

        static TouchScreenKeyboard()
        {
            StandIn.Engine.OnReset += () => open = null;
        }

        public string text { get; set; }
        public bool done { get; private set; }
        public bool active { get; set; }

        TouchScreenKeyboard(string text)
        {
            this.text = text ?? "";
            active = true;
        }

        /// <summary>Opens a keyboard holding the given text; it becomes the one the host types into.</summary>
        public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType)
        {
            if (open != null) open.active = false;
            open = new TouchScreenKeyboard(text);
            return open;
        }

        /// <summary>
        /// Stand-in hook (not Unity API) for the host's `type TEXT` line: the open keyboard takes the text
        /// and closes as done. Returns false when no keyboard is open.
        /// </summary>
        public static bool StandInEnter(string text)
        {
            TouchScreenKeyboard kb = open;
            if (kb == null || !kb.active) return false;
            kb.text = text ?? "";
            kb.done = true;
            kb.active = false;
            open = null;
            return true;
        }
    }
}
