/*
 * Forwards UI press and release events to InputManager under the button's Name.
 */
using UnityEngine;

public class ButtonHandler : MonoBehaviour {

    public string Name;

    public void SetDownState()
    {
        InputManager.SetButtonDown (this.Name);
    }

    public void SetUpState()
    {
        InputManager.SetButtonUp (this.Name);
    }
}
