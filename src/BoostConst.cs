using UnityEngine;

[System.Serializable]
public class BoostConst : ConstData<BoostConst>
{
    /// <summary>
    /// Prefab resource for the boost effect.
    /// </summary>
    public DCResourceObject boostPrefabRsc;
}

//로드 매니저에서로드 그 후 룸(레벨 딜레이 로더등 사용) 로드 후 사용 가능
public class BoostConstLoader : ConstDataLoader<BoostConst>
{
}
