/*
 * A skip menu attached to a ProgressBar that shows the remaining time and a hard-currency price
 * from the skip cost table, both refreshed every second. Pressing buy disables the button. If the
 * player has too little, the purchase menu opens and this menu closes; otherwise the skip delegate
 * receives the price. Open fades out the parent's "Build" CanvasGroup. Close fades it back in and,
 * unless IgnoreParent is set or the bar has finished, turns the bar's Clock and Progress back on
 * 0.2 s later. The parent's ObjectMap comes from this menu's own "Parent" entry.
 */
using System.Collections.Generic;
using DG.Tweening;
using ELVIVEX;
using Garvolix;
using UnityEngine;
using UnityEngine.UI;

public class ProgressBarAdditionalMenu : BaseMenu
{
    private double                      _finishTime;
    
    private Text                        _timeLbl;
    private Text                        _priceLbl;
    private double                      timeRemaining;

    public delegate void                SkipButtonDelegate(int price);
    private List<SkipCostProfile>       _skipTableProfiles;
    private ObjectMap                   _objectMapParent;
    private SkipButtonDelegate          skipButtonDelegate;


    public bool IgnoreParent { get; set; }

    protected override void Init()
    {
        _objectMap      = GetComponent<ObjectMap>();
        _objectMapParent      = _objectMap.Get<ObjectMap>("Parent");
        _canvasGroup    = GetComponent<CanvasGroup>();
        _animator       = GetComponent<Animator>();

        _timeLbl        = _objectMap.Get<Text>("TimeLbl");
        _priceLbl       = _objectMap.Get<Text>("PriceLbl");
        // Only the gems icon shows, which matches the hard-currency check in ButtonClicked.
        _objectMap.Get("CoinsIcon").SetActive(false);
        _objectMap.Get("GemsIcon").SetActive(true);
    }
    
    public void Open(SkipButtonDelegate skipButtonDelegate, double finishTime, List<SkipCostProfile> skipTableProfiles, string additionalMenuTitle)
    {
	    // Removing old listeners first keeps a reopened menu from running ButtonClicked twice.
	    // interactable is reset because ButtonClicked turns it off.
	    _objectMap.Get<Button>("BuyBtn").onClick.RemoveAllListeners();
        _objectMap.Get<Button>("BuyBtn").onClick.AddListener(ButtonClicked);
        _objectMap.Get<Button>("BuyBtn").interactable = true;

        _finishTime = finishTime;
        _skipTableProfiles = skipTableProfiles;

        _objectMap = transform.GetComponent<ObjectMap>();

		this.skipButtonDelegate = skipButtonDelegate;

		base.Open ();

        // An empty title leaves TitleLbl and LabelHeadline as they were.
        if (!additionalMenuTitle.Equals(string.Empty))
        {
            _objectMap.Get("TitleLbl").SetActive(true);
            _objectMap.Get<Text>("LabelHeadline").text = additionalMenuTitle;
        }

        var canvas = _objectMapParent.Get<CanvasGroup>("Build");
        // Killing earlier tweens on the group keeps an unfinished fade from Close from fighting
        // this one.
        canvas.DOKill();
        canvas.DOFade(0f, 0.3f);

        // The first update runs at once, so timeRemaining and the labels are set before any press.
        // Cancelling first keeps a reopen from stacking another tick.
        CancelInvoke("UpdateLabels");
        InvokeRepeating("UpdateLabels", 0, 1f);

        TutorialController.Instance.UpdateStickyEvent(TutorialEventType.ProgressBarAdditionalMenuOpened, _objectMap.Get<Button>("BuyBtn").gameObject);
    }

    public override void Close()
    {
        base.Close();

        var canvas = _objectMapParent.Get<CanvasGroup>("Build");
        canvas.DOKill();
        canvas.DOFade(1f, 0.3f);

        // Reopening is skipped if the bar finished while the menu was open, since FinishProgress
        // sets ProgressFinished before it closes this menu.
        if (!IgnoreParent && _objectMapParent.GetComponent<ProgressBar>() && !_objectMapParent.GetComponent<ProgressBar>().ProgressFinished)
        {
            Invoke("TurnOnProgress", 0.2f);
        }
    }

    private void TurnOnProgress()
    {
        _objectMapParent.Get("Clock").SetActive(true);
        _objectMapParent.Get("Progress").SetActive(true);
    }
    
    void ButtonClicked()
    {
        // The price uses timeRemaining from the last UpdateLabels tick, so it matches the price
        // label the player sees.
        var price = Utility.SkipPriceFormula(timeRemaining, _skipTableProfiles);

        var result = CashFlowController.Instance.CheckIfEnoughHardCurrency(price);

		// The button is disabled for either result. Only a later Open enables it again.
		_objectMap.Get<Button>("BuyBtn").interactable = false;

        if (!result.HasEnough)
        {
            CashFlowController.Instance.OpenIAPMenu(result);
            Close();

            Debug.Log("Not enough hard currency");
        }
        else
        {
            SoundController.Instance.PlayGlobalSFX("InstantTap");

			skipButtonDelegate(price);
        }

        // The tutorial event fires whether or not the skip was affordable.
        TutorialController.Instance.UpdateStickyEvent(TutorialEventType.ProgressBarAdditionalButtonClicked);
    }
    
    void UpdateLabels()
    {
        // There is no padding or clamp here, so the value turns negative after the finish time and
        // is passed to SkipPriceFormula as it is.
        timeRemaining = (_finishTime - ELVIVEX.Time.CurrentTimeServer);
        _timeLbl.text = timeRemaining.PrettyTimeInterval();
        _priceLbl.text = Utility.SkipPriceFormula(timeRemaining, _skipTableProfiles).ToString();
    }

    protected override void Localize()
    {
    }
}
