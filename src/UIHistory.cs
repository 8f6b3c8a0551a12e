using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// The record of events the player can read back (builds, upgrades, repairs, training, mining
/// reports). AddEvent keeps the newest maxCount events; a UIHistory on screen lists them, newest
/// first, each line the translation of "history-" + type with the event's arguments (themselves
/// translated where they are keys) put in as {0}, {1}.
/// </summary>
public class UIHistory : MonoBehaviour
{
    struct HistoryEvent
    {
        public EventHistoryType type;
        public string[] args;
        public DateTime time;
    }

    const int maxCount = 50;
    static List<HistoryEvent> eventList = new List<HistoryEvent>();
    static UIHistory current;

    public TextMesh historyText;

    public static void AddEvent(EventHistoryType type, string[] args)
    {
        HistoryEvent e = new HistoryEvent();
        e.type = type;
        e.args = args ?? new string[0];
        e.time = DateTime.Now;
        eventList.Add(e);
        if (eventList.Count > maxCount)
        {
            eventList.RemoveAt(0);
        }

        if (current != null)
        {
            current.UpdateUI();
        }
    }

    void OnEnable()
    {
        current = this;
        UpdateUI();
    }

    void OnDisable()
    {
        if (current == this)
        {
            current = null;
        }
    }

    void UpdateUI()
    {
        if (historyText == null)
        {
            return;
        }
        StringBuilder sb = new StringBuilder();
        for (int i = eventList.Count - 1; i >= 0; i--)
        {
            HistoryEvent e = eventList[i];
            object[] args = new object[e.args.Length];
            for (int j = 0; j < args.Length; j++)
            {
                args[j] = Localization.Get(e.args[j]);
            }
            sb.Append(e.time.ToString("HH:mm")).Append(' ');
            try
            {
                sb.Append(string.Format(Localization.Get("history-" + e.type), args));
            }
            catch (FormatException)
            {
                sb.Append(Localization.Get("history-" + e.type));
            }
            sb.Append('\n');
        }
        historyText.text = sb.ToString();
    }
}
