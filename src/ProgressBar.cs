/*
 * A screen-space countdown bar that follows a target object each frame and counts down to
 * FinishTime on the server clock. Init finds its child parts, measures the target's height,
 * attaches the bar to the ProgressBars canvas layer, starts a once-per-second label tick and
 * tweens the fill toward full over the remaining time. FinishProgress, Close, ShowOnlyAdditional,
 * OpenAdditional and regaining app focus switch the Clock, Completed, Progress, Build and
 * Additional children on and off. The additional skip menu reads FinishTime and ProgressFinished
 * from this bar. A tap is a pointer-down followed by a pointer-up, which calls the action passed
 * to Init.
 */
using System.Collections.Generic;
using DG.Tweening;
using ELVIVEX;
using Garvolix;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

public class ProgressBar : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    private GameObject _target;
    public double FinishTime {get; private set;}

    private double _duration;
    private Image _image;
    private Text _text;

    private float _height;
    private Vector3 _offset;

    private GameObject _clock;
    private GameObject _completed;
    private GameObject _build;
    private GameObject _additional;

    private GameObject _progress;

    private ProgressBarAdditionalMenu _additionalMenu;

	private UnityAction _onTapAction;

	private ObjectMap _objectMap;

	private bool _pointerDown;

	private float _rotationOffset;

	private bool _onlyAdditional = false;

	public bool ProgressFinished;

    public void Init(GameObject target, Vector2 offset, double duration, double finishTime, UnityAction onTapAction, string frontSpritePath = null, string backSpritePath = null, bool addHeight = true)
    {
		_target           = target;
        _offset           = new Vector3(offset.x, offset.y);
        _duration         = duration;
        FinishTime        = finishTime;

		_objectMap 		  = transform.GetComponent<ObjectMap>();

		_progress         = _objectMap.Get("Progress");
        _image            = _objectMap.Get("BarFill").GetComponent<Image>();
		_text             = _objectMap.Get("BarText").GetComponent<Text>();
		_clock            = transform.Find("Clock").gameObject;
		_completed        = transform.Find("Completed").gameObject;
		_build            = transform.Find("Build").gameObject;
		_additional       = transform.Find("Additional").gameObject;
        _additionalMenu   = _additional.GetComponent<ProgressBarAdditionalMenu>();
		_onTapAction      = onTapAction;

		_build.SetActive(false);
        _additional.SetActive(false);

        // The tallest RectTransform under the target, the target included, skipping anything whose
        // name contains "Particle" or "particle". For example, heights 120 and 80 give 120. With
        // addHeight false the bar sits at the offset alone.
        float height = 0;
        if (addHeight)
        {
            var rects = _target.GetComponentsInChildren<RectTransform>();
            foreach (var rectTransform in rects)
            {
                if (rectTransform.name.Contains("Particle") || rectTransform.name.Contains("particle")) continue;
                height = Mathf.Max(rectTransform.rect.height, height);
            }
        }
        _height = height;
        
        MenuController.Instance.AttachToCanvas(gameObject, CanvasLayer.ProgressBars);

        // Cancelling first keeps a second Init from adding another one-second tick. The first tick
        // runs at once because the delay is 0.
        CancelInvoke("UpdateProgress");

        InvokeRepeating("UpdateProgress", 0, 1);

        // The time is padded by 0.1 s and clamped at 0. For example, finish 1000, server time 990
        // and duration 60 give 10.1 s. The fill then starts at 1 - 10.1/60 ≈ 0.83 and tweens to 1
        // over 11.1 s.
        var remainingTime = System.Math.Max(FinishTime - ELVIVEX.Time.CurrentTimeServer + 0.1, 0);
        if (remainingTime > 0)
        {
            _clock.SetActive(true);
            _completed.SetActive(false);

            _image.fillAmount = 1f - (float)(remainingTime / _duration);
            // The id is _image so that Close, OnApplicationFocus and a later Init can kill this
            // tween.
            DOTween.Kill(_image);
            _image.DOFillAmount(1f, (float)remainingTime + 1f).SetId(_image);
        }
        else
        {
            _clock.SetActive(false);
            _completed.SetActive(true);

            _image.fillAmount = 1f;
        }
    }

    public void ShowOnlyAdditional()
    {
        _clock.SetActive(false);
        _completed.SetActive(false);
        _progress.SetActive(false);
        _build.SetActive(false);

        // IgnoreParent stops the menu from turning Clock and Progress back on when it closes.
        // _onlyAdditional keeps FinishProgress and OnApplicationFocus from showing Completed.
        _additionalMenu.IgnoreParent = true;
        _onlyAdditional = true;
    }

    public void Close()
    {
        _completed.GetComponent<Animator>().SetTrigger("close");
        DOTween.Kill(_image);
        // The object is destroyed 1 s later, so the close trigger on Completed has time to play.
        Destroy(transform.gameObject, 1f);
    }

    private void UpdateProgress()
	{
        // Same padded, clamped formula as Init, so the label reads 0 rather than a negative time
        // once the finish time has passed.
        var remainingTime = System.Math.Max(FinishTime - ELVIVEX.Time.CurrentTimeServer + 0.1, 0);
        _text.text = remainingTime.PrettyTimeInterval();
    }
	
    void Update()
    {
        UpdatePosition();
    }

    private void UpdatePosition()
    {
        var canvasRect = MenuController.Instance.GetCanvas().GetComponent<RectTransform>();

        // With no target the bar stays where it was last placed.
        if (_target == null)
        {
            return;
        } 
        // The point is in the target's local space: the x shift from CalculateRotationOffset and
        // the measured height, plus the offset from Init. It is then changed to world space.
        var targetPosition = _target.transform.TransformPoint(new Vector3(_rotationOffset, _height, 0f) + _offset);
        Vector2 viewportPosition = Camera.main.WorldToViewportPoint(targetPosition);
        Vector2 pos = Vector2.zero;
        // Viewport values from 0 to 1 are scaled by the canvas size. For example, (0.25, 0.5) on a
        // 1080×1920 canvas gives (270, 960).
        pos.x = viewportPosition.x * canvasRect.sizeDelta.x;
        pos.y = viewportPosition.y * canvasRect.sizeDelta.y;
        GetComponent<RectTransform>().anchoredPosition = pos;
    }

	public void CalculateRotationOffset(int rotation)
	{
		_rotationOffset = 0;
		// Odd rotations (1, 3, or -1 since C# keeps the sign) move the anchor 1.5 units left. Even
		// rotations use no offset.
		if(rotation % 2 != 0)
		{
			_rotationOffset = -1.5f;
		}
	}

	public void OpenAdditional(ProgressBarAdditionalMenu.SkipButtonDelegate buttonPressed, List<SkipCostProfile> skipTableProfiles, PointerEventData data, Vector3 cameraPosition, string additionalMenuTitle = "")
	{
		if (data != null)
		{
			Debug.Log("OpenAdditional data used");
			// Marking the event used stops other handlers that check it from acting on the same
			// press.
			data.Use();
		}

		CameraController.Instance.MoveCameraPivotToPosition(cameraPosition, 0.3f);

        _additionalMenu.Open(buttonPressed, FinishTime, skipTableProfiles, additionalMenuTitle);

		_clock.SetActive(false);
		_progress.SetActive(false);

		// This draws the bar after its siblings in the canvas layer, so the open menu sits on top.
		transform.SetAsLastSibling();
    }

	public void FinishProgress()
	{
        CancelInvoke("UpdateProgress");

        // This hides the fill's parent rather than the Progress entry.
        _image.transform.parent.gameObject.SetActive(false);

		_clock.SetActive(false);

        if (!_onlyAdditional)
		{
			_clock.SetActive(false);
			_completed.SetActive(true);
		}

        // The additional menu's Close reads this flag, so it must be set before the menu is closed
        // on the next line.
        ProgressFinished = true;

		_additionalMenu.Close ();
	}

    public void SetBuildIconActive(bool active)
    {
        _build.SetActive(active);
    }

	#region IPointerDownHandler implementation

	public void OnPointerDown (PointerEventData eventData)
	{
		_pointerDown = true;
	}

	#endregion

	#region IPointerUpHandler implementation

	public void OnPointerUp (PointerEventData eventData)
	{
		// The action runs only after a press began on this bar, and the flag is cleared first.
		if(_pointerDown)
		{
			_pointerDown = false;
			if(_onTapAction != null) {
				_onTapAction();
			}
		}
	}

	#endregion

    private void OnApplicationFocus(bool focus)
    {
        if (focus)
        {
            if (_image == null) return;
            var tweens = DOTween.TweensByTarget(_image);
            // This runs only when a fill tween still exists. A finished or never-started fill is
            // left alone.
            if (tweens == null || tweens.Count == 0) return;
            // The tween is rebuilt from server time so the fill matches the real remaining time
            // after the app regains focus. In only-additional mode it is killed and not restarted.
            DOTween.Kill(_image);
            var remainingTime = System.Math.Max(FinishTime - ELVIVEX.Time.CurrentTimeServer + 0.1, 0);
            if (!_onlyAdditional)
            {
                if (remainingTime > 0)
                {
                    _clock.SetActive(true);
                    _completed.SetActive(false);

                    _image.fillAmount = 1f - (float)(remainingTime / _duration);
                    _image.DOFillAmount(1f, (float)remainingTime + 1f).SetId(_image);
                }
                else
                {
                    _clock.SetActive(false);
                    _completed.SetActive(true);
                    _image.fillAmount = 1f;
                }
            }
        }
    }

    public void CloseAdditionalMenu()
    {
        if (_additionalMenu != null)
        {
            _additionalMenu.Close();
        }
    }

    public void CloseAll()
    {
        // Build and the one-second label tick are left as they are.
        _clock.SetActive(false);
        _completed.SetActive(false);
        _progress.SetActive(false);
        _additional.SetActive(false);
    }
}
