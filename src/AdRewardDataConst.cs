/*
 * A serializable data row that adds a boost name, duration and bonus to the inherited id.
 */
using System;

using UnityEngine;
using UnityEngine.UI;
[Serializable]
public class AdRewardDataConst : ConstData<AdRewardDataConst>
{

    public string               boostName;
    public float                boostDuration;
    public float                boostBonus;
   }
