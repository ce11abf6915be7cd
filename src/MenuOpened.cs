/// <summary>
/// Published when a menu opens; MenuName is also its InfoDict targetInfo, so guides can filter
/// on it.
/// </summary>
public class MenuOpened : BaseGameEvent
{
    public readonly string MenuName;

    public MenuOpened(string menuName) : base(0, MenuInfo(menuName))
    {
        MenuName = menuName;
    }

    private static InfoDictionary MenuInfo(string menuName)
    {
        var info = new InfoDictionary();
        info[InfoDictionary.TARGET_INFO] = menuName;
        return info;
    }
}
