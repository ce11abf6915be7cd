/*
 * Runs the initial tutorial: a list of steps, each waiting for one TutorialEventType, read from
 * Resources/Config/Tutorial ({"steps": ["TutorialGetAppliance", ...]}). Run starts at a step; the
 * game reports what happens through UpdateEvent and UpdateStickyEvent, and the step waiting for
 * that event is passed. A sticky event is also remembered, so a later step waiting for it passes at
 * once. After the last step the tutorial is complete: that is kept in PlayerPrefs and TutorialDone
 * is published.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TutorialController
{
    public const string PP_TUTORIAL_COMPLETE = "TutorialComplete";
    public const string PP_TUTORIAL_STEP = "TutorialStep";

    private const string CONFIG_PATH = "Config/Tutorial";

    private static TutorialController _instance;

    private readonly List<TutorialEventType> _steps = new List<TutorialEventType>();
    private readonly Dictionary<TutorialEventType, object> _stickyEvents = new Dictionary<TutorialEventType, object>();

    static TutorialController()
    {
        Engine.ResetHooks.Add(() => _instance = null);
    }

    public static TutorialController Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new TutorialController();
            }
            return _instance;
        }
    }

    public bool IsRunning { get; private set; }

    public bool IsTutorialBeingSkipped { get; private set; }

    /// <summary>
    /// Whether the player had a save before this session, so is not new to the game. Set by the
    /// start code once the save has been read.
    /// </summary>
    public bool OldSaveGameExists { get; set; }

    /// <summary>
    /// Index of the step being waited for; -1 when not running.
    /// </summary>
    public int CurrentStep { get; private set; }

    /// <summary>
    /// The event the current step waits for, or NoEvent when not running.
    /// </summary>
    public TutorialEventType ExpectedEvent
    {
        get { return IsRunning && CurrentStep < _steps.Count ? _steps[CurrentStep] : TutorialEventType.NoEvent; }
    }

    /// <summary>
    /// The last event reported, and the data of the last sticky one.
    /// </summary>
    public TutorialEventType LastEvent { get; private set; }
    public object LastEventData { get; private set; }

    private TutorialController()
    {
        CurrentStep = -1;
        LoadSteps();
    }

    private void LoadSteps()
    {
        TextAsset config = Resources.Load<TextAsset>(CONFIG_PATH);
        if (config == null)
        {
            return;
        }

        JSONObject json = new JSONObject(config.text);
        JSONObject steps = json.GetField("steps");
        if (steps == null || steps.list == null)
        {
            return;
        }

        foreach (JSONObject step in steps.list)
        {
            _steps.Add((TutorialEventType)Enum.Parse(typeof(TutorialEventType), step.str));
        }
    }

    public bool IsInitialTutorialComplete()
    {
        return PlayerPrefs.GetInt(PP_TUTORIAL_COMPLETE, 0) == 1;
    }

    /// <summary>
    /// Starts the tutorial at the given step; past the last step it completes at once.
    /// </summary>
    public void Run(int step)
    {
        IsRunning = true;
        IsTutorialBeingSkipped = false;
        CurrentStep = Mathf.Max(0, step);
        Debug.Log("Tutorial: run from step " + CurrentStep);
        PassStickySteps();
    }

    /// <summary>
    /// Reports an event; the current step passes when it waits for it.
    /// </summary>
    public void UpdateEvent(TutorialEventType eventType)
    {
        LastEvent = eventType;
        if (IsRunning && ExpectedEvent == eventType)
        {
            NextStep();
        }
    }

    /// <summary>
    /// Reports an event and remembers it with its data (an object to point at, a flag, a count),
    /// so a later step waiting for it passes as soon as it is reached.
    /// </summary>
    public void UpdateStickyEvent(TutorialEventType eventType, object data = null)
    {
        _stickyEvents[eventType] = data;
        LastEventData = data;
        UpdateEvent(eventType);
    }

    /// <summary>
    /// Ends the tutorial as complete without playing the remaining steps.
    /// </summary>
    public void SkipTutorial()
    {
        IsTutorialBeingSkipped = true;
        Complete();
    }

    /// <summary>
    /// Forgets the tutorial's progress, so it counts as not played.
    /// </summary>
    public void ClearTutorialPlayerPrefs()
    {
        PlayerPrefs.DeleteKey(PP_TUTORIAL_COMPLETE);
        PlayerPrefs.DeleteKey(PP_TUTORIAL_STEP);
        PlayerPrefs.Save();
        _stickyEvents.Clear();
        IsRunning = false;
        IsTutorialBeingSkipped = false;
        CurrentStep = -1;
    }

    private void NextStep()
    {
        CurrentStep++;
        PlayerPrefs.SetInt(PP_TUTORIAL_STEP, CurrentStep);
        PassStickySteps();
    }

    private void PassStickySteps()
    {
        while (IsRunning && CurrentStep < _steps.Count && _stickyEvents.ContainsKey(_steps[CurrentStep]))
        {
            CurrentStep++;
        }

        if (IsRunning && CurrentStep >= _steps.Count)
        {
            Complete();
        }
    }

    private void Complete()
    {
        bool wasRunning = IsRunning;
        IsRunning = false;
        CurrentStep = -1;
        PlayerPrefs.SetInt(PP_TUTORIAL_COMPLETE, 1);
        PlayerPrefs.Save();
        Debug.Log("Tutorial: complete");

        if (wasRunning || IsTutorialBeingSkipped)
        {
            EventManager.EventBus.Publish(new TutorialDone());
        }
    }
}
