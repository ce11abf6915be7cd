/*
 * Shows a localized "please wait" label, refreshed each time the popup is enabled. Open also
 * starts CheckForSaves, which only yields one frame.
 */
using System.Collections;
using System.Collections.Generic;

public class PleaseWaitPopup : BaseMenu
{
    protected override void Init()
    {
        base.Init();
    }

    public IEnumerator CheckForSaves()
    {
        yield return null;
    }

    private void OnEnable()
    {
        Localize();
    }

    private void OnDisable()
    {
    }

    public override void Open()
    {
        base.Open();
        StartCoroutine(CheckForSaves());
    }

    public override void Close()
    {
        base.Close();
    }

    protected override void Localize()
    {
        _objectMap.Get<UnityEngine.UI.Text>("PleaseWaitLabel").text =
            LocalizationController.GetText("please_wait");
    }
}
