/*
 * Adds a drop shadow to a UI graphic by drawing a black, offset copy of its mesh underneath it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIShadow : BaseMeshEffect
{
    [Range(0, 1)]
    public float intensity = 0.5f;
    [Range(0, 20)]
    public float range = 6;
    [Range(0, 360)]
    public float angle = 300;

    protected UIShadow()
    {
    }

    public override void ModifyMesh(VertexHelper vh)
    {
        if (base.enabled)
        {
            List<UIVertex> vertex = new List<UIVertex>();

            vh.GetUIVertexStream(vertex);

            // Subtracting the object's z rotation keeps the shadow pointing the same way on
            // screen. Angle 300 with range 6 gives an offset of about (3, -5.2).
            Vector2 shadowDir = Quaternion.AngleAxis(angle - transform.eulerAngles.z, Vector3.forward) * Vector3.right * range;

            UIVertex[] vertexShadow = new UIVertex[vertex.Count];

            for (int i = 0; i < vertex.Count; ++i)
            {
                vertexShadow[i] = vertex[i];
                vertexShadow[i].position += (Vector3)shadowDir;
                // Shadow alpha is intensity times the vertex's own alpha, which is read as a
                // 0..255 byte.
                vertexShadow[i].color = new Color(0f, 0f, 0f, intensity * (vertex[i].color.a / 255f));
            }

            // The shadow vertices are inserted first, so their triangles are drawn before, and
            // therefore under, the originals.
            vertex.InsertRange(0, vertexShadow);

            vh.Clear();
            vh.AddUIVertexTriangleStream(vertex);
        }
    }
}
