/// <summary>
/// Which side of the tooltip points at its target: Down puts the tooltip above the point, Up below
/// it, Left to its right and Right to its left.
/// </summary>
public enum TooltipAnchor
{
    Down,
    Up,
    Left,
    Right
}
