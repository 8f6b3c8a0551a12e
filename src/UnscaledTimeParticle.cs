/*
 * Steps this object's ParticleSystem by unscaled delta time every frame, ignoring Time.timeScale.
 */
using UnityEngine;

public class UnscaledTimeParticle : MonoBehaviour
{
    private void Update()
    {
        gameObject.GetComponent<ParticleSystem>().Simulate(Time.unscaledDeltaTime, true, false);
    }
}
