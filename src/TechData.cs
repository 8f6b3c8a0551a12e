/*
 * Serializable state of one tech: its level and upgrade start time.
 */
using System;

[Serializable]
public class TechData
{
    public DCDouble upgradeStartTime;
    public DCInt currentLevel;
}
