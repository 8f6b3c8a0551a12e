/*
 * Plays the warning sound when its menu animation reports opening. Close and state changes do
 * nothing.
 */
using UnityEngine;

public class UIWarnOutOfSafe : MonoBehaviour, IMenuAnimEventReceiver
{
    public void DoOnOpen()
    {
        DCUtility.SoundPopAtOrigin("warning", false);
    }
    
    public void DoOnClose()
    {

    }
    
    public void DoOnStateChange(string str)
    {

    }
}
