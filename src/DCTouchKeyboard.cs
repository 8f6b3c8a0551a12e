/*
 * Shows the on-screen keyboard from a throwaway GameObject and reports its text to a callback.
 * Open creates the object and calls Init, which stores the callback and opens the keyboard. Update
 * then polls every frame: it sends the partial text with false until the keyboard is done, then
 * sends the final text with true and destroys the object.
 */
using UnityEngine;

public class DCTouchKeyboard : MonoBehaviour
{
    private TouchScreenKeyboard keyboard;
    private string keyString = string.Empty;

    public System.Action<bool, string> _callback;

    public static void Open(System.Action<bool, string> callback, string defaultText)
    {
        
        GameObject obj = new GameObject("keyboard");
        DCTouchKeyboard comp = obj.AddComponent<DCTouchKeyboard>();

        comp.Init(callback, defaultText);
    }


    public void Init(System.Action<bool, string> callback, string defaultText)
    {
        _callback = callback;
        keyboard = TouchScreenKeyboard.Open(defaultText, TouchScreenKeyboardType.ASCIICapable);
    }

    /// <summary>
    /// Cuts the text to its first 20 characters; null or empty input is returned unchanged.
    /// </summary>
    private string GetSizedLength(string str)
    {
        if (!string.IsNullOrEmpty(str) && str.Length > 20)
        {
            str = str.Substring(0, 20);
        }

        return str;
    }


    // Update is called once per frame
    void Update () 
    {
        if (keyboard != null)
        {
            if (keyboard.done == true)
            {
                if (_callback != null)
                {
                    _callback(true, GetSizedLength(keyboard.text));
                }

                Destroy(this.gameObject);
            }
            else
            {
                if (_callback != null)
                {
                    _callback(false, GetSizedLength(keyboard.text));
                }
            }
        }
	}
}
