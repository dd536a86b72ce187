/*
 * Tints a UI graphic's vertices from bottomColor at the lowest vertex to topColor at the highest,
 * by each vertex's height within that range.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[AddComponentMenu("UI/Effects/Gradient")]
public class Gradient : BaseMeshEffect
{
    public Color32 topColor = Color.white;
    public Color32 bottomColor = Color.black;

    public override void ModifyMesh(VertexHelper helper)
    {
        // Inactive effects and empty meshes are left untouched.
        if (!IsActive() || helper.currentVertCount == 0)
        {
            return;
        }

        List<UIVertex> vertexList = new List<UIVertex>();
        helper.GetUIVertexStream(vertexList);

        float bottomY, topY;
        float yPos;

        // The bounds come from the vertex stream, then each vertex is lerped by its relative
        // height. With bottom -20 and top 20, a vertex at 0 gets the midpoint colour.
        bottomY = vertexList[0].position.y;
        topY = vertexList[0].position.y;

        for (int i = 1; i < vertexList.Count; i++)
        {
            yPos = vertexList[i].position.y;

            if (yPos > topY)
            {
                topY = yPos;
            }
            else if (yPos < bottomY)
            {
                bottomY = yPos;
            }
        }

        float height = topY - bottomY;

        UIVertex vertex = new UIVertex();
        for (int i = 0; i < helper.currentVertCount; i++)
        {
            helper.PopulateUIVertex(ref vertex, i);

            vertex.color = Color32.Lerp(bottomColor, topColor, ((vertex.position.y - bottomY) / height));

            helper.SetUIVertex(vertex, i);
        }
    }
}
