using System;

/// <summary>
/// An event holder: listeners subscribe with OnAction += handler and the owner raises it with
/// doAction(). It is a struct, so a field that was never assigned is already usable, and raising
/// it while nobody has subscribed does nothing.
/// </summary>
public struct DCAction
{
    public event Action OnAction;

    public void doAction()
    {
        if (OnAction != null)
        {
            OnAction();
        }
    }
}

/// <summary>
/// DCAction with one argument passed to every listener.
/// </summary>
public struct DCAction<T>
{
    public event Action<T> OnAction;

    public void doAction(T arg)
    {
        if (OnAction != null)
        {
            OnAction(arg);
        }
    }
}

/// <summary>
/// DCAction with two arguments passed to every listener.
/// </summary>
public struct DCAction<T1, T2>
{
    public event Action<T1, T2> OnAction;

    public void doAction(T1 arg1, T2 arg2)
    {
        if (OnAction != null)
        {
            OnAction(arg1, arg2);
        }
    }
}
