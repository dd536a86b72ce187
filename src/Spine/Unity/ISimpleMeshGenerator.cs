/*
 * Contract for turning a skeleton into one Unity mesh, with a write-only scale and the last mesh
 * produced.
 */
using UnityEngine;
namespace Spine.Unity {
	public interface ISimpleMeshGenerator {
		float Scale { set; }
		Mesh GenerateMesh (Skeleton skeleton);
		Mesh LastGeneratedMesh { get; }
	}
}
