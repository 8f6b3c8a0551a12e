/*
 * Replaces the skinned mesh with a copy whose vertex colors are all set to color, leaving the
 * original shared mesh unchanged. colorList and mesh are kept so SetColor can repaint the copy
 * later.
 */
using UnityEngine;
using System.Collections.Generic;

public class VertexColorChange : MonoBehaviour
{
    public SkinnedMeshRenderer skinMesh;
    public Color32 color;

    private List<Color32> colorList;

    private Mesh mesh;

    void Awake()
    {
        if (colorList == null)
        {
            colorList = new List<Color32>();
        }
        else
        {
            colorList.Clear();
        }
        mesh = Instantiate(skinMesh.sharedMesh);
        // The list gets one entry per existing vertex color, so a mesh without colors yields an
        // empty list and nothing is painted.
        mesh.GetColors(colorList);

        for (int i = 0; i < colorList.Count; ++i)
        {
            colorList[i] = color;
        }

        mesh.SetColors(colorList);
        skinMesh.sharedMesh = mesh;
    }

    public void SetColor(Color32 col)
    {
        // Before Awake has run, the list is null and the call is ignored.
        if (colorList == null) return;

        for (int i = 0; i < colorList.Count; ++i)
        {
            colorList[i] = col;
        }

        mesh.SetColors(colorList);
    }
}
