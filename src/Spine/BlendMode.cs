/*
 * Spine blend modes that set how drawn colours combine with the background.
 */
namespace Spine 
{
    public enum BlendMode 
    {
        normal,
        additive,
        multiply,
        screen
    }
}
