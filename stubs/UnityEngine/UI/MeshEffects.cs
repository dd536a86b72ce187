// Stand-in for UnityEngine.UI's mesh types (VertexHelper, BaseMeshEffect): a plain vertex/index store; no mesh is ever built for drawing.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class VertexHelper
    {
        readonly List<UIVertex> vertices = new List<UIVertex>();
        readonly List<int> indices = new List<int>();

        public int currentVertCount
        {
            get { return vertices.Count; }
        }

        public int currentIndexCount
        {
            get { return indices.Count; }
        }

        public void Clear()
        {
            vertices.Clear();
            indices.Clear();
        }

        public void PopulateUIVertex(ref UIVertex vertex, int i)
        {
            vertex = vertices[i];
        }

        public void SetUIVertex(UIVertex vertex, int i)
        {
            vertices[i] = vertex;
        }

        /// <summary>One vertex per index, three per triangle.</summary>
        public void GetUIVertexStream(List<UIVertex> stream)
        {
            stream.Clear();
            foreach (int i in indices)
            {
                stream.Add(vertices[i]);
            }
        }

        public void AddUIVertexTriangleStream(List<UIVertex> verts)
        {
            foreach (UIVertex v in verts)
            {
                indices.Add(vertices.Count);
                vertices.Add(v);
            }
        }
    }

    public abstract class BaseMeshEffect : UIBehaviour
    {
        /// <summary>
        /// These stubs never call ModifyMesh, since no graphic builds a mesh; in Unity the graphic
        /// calls it on every mesh rebuild.
        /// </summary>
        public abstract void ModifyMesh(VertexHelper vh);
    }
}
