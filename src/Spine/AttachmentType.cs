/*
 * Lowercase names for four attachment kinds, one per factory method on AttachmentLoader.
 */
namespace Spine {
	public enum AttachmentType {
		region, boundingbox, mesh, weightedmesh
	}
}
