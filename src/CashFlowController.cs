/*
 * Checks whether the player can pay a price and, when not, offers a way out through a
 * GenericPopup. Missing hard currency can only be bought in the shop, which is out of reach here,
 * so OpenIAPMenu tells how many gems are missing. Missing soft currency can be bought with hard
 * currency at Parameters.HardToSoftConversion coins per gem: OpenGenericCashFlowMenu offers that,
 * converts on OK, reports the conversion and runs the caller's callback.
 */
using System;
using UnityEngine;

public class CashFlowController
{
    private static CashFlowController _instance;

    static CashFlowController()
    {
        Engine.ResetHooks.Add(() => _instance = null);
    }

    public static CashFlowController Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new CashFlowController();
            }
            return _instance;
        }
    }

    public CashFlowResult CheckIfEnoughHardCurrency(int price)
    {
        return new CashFlowResult(ResourceType.HardCurrency, price, PlayerState.Instance.Resources.hard);
    }

    public CashFlowResult CheckIfEnoughSoftCurrency(int price, ConversionReason reason)
    {
        return new CashFlowResult(ResourceType.SoftCurrency, price, PlayerState.Instance.Resources.soft, reason);
    }

    /// <summary>
    /// Hard currency needed to buy the given amount of soft currency, rounded up: 25 coins at 10
    /// per gem cost 3 gems.
    /// </summary>
    public int HardCostForSoft(int soft)
    {
        int rate = Mathf.Max(1, ApplicationController.Instance.Parameters.HardToSoftConversion);
        return (soft + rate - 1) / rate;
    }

    /// <summary>
    /// Tells the player how much hard currency is missing.
    /// </summary>
    public void OpenIAPMenu(CashFlowResult result)
    {
        var data = new GenericPopupData(
            LocalizationController.GetText("Not enough gems"),
            string.Format(LocalizationController.GetText("You need {0} more gems."), result.Missing),
            IconMap.Instance.HardCurrency,
            true,
            LocalizationController.GetText("OK"),
            null);
        data.SetDismissButton(GenericPopupButtonType.OK);
        ShowPopup(data);
    }

    /// <summary>
    /// Offers to buy the missing soft currency with hard currency. OK converts and runs
    /// onConverted, or opens the IAP message when the hard currency does not suffice; cancel runs
    /// onCancel.
    /// </summary>
    public void OpenGenericCashFlowMenu(CashFlowResult result, GenericCashFlowMenuStringData strings, Action onCancel, Action onConverted)
    {
        int missing = result.Missing;
        int hardPrice = HardCostForSoft(missing);

        var data = new GenericPopupData(
            LocalizationController.GetText(strings.Title),
            string.Format(LocalizationController.GetText(strings.Message), missing, hardPrice),
            IconMap.Instance.SoftCurrency,
            true,
            LocalizationController.GetText(strings.ButtonLabel),
            () =>
            {
                // Closed before converting, so a failed conversion can reuse the popup for the
                // IAP message.
                GenericPopup.Create().Close();
                Convert(missing, hardPrice, result.Reason, onConverted);
            });
        data.EnableNegativeButton(LocalizationController.GetText("Cancel"), () =>
        {
            if (onCancel != null)
            {
                onCancel();
            }
        });
        data.SetDismissButton(GenericPopupButtonType.Negative);
        ShowPopup(data);
    }

    /// <summary>
    /// Buys soft currency for hard currency; returns false, taking nothing, when the hard currency
    /// does not suffice.
    /// </summary>
    public bool Convert(int soft, int hardPrice, ConversionReason reason, Action onConverted)
    {
        if (!PlayerState.Instance.Manager.TakeIfPossible(new ResourceDictionary(hard: hardPrice)))
        {
            OpenIAPMenu(CheckIfEnoughHardCurrency(hardPrice));
            return false;
        }

        var converted = new ResourceDictionary(soft: soft);
        PlayerState.Instance.Resources.Add(converted);
        EventManager.TriggerEvent(EventManager.EventsEnum.ResourcesConverted, converted, reason ?? ConversionReason.Error);

        if (onConverted != null)
        {
            onConverted();
        }
        return true;
    }

    /// <summary>
    /// Shows the shared GenericPopup with the data.
    /// </summary>
    public static void ShowPopup(GenericPopupData data)
    {
        GenericPopup popup = GenericPopup.Create();
        popup.Initialize(data);
        popup.Open();
    }
}
