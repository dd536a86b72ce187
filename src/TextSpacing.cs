/*
 * Spreads out the characters of a UI Graphic's mesh by shifting each character quad sideways by
 * _textSpacing times its place in the run. ModifyMesh reads the mesh as a triangle stream of six
 * entries per quad, moves the entries and writes them back to the four vertices of each quad.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


[AddComponentMenu("UI/Effects/TextSpacing")]
public class TextSpacing : BaseMeshEffect
{
    /// <summary>
    /// Extra distance, in mesh units, added per character step; a negative value pulls characters
    /// together.
    /// </summary>
    public float _textSpacing = 1;
    [Header("true向右移 false向左移")] public bool _leftJustifying = true; //文字方向 true 向右移 false向左移

    /// <summary>
    /// 只有Text发生改变后调用修改
    /// </summary>
    /// <param name="vh"></param>
    public override void ModifyMesh(VertexHelper vh)
    {
        if (!IsActive() || vh.currentVertCount == 0)
        {
            return;
        }

        // UI改变的新顶点
        var netVerts = new List<UIVertex>();
        vh.GetUIVertexStream(netVerts);

        //顶点数量
        var vertCount = vh.currentIndexCount;
        UIVertex vert;
        if (_leftJustifying)
        {
            //从第一个英文字母开始后的不同英文间距
            var cacheIndex = 6;
            // Starting at 6 leaves the first quad in place; cacheIndex/6 is 1 for all six entries
            // of the second quad, 2 for the third, and so on.
            for (var i = cacheIndex; i < vertCount; i++)
            {
                if (i % 6 == 0)
                {
                    //分割字符显示的信息（x y x y），判定两个顶点位置相同就跳过
                    if (netVerts[i].position.x == netVerts[i + 1].position.x)
                    {
                        // A zero-width quad is skipped whole and cacheIndex is not advanced, so it
                        // adds no spacing.
                        i = i + 5;
                        continue;
                    }
                }


                vert = netVerts[i];
                vert.position += new Vector3(_textSpacing * (cacheIndex / 6), 0); //坐标改变
                netVerts[i] = vert;

                // The stream lists each quad as triangles 0,1,2 and 2,3,0, so entries 3 and 5
                // repeat vertices and only entries 0, 1, 2 and 4 are written; e.g. i=10 goes to
                // vertex 1*4+4-1=7.
                if (i % 6 <= 2)
                {
                    vh.SetUIVertex(vert, (i / 6 * 4) + (i % 6));
                }

                else if (i % 6 == 4)
                {
                    vh.SetUIVertex(vert, (i / 6 * 4) + (i % 6) - 1);
                }

                cacheIndex++;
            }
        }
        else
        {
            //从第一个英文字母开始后的不同英文间距
            var cacheIndex = 0;

            // Walks backwards, so the last quad gets offset 0 and earlier quads move further left.
            for (var i = vertCount - 1; i >= 0; i--)
            {
                if (i % 6 == 4 && i > 0)
                {
                    //分割字符显示的信息（x y x y），判定两个顶点位置相同就跳过
                    if (netVerts[i].position.x == netVerts[i - 1].position.x)
                    {
                        i = i - 5;
                        continue;
                    }
                }


                vert = netVerts[i];
                vert.position -= new Vector3(_textSpacing * (cacheIndex / 6), 0); //坐标改变
                netVerts[i] = vert;

                if (i % 6 <= 2)
                {
                    vh.SetUIVertex(vert, (i / 6 * 4) + (i % 6));
                }

                else if (i % 6 == 4)
                {
                    vh.SetUIVertex(vert, (i / 6 * 4) + (i % 6) - 1);
                }

                cacheIndex++;
            }
        }
    }
}
