/*
 * A reusable message box: Create gets the prefab instance from MenuController, and Initialize
 * copies a GenericPopupData onto its title, message, icon and buttons. Initialize uses the OK,
 * cancel and close objects that Init caches. Each callback from the data becomes a listener on its
 * button, and Close is added after it when the data marks that button as dismissing.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections.Generic;
using UnityEngine.UI;

public class GenericPopup : BaseMenu
{
    private GameObject _buttonOK;
    private GameObject _buttonCancel;
    private GameObject _buttonClose;

    private List<GenericPopupOptionalButton> _optionalButtons;

    private GameObject _text;

    private GenericPopupData _popupData;

    public static GenericPopup Create()
    {
        return MenuController.Instance.GetMenuObject(GetPrefabPath<GenericPopup>(), true).GetComponent<GenericPopup>();
    }

    public void Initialize(GenericPopupData popupData)
    {
        // Listeners on OK, cancel and close are removed first so that a reused popup does not also
        // fire the callbacks from an earlier Initialize call.
        ClearButtonCallbacks();

        _popupData = popupData;

        _objectMap.Get<Text>("Title").text = popupData.Title;
        _objectMap.Get<Text>("TextLabel").text = popupData.Message;
        _objectMap.Get<Image>("ImageIcon").sprite = popupData.Icon;

        _objectMap.Get("ImageContainer").SetActive(popupData.Icon != null);

        _buttonOK.SetActive(popupData.ButtonOkEnabled);
        _buttonCancel.SetActive(popupData.ButtonNegativeEnabled);
        _buttonClose.SetActive(popupData.ButtonCloseEnabled);

        // A null callback is skipped, so a button can be shown with no listener of its own.
        if (popupData.ButtonOkCallback != null)
        {
            _objectMap.Get<Button>("ButtonOK").onClick.AddListener(popupData.ButtonOkCallback);
        }

        if (popupData.ButtonNegativeCallback != null)
        {
            _objectMap.Get<Button>("ButtonCancel").onClick.AddListener(popupData.ButtonNegativeCallback);
        }

        if (popupData.ButtonCloseCallback != null)
        {
            _objectMap.Get<Button>("ButtonClose").onClick.AddListener(popupData.ButtonCloseCallback);
        }

        _objectMap.Get<Text>("ButtonOKText").text = popupData.ButtonOkLabel;
        _objectMap.Get<Text>("ButtonCancelText").text = popupData.ButtonNegativeLabel;

        // Close is added after the data's callback, so a click runs the callback before the popup
        // closes.
        if (popupData.ButtonOkCloses)
        {
            _objectMap.Get<Button>("ButtonOK").onClick.AddListener(Close);
        }

        if (popupData.ButtonNegativeCloses)
        {
            _objectMap.Get<Button>("ButtonCancel").onClick.AddListener(Close);
        }

        SetupOptionalButtons(popupData.OptionalButtons);
    }

    private void SetupOptionalButtons(List<GenericPopupOptionalButton> popupDataOptionalButtons)
    {
        ResetOptionalButtons();

        // An empty list returns after the reset, which leaves every optional button hidden.
        int optionalButtonsCount = popupDataOptionalButtons.Count;

        if (optionalButtonsCount == 0)
        {
            return;
        }

        for (int i = 0; i < optionalButtonsCount; ++i)
        {
            GenericPopupOptionalButton optionalButton = popupDataOptionalButtons[i];
            // Entry i drives OptionalButton-i and its label OptionalButtonText-i; with two
            // entries, slots 0 and 1 are shown and any higher slots stay hidden from the reset.
            Button button = _objectMap.Get<Button>(string.Format("OptionalButton-{0}", i));
            button.gameObject.SetActive(true);

            button.onClick.RemoveAllListeners();
            button.onClick.AddListener(optionalButton.Callback);
            if (optionalButton.ClosesPopup)
            {
                button.onClick.AddListener(Close);
            }

            Text text = _objectMap.Get<Text>(string.Format("OptionalButtonText-{0}", i));
            text.text = optionalButton.Label;
        }
    }

    private void ResetOptionalButtons()
    {
        // Walks OptionalButton-0, OptionalButton-1 and on until the map returns null, clearing and
        // hiding each one, so slots left from a longer earlier list do not stay active.
        int i = 0;
        Button button = _objectMap.Get<Button>(string.Format("OptionalButton-{0}", i));

        while (button != null)
        {
            button.onClick.RemoveAllListeners();
            button.gameObject.SetActive(false);

            ++i;

            button = _objectMap.Get<Button>(string.Format("OptionalButton-{0}", i));
        } 
    }

    protected void ClearButtonCallbacks()
    {
        _objectMap.Get<Button>("ButtonOK").onClick.RemoveAllListeners();
        _objectMap.Get<Button>("ButtonCancel").onClick.RemoveAllListeners();
        _objectMap.Get<Button>("ButtonClose").onClick.RemoveAllListeners();
    }

    protected override void Init()
    {
        base.Init();

        _buttonOK = _objectMap.Get("ButtonOK");
        _buttonCancel = _objectMap.Get("ButtonCancel");
        _buttonClose = _objectMap.Get("ButtonClose");
    }

    public override void Open()
    {
        base.Open();
    }

    protected override void Localize()
    {
        
    }

    public override void Close()
    {
        Debug.Log("close");
        base.Close();
    }
}

/// <summary>
/// One extra button: its label, the action run on click, and whether Close is added after that
/// action; closesPopup defaults to false.
/// </summary>
public class GenericPopupOptionalButton
{
    public string Label;
    public UnityAction Callback;
    public bool ClosesPopup;

    public GenericPopupOptionalButton(string label, UnityAction callback, bool closesPopup = false)
    {
        Label = label;
        Callback = callback;
        ClosesPopup = closesPopup;
    }
}
