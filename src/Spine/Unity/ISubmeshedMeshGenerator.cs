/*
 * Two-step mesh generation contract: derive submeshed instructions from a skeleton, then build the
 * mesh from them; separator slots are exposed as a list.
 */
using System.Collections.Generic;

namespace Spine.Unity {
	public interface ISubmeshedMeshGenerator {
		SubmeshedMeshInstructions GenerateInstructions (Skeleton skeleton);
		SubmeshedMesh GenerateMesh (SubmeshedMeshInstructions wholeMeshInstruction);
		List<Slot> Separators { get; }
	}

	/// <summary>
	/// One submesh's slot range, material, triangle and vertex counts, and the offset of its first
	/// vertex.
	/// </summary>
	public struct SubmeshInstructions {
		public Skeleton skeleton;
		public int startSlot;
		public int endSlot;
		public UnityEngine.Material material;
		public int triangleCount;
		public int vertexCount;
		public int firstVertexIndex;
	}
}
