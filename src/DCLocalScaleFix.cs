/*
 * Caches the Transform in Awake, then assigns its localScale back to itself every frame.
 */
using UnityEngine;
using DG.Tweening;

[AddComponentMenu("ValtaLix/anim/scaleFix")]
public class DCLocalScaleFix : MonoBehaviour
{
    Transform myTransform;

    void Awake()
    {
        myTransform = transform;
    }
   
    // Update is called once per frame
    void Update()
    {
        myTransform.localScale = myTransform.localScale;
    }
}
