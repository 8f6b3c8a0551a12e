/*
 * PlayMaker action that spawns prefabs by name from named pools, either when its state is entered
 * or, with actionInStateExit set, when the state is left. poolName and objs are parallel arrays,
 * as are parent and variable; an index beyond the parent array spawns unparented and stores
 * nothing.
 */
using PathologicalGames;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions {
    [ActionCategory("GameObject")]
    public class PLInstance : FsmStateAction {
        public bool actionInStateExit;

        [CompoundArray("instance", "pool", "Obj")]
        public FsmString[] poolName;

        public FsmString[] objs;

        [CompoundArray("varriable", "parent", "var")]
        public FsmString[] parent;


        public FsmGameObject[] variable;

        /// <summary>
        /// Only the pool and object arrays are reset, each to one null element; parent and variable
        /// keep their contents.
        /// </summary>
        public override void Reset() {
            poolName = new FsmString[1];
            objs = new FsmString[1];
        }

        public override void OnEnter() {
            if (!actionInStateExit) {
                for (int i = 0; i < objs.Length; i++) {

                    // variable must be at least as long as parent, since the same index reads
                    // both.
                    if (i < parent.Length) {
                        Transform newObj = null;
                        // With a parent tag, the instance is spawned under the tagged object, then
                        // its local scale, rotation and position are reset so it sits exactly at
                        // the parent.
                        if (!string.IsNullOrEmpty(parent[i].ToString())) {
                            newObj = PoolManager.Pools[poolName[i].ToString()].Spawn(objs[i].ToString(), GameObject.FindGameObjectWithTag(parent[i].ToString()).transform);
                            newObj.localScale = Vector3.one;
                            newObj.localEulerAngles = Vector3.zero;
                            newObj.localPosition = Vector3.zero;
                        }
                        else {
                            newObj = PoolManager.Pools[poolName[i].ToString()].Spawn(objs[i].ToString());
                        }

                        if (!string.IsNullOrEmpty(variable[i].ToString())) {
                            variable[i].Value = newObj.gameObject;
                        }
                    }
                    else {
                        PoolManager.Pools[poolName[i].ToString()].Spawn(objs[i].ToString());
                    }
                }
            }
            // Finish ends the action at once, so the state does not wait on it.
            Finish();
        }

        public override void OnExit() {
            if (actionInStateExit) {
                for (int i = 0; i < objs.Length; i++) {
                    if (i < parent.Length) {
                        Transform newObj = null;
                        // Unlike OnEnter, this path leaves the spawned object's local transform as
                        // the pool set it.
                        if (!string.IsNullOrEmpty(parent[i].ToString())) {
                            newObj = PoolManager.Pools[poolName[i].ToString()].Spawn(objs[i].ToString(), GameObject.FindGameObjectWithTag(parent[i].ToString()).transform);
                        }
                        else {
                            newObj = PoolManager.Pools[poolName[i].ToString()].Spawn(objs[i].ToString());
                        }
                        if (!string.IsNullOrEmpty(variable[i].ToString())) {
                            variable[i].Value = newObj.gameObject;
                        }
                    }
                    else {
                        PoolManager.Pools[poolName[i].ToString()].Spawn(objs[i].ToString());
                    }
                }
            }
        }
    }
}
