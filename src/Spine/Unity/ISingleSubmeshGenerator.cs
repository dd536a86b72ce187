/*
 * Contract for writing one submesh, described by its instructions, into a Unity mesh the caller
 * supplies.
 */
using UnityEngine;
namespace Spine.Unity {
	public interface ISingleSubmeshGenerator {
		void FillMesh (SubmeshInstructions instructions, Mesh meshToFill);
	}
}
