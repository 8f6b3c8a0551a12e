using UnityEngine;

/// <summary>
/// A background planet that is shaded by the other planets of the map (set up by ShadowManager):
/// setShadowNumber makes room for the casters, setShadow puts one in a slot.
/// </summary>
public class Planet : MonoBehaviour
{
    public Transform[] shadowCasters = new Transform[0];

    public void setShadowNumber(int num)
    {
        shadowCasters = new Transform[Mathf.Max(num, 0)];
    }

    /// <summary>
    /// A slot outside the room made by setShadowNumber is ignored.
    /// </summary>
    public void setShadow(Transform caster, int num)
    {
        if (num < 0 || num >= shadowCasters.Length)
            return;
        shadowCasters[num] = caster;
    }
}
