/// <summary>
/// A named virtual button held in InputManager's registry: Pressed and Released come from the
/// on-screen controls, GetButton tells whether it is held down now.
/// </summary>
public class VtButton
{
    public string name { get; private set; }

    private bool m_Pressed;

    public VtButton(string name)
    {
        this.name = name;
    }

    public void Pressed()
    {
        m_Pressed = true;
    }

    public void Released()
    {
        m_Pressed = false;
    }

    /// <summary>
    /// True from Pressed until Released.
    /// </summary>
    public bool GetButton
    {
        get { return m_Pressed; }
    }
}
