/*
 * Attaches thruster prefabs to each thruster point of a sibling AttachPointContainer and switches
 * their boost visuals. There are two ways to set them up. The level-based path
 * (SettingThruster(int) and SettingUIThruster) loads one "engine-NN" boost prefab, attaches it at
 * every point, then applies a boost level. The list-based path (SettingThruster(List)) fills each
 * point on its own, with either a parts prefab or the level-0 boost prefab. Loads are
 * asynchronous, so ptcObj fills inside load callbacks after the setting call returns, and
 * SetBoostPow acts only on the thrusters collected so far.
 */
using System.Collections.Generic;
using UnityEngine;

public class EngineControl : MonoBehaviour
{
    public Light boostColor;
    private Color basicColor;

    /// <summary>
    /// Last boost level applied or stored. SetBoostPow compares against it to skip repeated
    /// requests.
    /// </summary>
    private int boostLevel;

    [HideInInspector]
    public List<ThrusterControl> ptcObj = new List<ThrusterControl>();
    private AttachPointContainer attachPoint;

    private List<Transform> roomInfo = new List<Transform>();

    /// <summary>
    /// Level-based setup for the normal layer. lev picks the prefab and boost is applied once every
    /// point has been filled.
    /// </summary>
    public void SettingThruster(int lev, int boost = 0)
    {
        if (attachPoint == null) attachPoint = GetComponent<AttachPointContainer>();
        // The key is zero-padded to two digits, so lev 3 reads "engine-03". An absent key makes
        // the dictionary indexer throw before ptcObj is cleared.
        BoostConst boostConst = ConstData<BoostConst>.dict[string.Format("engine-{0:00}", lev)];
        ptcObj.Clear();
        // An exception inside the callback is caught and discarded, so a failed attach leaves
        // ptcObj partly filled and the boost level unapplied.
        boostConst.boostPrefabRsc.LoadAsync((path, obj) =>
        {
            try
            {
                ShipMatManager matMang = this.transform.GetComponent<ShipMatManager>();
                for (int i = 0; i < attachPoint.thrusterPoint.Count; i++)
                {
                    Transform tf = attachPoint.AttachThruster(obj as GameObject, i);
                    ptcObj.Add(tf.GetComponent<ThrusterControl>());
                }
                // Stored before ThrusterSelect, so a later SetBoostPow with the same value does
                // nothing.
                boostLevel = boost;
                ThrusterSelect(boost);
            }
            catch { }
        });
    }

    /// <summary>
    /// Slot i of thrusterList goes to thruster point i. A null list, a list shorter than the point
    /// count, or a null or empty entry makes that point fall back to the level-0 boost prefab.
    /// isUILayer picks the variants that attach on the "UI" layer.
    /// </summary>
    public void SettingThruster(List<string> thrusterList, bool isUILayer = false)
    {
        if (attachPoint == null) attachPoint = GetComponent<AttachPointContainer>();
        ptcObj.Clear();
        for (int i = 0; i < attachPoint.thrusterPoint.Count; i++)
        {
            if (isUILayer)
            {
                if (thrusterList != null && i < thrusterList.Count && !string.IsNullOrEmpty(thrusterList[i]))
                    FillThrusterInRoomUI(i, thrusterList[i]);
                else
                    FillRoomUI(i);
            }
            else
            {
                if (thrusterList != null && i < thrusterList.Count && !string.IsNullOrEmpty(thrusterList[i]))
                    FillThrusterInRoom(i, thrusterList[i]);
                else
                    FillRoom(i);
            }
        }
        // Reset synchronously while the per-point loads are still pending. No SelectThruster call
        // is made, so the thrusters keep whatever state their prefab starts in.
        boostLevel = 0;
    }

    /// <summary>
    /// Looks up a PartsConst by id, which throws if the id is absent. num is captured by the
    /// callback so the part lands on the right point whenever the load completes.
    /// </summary>
    void FillThrusterInRoom(int num, string id)
    {
        if (attachPoint == null) attachPoint = GetComponent<AttachPointContainer>();
        PartsConst partsConst = ConstData<PartsConst>.dict[id];
        partsConst.partsPrefabRsc.LoadAsync((path, obj) =>
        {
            try
            {
                Transform tf = attachPoint.AttachThruster(obj as GameObject, num);
                ptcObj.Add(tf.GetComponent<ThrusterControl>());
            }
            catch { }
        });
    }

    void FillRoom(int num)
    {
        if (attachPoint == null) attachPoint = GetComponent<AttachPointContainer>();
        // Index 0 gives the key "engine-00", the default thruster for an empty slot.
        BoostConst boostConst = ConstData<BoostConst>.dict[string.Format("engine-{0:00}", 0)];
        boostConst.boostPrefabRsc.LoadAsync((path, obj) =>
        {
            try
            {
                Transform tf = attachPoint.AttachThruster(obj as GameObject, num);
                ptcObj.Add(tf.GetComponent<ThrusterControl>());
            }
            catch { }
        });
    }

    void FillThrusterInRoomUI(int num, string id)
    {
        if (attachPoint == null) attachPoint = transform.GetComponent<AttachPointContainer>();
        PartsConst partsConst = ConstData<PartsConst>.dict[id];
        partsConst.partsPrefabRsc.LoadAsync((path, obj) =>
        {
            try
            {
                // The extra "UI" argument is the only difference from FillThrusterInRoom.
                Transform tf = attachPoint.AttachThruster(obj as GameObject, num, "UI");
                ptcObj.Add(tf.GetComponent<ThrusterControl>());
            }
            catch { }
        });
    }

    void FillRoomUI(int num)
    {
        if (attachPoint == null) attachPoint = GetComponent<AttachPointContainer>();
        BoostConst boostConst = ConstData<BoostConst>.dict[string.Format("engine-{0:00}", 0)];
        boostConst.boostPrefabRsc.LoadAsync((path, obj) =>
        {
            try
            {
                Transform tf = attachPoint.AttachThruster(obj as GameObject, num, "UI");
                ptcObj.Add(tf.GetComponent<ThrusterControl>());
            }
            catch { }
        });
    }

    /// <summary>
    /// Same as the level-based SettingThruster, but every thruster attaches with the "UI" argument.
    /// </summary>
    public void SettingUIThruster(int lev, int boost = 0)
    {
        if (attachPoint == null) attachPoint = GetComponent<AttachPointContainer>();
        BoostConst boostConst = ConstData<BoostConst>.dict[string.Format("engine-{0:00}", lev)];
        ptcObj.Clear();
        boostConst.boostPrefabRsc.LoadAsync((path, obj) =>
        {
            try
            {
                for (int i = 0; i < attachPoint.thrusterPoint.Count; i++)
                {
                    Transform tf = attachPoint.AttachThruster(obj as GameObject, i, "UI");
                    ptcObj.Add(tf.GetComponent<ThrusterControl>());
                }
                boostLevel = boost;
                ThrusterSelect(boost);
            }
            catch { }
        });
    }

    /// <summary>
    /// Forwards only on a change: with boostLevel 0, SetBoostPow(2) selects level 2, and a second
    /// SetBoostPow(2) does nothing.
    /// </summary>
    public void SetBoostPow(int lev)
    {
        if (boostLevel != lev)
        {
            boostLevel = lev;
            ThrusterSelect(lev);
        }
    }

    /// <summary>
    /// Reaches only thrusters already in ptcObj. Ones whose loads finish later do not receive this
    /// level.
    /// </summary>
    void ThrusterSelect(int lev)
    {
        for (int i = 0; i < ptcObj.Count; i++)
        {
            ptcObj[i].SelectThruster(lev);
        }
    }
}
