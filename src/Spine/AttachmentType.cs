/*
 * Kinds of attachment that Spine skeleton data can define for skins.
 */
namespace Spine
{
	public enum AttachmentType {
        Region,
		Boundingbox,
		Mesh,
		Linkedmesh,
		Path
	}
}
