/*
 * Recolours a UI graphic's mesh with a vertical gradient, from bottomColor at its lowest vertex to
 * topColor at its highest.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[AddComponentMenu("UI/Effects/Gradient")]
public class Gradients : BaseMeshEffect
{
    [SerializeField] private Color32 topColor = Color.white;
    [SerializeField] private Color32 bottomColor = Color.black;

    public override void ModifyMesh(VertexHelper vh)
    {
        if (!IsActive())
        {
            return;
        }

        var vertexList = new List<UIVertex>();
        // The mesh is read as a flat triangle list and rebuilt the same way, so every vertex of
        // every triangle is recoloured.
        vh.GetUIVertexStream(vertexList);

        ApplyGradient(vertexList, 0, vertexList.Count);

        vh.Clear();
        vh.AddUIVertexTriangleStream(vertexList);
    }

    private void ApplyGradient(List<UIVertex> vertexList, int start, int end)
    {
        if (vertexList.Count <= 0)
        {
            return;
        }

        var bottomY = vertexList[0].position.y;
        var topY = vertexList[0].position.y;

        for (int i = start; i < end; ++i)
        {
            var y = vertexList[i].position.y;
            if (y > topY)
            {
                topY = y;
            }
            else if (y < bottomY)
            {
                bottomY = y;
            }
        }

        var height = topY - bottomY;

        for (int i = start; i < end; ++i)
        {
            UIVertex uiVertex = vertexList[i];
            // Each vertex is blended by its share of the height: with bottom -10 and top 30, a
            // vertex at y 10 gets t = 0.5, halfway between the two colours.
            uiVertex.color = Color32.Lerp(bottomColor, topColor, (uiVertex.position.y - bottomY)/height);
            vertexList[i] = uiVertex;
        }
    }
}
