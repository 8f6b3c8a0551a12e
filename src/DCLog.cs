using UnityEngine;

/// <summary>
/// The game's log call; it goes to Debug.Log.
/// </summary>
public static class DCLog
{
    public static void Log(object message)
    {
        Debug.Log(message);
    }
}
