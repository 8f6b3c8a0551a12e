/*
 * Each time it is enabled, gives the sprite a new material using the named crop shader, then sets
 * the shader's _Fill value every frame from the curve sampled at game time.
 */
using UnityEngine;

public class ShaderTest : MonoBehaviour
{
    public SpriteRenderer render;
    Material mat;
    public AnimationCurve crv;

    void OnEnable()
    {
        Shader shader = Shader.Find("UI Extensions/UI Image Crop Linear");
        mat = new Material(shader);
        render.sharedMaterial = mat;
    }

    void Update()
    {
        mat.SetFloat("_Fill", crv.Evaluate(Time.time));
    }
}
