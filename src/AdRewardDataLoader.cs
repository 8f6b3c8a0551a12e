/*
 * A loader component that fills the shared AdRewardDataConst dictionary and list from its items.
 */
using UnityEngine;
using UnityEngine.UI;

public class AdRewardDataLoader : ConstDataLoader<AdRewardDataConst>
{
}
