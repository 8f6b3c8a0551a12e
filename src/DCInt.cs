using System;

/// <summary>
/// A saved int that tells its listeners when it changes. Setting Val to a different value raises
/// OnValChange and then OnValChangeNoAction with the new value; setting the same value raises
/// nothing. Listeners are not saved.
/// </summary>
[Serializable]
public class DCInt
{
    [UnityEngine.SerializeField]
    private int _val;

    [field: NonSerialized]
    public event Action<int> OnValChange;
    [field: NonSerialized]
    public event Action<int> OnValChangeNoAction;

    public DCInt()
    {
    }

    public DCInt(int val)
    {
        _val = val;
    }

    public int Val
    {
        get { return _val; }
        set
        {
            if (_val == value)
            {
                return;
            }
            _val = value;
            if (OnValChange != null)
            {
                OnValChange(_val);
            }
            if (OnValChangeNoAction != null)
            {
                OnValChangeNoAction(_val);
            }
        }
    }
}
