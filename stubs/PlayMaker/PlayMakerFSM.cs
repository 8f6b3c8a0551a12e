// Stand-in for PlayMaker's PlayMakerFSM component (global namespace): it holds an Fsm (see Fsm.cs for
// building one), starts it at Start (or at its first event), runs the active state's actions each
// Update, and SendEvent(name) moves along the active state's transition of that name. Every event
// sent (SendEvent, or Fsm.Event from an action) is appended to SentEvents, so a host or a test can
// see what the game asked for, whether or not a transition took it (an engine reset clears it).
using System.Collections.Generic;
using HutongGames.PlayMaker;
using UnityEngine;

public class PlayMakerFSM : MonoBehaviour
{
    /// <summary>Every event name sent to any FSM, in order (the host or a test may clear it).</summary>
    public static readonly List<string> SentEvents = new List<string>();

    static PlayMakerFSM()
    {
        StandIn.Engine.OnReset += SentEvents.Clear;
    }

    [SerializeField]
    Fsm fsm;

    public Fsm Fsm
    {
        get
        {
            if (fsm == null) fsm = new Fsm();
            fsm.Owner = this;
            return fsm;
        }
    }

    public string ActiveStateName
    {
        get { return Fsm.ActiveStateName; }
    }

    public void SendEvent(string eventName)
    {
        SentEvents.Add(eventName);
        Fsm.ProcessEvent(eventName);
    }

    void Awake()
    {
        Fsm.Prepare();
    }

    void Start()
    {
        Fsm.Begin();
    }

    void Update()
    {
        Fsm.Update();
    }
}
