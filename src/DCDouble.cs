using System;

/// <summary>
/// A saved double, used for OLE Automation dates (DateTime.ToOADate); 0 means "not started".
/// </summary>
[Serializable]
public class DCDouble
{
    [UnityEngine.SerializeField]
    private double _val;

    public DCDouble()
    {
    }

    public DCDouble(double val)
    {
        _val = val;
    }

    public double Val
    {
        get { return _val; }
        set { _val = value; }
    }
}
