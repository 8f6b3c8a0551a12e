using UnityEngine;

[System.Serializable]
public class CannonConst : ConstData<CannonConst>
{
    /// <summary>
    /// Prefab resource for the cannon.
    /// </summary>
    public DCResourceObject cannonPrefabRsc;
}

//로드 매니저에서로드 그 후 룸(레벨 딜레이 로더등 사용) 로드 후 사용 가능
public class CannonConstLoader : ConstDataLoader<CannonConst>
{
}
