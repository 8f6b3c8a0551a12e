/*
 * Spawns a prefab from a named pool when the inherited button action fires, choosing the spawn
 * position and whether the new object becomes a child of a parent transform. The parent is
 * resolved on first use and kept after that.
 */
using UnityEngine;
using PathologicalGames;

public class DCButtonToSpawn : DCButtonToAction {
	public string poolName;
	public GameObject prefabObj;
	public Transform parentTransform;
	public string parentTag = null;
	public PositionType positionType;
	public enum PositionType {
		OwnerPos, ParentPos, Ignore
	}
    public bool dontBeChild;

    public override void ButtonAct() {
		// The parent is looked up only while the field is empty: the object tagged parentTag if a
		// tag is set, otherwise this object. The result is stored, so later presses reuse it.
		if (parentTransform == null) {
			if (!string.IsNullOrEmpty(parentTag)) {
				parentTransform = GameObject.FindGameObjectWithTag(parentTag).transform;
			}
			else {
				parentTransform = transform;
			}
		}
		Transform newObj = null;
		// OwnerPos spawns at this object's position, ParentPos at the parent's, and Ignore leaves
		// placement to the pool; in every case dontBeChild drops the parent argument.
		switch (positionType) {
		case PositionType.OwnerPos:
            if (dontBeChild) {
                newObj = PoolManager.Pools[poolName].Spawn(prefabObj, transform.position, Quaternion.identity);
            }
            else {
                newObj = PoolManager.Pools[poolName].Spawn(prefabObj, transform.position, Quaternion.identity,parentTransform);
            }
			break;
		case PositionType.ParentPos:
            if (dontBeChild) {
                newObj = PoolManager.Pools[poolName].Spawn(prefabObj, parentTransform.position, Quaternion.identity);
            }
            else {
                newObj = PoolManager.Pools[poolName].Spawn(prefabObj, parentTransform.position, Quaternion.identity, parentTransform);
            }
			break;
		case PositionType.Ignore:
            if (dontBeChild) {
                newObj = PoolManager.Pools[poolName].Spawn(prefabObj);
            }
            else {
                newObj = PoolManager.Pools[poolName].Spawn(prefabObj, parentTransform);
            }
			break;
		}
		// Local scale is forced to one whatever branch or parent was used.
		newObj.localScale = Vector3.one;
	}
}
