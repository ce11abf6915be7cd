/*
 * The shop's categories, as the guide indicators name them.
 */
public class ShopMenu
{
    public enum Category
    {
        TableSets,
        Tables,
        Chairs,
        Appliances,
        Factories,
        FloorDecorations,
        SpecialDecorations,
        Wallpapers
    }
}
