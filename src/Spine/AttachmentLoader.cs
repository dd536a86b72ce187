/*
 * Contract for creating region, mesh, weighted mesh and bounding box attachments for a skin; only
 * the bounding box factory takes no path.
 */
using System;

namespace Spine {
	public interface AttachmentLoader {
		RegionAttachment NewRegionAttachment (Skin skin, String name, String path);
		MeshAttachment NewMeshAttachment (Skin skin, String name, String path);
		WeightedMeshAttachment NewWeightedMeshAttachment (Skin skin, String name, String path);
		BoundingBoxAttachment NewBoundingBoxAttachment (Skin skin, String name);
	}
}
