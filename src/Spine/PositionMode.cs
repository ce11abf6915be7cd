/*
 * Spine path positions: a fixed distance or a percent of path length.
 */
namespace Spine 
{
    public enum PositionMode 
    {
        Fixed,
        Percent
    }
}
