/// <summary>
/// The layers of the UI canvas, from back to front. MenuController keeps one child of the canvas
/// per layer, named after it.
/// </summary>
public enum CanvasLayer
{
    ProgressBars,
    Reactions,
    WorldCollectibles,
    HUD,
    Menus,
    Popups,
    Collectibles
}
