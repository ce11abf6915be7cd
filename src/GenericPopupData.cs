/*
 * Holds everything GenericPopup.Initialize reads. The constructor sets up only the OK button and
 * leaves negative, close and dismissal off; EnableNegativeButton, EnableCloseButton and
 * SetDismissButton turn those on and must be called before the data goes to Initialize.
 */
using UnityEngine.Events;
using UnityEngine;
using System.Collections.Generic;

public class GenericPopupData
{
    public string Title;
    public string Message;
    public Sprite Icon;

    public bool ButtonOkEnabled;
    public bool ButtonNegativeEnabled;
    public bool ButtonCloseEnabled;

    public string ButtonOkLabel;
    public string ButtonNegativeLabel;

    public UnityAction ButtonOkCallback;
    public UnityAction ButtonNegativeCallback;
    public UnityAction ButtonCloseCallback;

    public bool ButtonOkCloses;
    public bool ButtonNegativeCloses;

    public List<GenericPopupOptionalButton> OptionalButtons;

    public delegate void ButtonCallback();

    public GenericPopupData(string title, string message, Sprite icon, bool buttonOkEnabled, string buttonOkLabel, UnityAction buttonOkCallback, params GenericPopupOptionalButton[] optionalButtons)
    {
        Title = title;
        Message = message;
        Icon = icon;

        ButtonOkEnabled = buttonOkEnabled;
        ButtonOkCloses = false;
        ButtonOkLabel = buttonOkLabel;
        ButtonOkCallback = buttonOkCallback;

        ButtonNegativeEnabled = false;
        ButtonNegativeCloses = false;
        ButtonNegativeLabel = string.Empty;
        ButtonNegativeCallback = null;

        ButtonCloseEnabled = false;
        ButtonCloseCallback = null;

        // Copying the params array gives an empty list, not null, when no optional buttons are
        // passed, and SetupOptionalButtons reads its Count.
        OptionalButtons = new List<GenericPopupOptionalButton>(optionalButtons);
    }
    
    public void EnableNegativeButton(string buttonLabel, UnityAction buttonCallback)
    {
        ButtonNegativeEnabled = true;
        ButtonNegativeLabel = buttonLabel;
        ButtonNegativeCallback = buttonCallback;
    }

    public void EnableCloseButton(UnityAction buttonCallback)
    {
        ButtonCloseEnabled = true;
        ButtonCloseCallback = buttonCallback;
    }

    /// <summary>
    /// Only OK and Negative are handled, and calls add up, so calling it for both makes either
    /// button close the popup.
    /// </summary>
    public void SetDismissButton(GenericPopupButtonType buttonType)
    {
        switch (buttonType)
        {
            case GenericPopupButtonType.OK:
                ButtonOkCloses = true;
                break;
            case GenericPopupButtonType.Negative:
                ButtonNegativeCloses = true;
                break;
        }
    }
}
