/*
 * How Spine path constraints turn bones along the path.
 */
namespace Spine 
{
	public enum RotateMode 
    {
        Tangent,
        Chain,
        ChainScale
    }
}
