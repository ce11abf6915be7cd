/*
 * Shows a random localized message on the loading label every 1.5 seconds and repeats none until
 * all have been shown. Each message moves from _progressStrings to _usedStrings when displayed,
 * and once the first list runs out the used ones are moved back. Repeating calls start in Start
 * and StartDisplayingLoadingMessage and stop in FinishLabelChange, which OnDisable also calls.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using Random = UnityEngine.Random;

public class LoadingProgressBar : MonoBehaviour {

	// circular bar to be supplied by the unity prefab
	public GameObject progressBar;

	// supplied by the unity prefab
	public GameObject loadingLabel;

	// references to the progress bar components
	private NanoText _progressText;

	// variable for chaging the text while pausing to wait for a request to be fullfilled
	private List<string> _progressStrings = new List<string>()
	{
		"Fixing Hello Kitty's bow…",
		"Making the tables adorable…",
		"Happily mowing the lawn…",
		"Washing the dishes…",
		"Picking sweet strawberries…",
		"Washing chef hats…",
		"Laughing with friends…",
		"Making the utensils shiny…",
		"Tending the garden…",
		"Washing the juiciest fruit…",
		"Creating yummy recipes…",
		"Experimenting with new ingredients…",
		"Warming up the grill…",
		"Sweeping the floor..."
	};

	/// <summary>
	/// Messages already shown in the current cycle.
	/// </summary>
	private List<string> _usedStrings = new List<string>();
	private int _stringIndex;
	
	// Use this for initialization
	void Start ()
	{
		// Get components
		_progressText = loadingLabel.GetComponent<NanoText>();
		// Invoked by method name: first change after 0.1 seconds, then every 1.5 seconds.
		InvokeRepeating("ChangeLoadingLabel", 0.1f, 1.5f);
	}

	public void StartDisplayingLoadingMessage() {

		// make the text fully opaque
		_progressText.color = new Color(_progressText.color.r, _progressText.color.g, _progressText.color.b, 1f);

		InvokeRepeating("ChangeLoadingLabel", 0.1f, 1.5f);
	}

	void OnDisable()
	{
		FinishLabelChange();
	}

	public void ChangeLoadingLabel() {

		// no labels to be displayed - copy back all the used labels because we want to display them to the user anyway
		if (_progressStrings.Count == 0) {
			// The tick that refills the list shows no new message, so the label keeps its last
			// text for one extra interval.
			_progressStrings.AddRange(_usedStrings);
			_usedStrings.Clear();
		}
		else {
			// With integer bounds Random.Range excludes the maximum, so the index is always within
			// the list.
			_stringIndex = Random.Range(0, _progressStrings.Count);
			_progressText.localizedText = LocalizationController.GetText(_progressStrings[_stringIndex]);

			_usedStrings.Add(_progressStrings[_stringIndex]);
			_progressStrings.RemoveAt(_stringIndex);
		}
	}

	public void FinishLabelChange() {

		CancelInvoke("ChangeLoadingLabel");
	}

	void FadeOutLoadingLabel(float duration) {

		// Tweens the Text component's alpha to zero over duration seconds.
		loadingLabel.GetComponent<UnityEngine.UI.Text>().DOFade(0f, duration);
	}
}
