/*
 * Scales this object every frame to follow the size of the RectTransform on the object named
 * "MenuCanvas", which is looked up once in Awake. The factor blends the canvas-to-reference width
 * and height ratios by MatchHeight, then multiplies by InitialScale.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class AdjustToCanvasScale : MonoBehaviour
{
    public readonly CanvasScaler.ScreenMatchMode ScreenMatchMode;

    public readonly CanvasScaler.ScaleMode UIScaleMode = CanvasScaler.ScaleMode.ScaleWithScreenSize;

    private Transform        myTransform;
    private RectTransform    canvasRect;
    public  Vector2          ReferenceResolution = new Vector2(1920f, 1080f);

    [Range(0, 1)]
    public  float            MatchHeight         = .5f;
    public  float            InitialScale        = 1f;

    private void Awake()
    {
        myTransform           = transform;
        canvasRect = GameObject.Find("MenuCanvas").GetComponent<RectTransform>();

        ApplyScaleFactor();
    }

    private float GetScaleFactor()
    {
        var adjustedScale = 1.0f;
        
        var screenSize = canvasRect.sizeDelta;

        MatchHeight  = Mathf.Clamp01(MatchHeight);

        // Flooring at 1 keeps the ratios below from dividing by zero.
        ReferenceResolution.x = Mathf.Max(1.0f, ReferenceResolution.x);
        ReferenceResolution.y = Mathf.Max(1.0f, ReferenceResolution.y);

        // Example: canvas 3840x1080, reference 1920x1080, MatchHeight 0.5 gives 0.5*2 + 0.5*1 =
        // 1.5.
        adjustedScale = (1 - MatchHeight) * (screenSize.x / ReferenceResolution.x);
        adjustedScale += MatchHeight * (screenSize.y / ReferenceResolution.y);

        return adjustedScale;
    }

    private void ApplyScaleFactor()
    {
        myTransform.localScale = (Vector3.one * InitialScale * this.GetScaleFactor());
    }

    private void Update()
    {
        this.ApplyScaleFactor();
    }
}
