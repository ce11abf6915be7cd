/// <summary>
/// What a BaseDragHandler drags: an order out of its panel, or an ingredient out of the plot
/// production or plot collect menus.
/// </summary>
public enum DragHandlerType
{
    None,
    Order,
    PlotProduction,
    PlotCollect
}
