using UnityEngine;
using DG.Tweening;

public class Basics : MonoBehaviour {
    public Transform cubeA, cubeB;

    void Start() {
        // Recycling is enabled and only errors are logged. Init must run before the first tween.
        DOTween.Init(false, true, LogBehaviour.ErrorsOnly);

        // SetRelative makes the offset relative to the start position, and Yoyo with -1 loops back
        // and forth forever.
        cubeA.DOMove(new Vector3(-2, 2, 0), 1).SetRelative().SetLoops(-1, LoopType.Yoyo);

        // Create a tween with a setter, set relative and with LoopType.Yoyo
        DOTween.To(()=> cubeB.position, x=> cubeB.position = x, new Vector3(-2, 2, 0), 1).SetRelative().SetLoops(-1, LoopType.Yoyo);
    }
}
