/*
 * Spine atlas texture pixel formats, as named in atlas files.
 */
namespace Spine 
{
    public enum Format 
    {
        Alpha,
        Intensity,
        LuminanceAlpha,
        RGB565,
        RGBA4444,
        RGB888,
        RGBA8888,
    }
}
