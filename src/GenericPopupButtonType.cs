/// <summary>
/// The buttons of a GenericPopup that GenericPopupData.SetDismissButton can make close the popup.
/// </summary>
public enum GenericPopupButtonType
{
    OK,
    Negative,
    Close
}
