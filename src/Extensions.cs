/*
 * Static extension helpers shared across the game's scripts: getting or adding components,
 * classifying map object profiles and checking their limits, turning UI and world objects into
 * screen or world rectangles, DOTween sequences that count a number up or reveal text one
 * character at a time, inserting and stripping rich text tags, reading arrays, lists and JSON with
 * fallbacks, and small conversions. Most methods stand alone. The speech text animation builds its
 * frames with StripRichTextTags and SetSpeechTextStep, the map position helper goes through
 * GetMapObjectController, and the asset checks on a state forward to the profile overloads.
 * Several helpers read Camera.main, TileMapController.Instance or ApplicationController.Instance,
 * so those must exist when the helpers are called.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Cheftown2;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

public static class Extensions
{
	/// <summary>
	/// Lookup table for ToCountryCode. The Unknown entry is its fallback, so removing it would make
	/// ToCountryCode throw KeyNotFoundException for any language not listed.
	/// </summary>
	private static readonly Dictionary<SystemLanguage, string> COUNTRY_CODES = new Dictionary<SystemLanguage, string>(){
			{ SystemLanguage.Afrikaans, "af"} ,
			{ SystemLanguage.Arabic, "ar"} ,
			{ SystemLanguage.Basque, "eu"} ,
			{ SystemLanguage.Belarusian, "be"} ,
			{ SystemLanguage.Bulgarian, "bg"} ,
			{ SystemLanguage.Catalan, "ca"} ,
			{ SystemLanguage.Chinese, "zh"} ,
			{ SystemLanguage.Czech, "cs"} ,
			{ SystemLanguage.Danish, "da"} ,
			{ SystemLanguage.Dutch, "nl"} ,
			{ SystemLanguage.English, "en"} ,
			{ SystemLanguage.Estonian, "et"} ,
			{ SystemLanguage.Faroese, "fo"} ,
			{ SystemLanguage.Finnish, "fi"} ,
			{ SystemLanguage.French, "fr"} ,
			{ SystemLanguage.German, "de"} ,
			{ SystemLanguage.Greek, "el"} ,
			{ SystemLanguage.Hebrew, "he"} ,
			{ SystemLanguage.Hungarian, "hu"} ,
			{ SystemLanguage.Icelandic, "is"} ,
			{ SystemLanguage.Indonesian, "id"} ,
			{ SystemLanguage.Italian, "it"} ,
			{ SystemLanguage.Japanese, "ja"} ,
			{ SystemLanguage.Korean, "ko"} ,
			{ SystemLanguage.Latvian, "lv"} ,
			{ SystemLanguage.Lithuanian, "lt"} ,
			{ SystemLanguage.Norwegian, "no"} ,
			{ SystemLanguage.Polish, "pl"} ,
			{ SystemLanguage.Portuguese, "pt"} ,
			{ SystemLanguage.Romanian, "ro"} ,
			{ SystemLanguage.Russian, "ru"} ,
			{ SystemLanguage.SerboCroatian, "hr"} ,
			{ SystemLanguage.Slovak, "sk"} ,
			{ SystemLanguage.Slovenian, "sl"} ,
			{ SystemLanguage.Spanish, "es"} ,
			{ SystemLanguage.Swedish, "sv"} ,
			{ SystemLanguage.Thai, "th"} ,
			{ SystemLanguage.Turkish, "tr"} ,
			{ SystemLanguage.Ukrainian, "uk"} ,
			{ SystemLanguage.Vietnamese, "vi"} ,
			{ SystemLanguage.Unknown, "zz" }
	};
	/// <summary>
	/// True only when the magnitude is strictly below precision. The comparison is done in double
	/// because precision is a double.
	/// </summary>
	public static bool IsZero(this float value, double precision = 0.000000999999974752427)
	{
		return Mathf.Abs(value) < precision;
	}

	/// <summary>
	/// Uses Unity's overloaded == null, so a destroyed component counts as missing and is replaced.
	/// If there are several components of type T, GetComponent returns the first one.
	/// </summary>
	public static T GetOrAddComponent<T>(this MonoBehaviour sourceComponent) where T : Component
	{
		GameObject gameObject = sourceComponent.gameObject;
		T component = gameObject.GetComponent<T>();
		if (component == null)
		{
			component = gameObject.AddComponent<T>();
		}
		return component;
	}

	public static T GetOrAddComponent<T>(this GameObject sourceGameObject) where T : Component
	{
		GameObject gameObject = sourceGameObject;
		T component = gameObject.GetComponent<T>();
		if (component == null)
		{
			component = gameObject.AddComponent<T>();
		}
		return component;
	}

	/// <summary>
	/// Blocks repeated presses by disabling the button and re-enabling it one second later through
	/// Utility.WaitForIt. The callback re-enables it even if other code disabled it in the
	/// meantime.
	/// </summary>
	public static void DisableDoubleTap(this Button sourceButton)
	{
		sourceButton.interactable = false;
		Utility.WaitForIt(1.0f, (_) => { sourceButton.interactable = true; });
	}

	/// <summary>
	/// Compares types by exact equality, so the result holds at most one element. A subclass of a
	/// listed type that is not itself listed gives an empty array.
	/// </summary>
	public static System.Type[] GetMapObjectTypes(this MapObjectProfile mapObjectProfile)
	{
		List<System.Type> types = new List<System.Type>();
		System.Type[] candidate_types = { typeof(MapObjectProfile), typeof(AnimalFarmProfile), typeof(ApplianceProfile), typeof(TableSetProfile), typeof(DecorationProfile), typeof(FactoryProfile), typeof(IngredientPlotProfile), typeof(ObstacleProfile), typeof(ProductionTreeProfile), typeof(StorageElementProfile) };

		foreach (var type in candidate_types)
		{
			if( mapObjectProfile.GetType() == type)
			{
				types.Add( type );
			}
		}

		return types.ToArray();
	}

	/// <summary>
	/// Classifies by ProfileId rather than by runtime type. The first range in
	/// Utility.PROFILE_ID_RANGES iteration order whose inclusive bounds contain the id wins. For
	/// example, with a range 100..199, id 199 matches it and id 200 does not.
	/// </summary>
	public static System.Type GetMapObjectType(this MapObjectProfile mapObjectProfile)
	{

		foreach (var pair in Utility.PROFILE_ID_RANGES)
		{
			if (mapObjectProfile.ProfileId >= pair.Value.First && mapObjectProfile.ProfileId <= pair.Value.Second)
			{
				return pair.Key;
			}
		}

		return typeof (MapObjectProfile);
	}

	/// <summary>
	/// For non-UI objects only the center is written, as a screen point, and outRadius keeps
	/// whatever value the caller passed in.
	/// </summary>
	public static void CenterAndRadiusInWorldSpace(this GameObject target, ref Vector2 outCenter, ref float outRadius)
	{
		var rectTransform = target.transform as RectTransform;
		if (rectTransform != null)
		{
			Vector3[] corners = new Vector3[4];
			rectTransform.GetWorldCorners(corners);
			// GetWorldCorners orders the corners bottom-left, top-left, top-right, bottom-right,
			// so corners 3 and 0 span the width. With x values 10 and 50 the radius is 20.
			outRadius = (corners[3].x - corners[0].x) * 0.5f;
			// Midpoint of the bottom-left to top-right diagonal. The conversion to Vector2 drops
			// z.
			outCenter = (corners[0] + (corners[2] - corners[0]) * 0.5f);
		}
		else
		{
			outCenter = Camera.main.WorldToScreenPoint(target.transform.position);
		}
	}

	public static void RectInWorldSpace(this GameObject target, ref Rect worldRect)
	{
		var rectTransform = target.transform as RectTransform;
		if (rectTransform != null)
		{
			Vector3[] corners = new Vector3[4];
			rectTransform.GetWorldCorners(corners);

			// The min setter keeps max fixed and the max setter keeps min fixed, so after both
			// assignments the rect spans exactly these two corners, whatever worldRect held
			// before.
			worldRect.min = corners[0];
			worldRect.max = corners[2];
		}
		else
		{
			worldRect.center = Camera.main.WorldToScreenPoint(target.transform.position);
			worldRect.size = new Vector2(20.0f, 20.0f);
		}
	}

	/// <summary>
	/// Only the upper bound falls back to the default, so index must be non-negative.
	/// </summary>
	public static T GetSafe<T>(this T[] array, int index, T fallback)
	{
		return array.Length > index ? array[index] : fallback;
	}

	public static T GetSafe<T>(this List<T> list, int index, T fallback)
	{
		return list.Count > index ? list[index] : fallback;
	}

	public static List<TNew> Map<TOld, TNew>(this List<TOld> list, Func<TOld, TNew> transform)
	{
		List<TNew> result = new List<TNew>();
		foreach (TOld item in list)
		{
			result.Add(transform(item));
		}
		return result;	
	}

	/// <summary>
	/// Results are collected in a set, so items that transform to equal values collapse. Mapping
	/// {1, 2, 3} with x =&gt; x % 2 gives two elements.
	/// </summary>
	public static HashSet<TNew> Map<TOld, TNew>(this HashSet<TOld> list, Func<TOld, TNew> transform)
	{
		HashSet<TNew> result = new HashSet<TNew>();
		foreach (TOld item in list)
		{
			result.Add(transform(item));
		}
		return result;		
	}

	/// <summary>
	/// Each component is truncated to int before the remainder, so fractions are dropped and the
	/// sign is kept: -7.5 becomes -7, and -7 % 5 is -2.
	/// </summary>
	public static Vector3 Modulus(this Vector3 a, int b)
	{
		return new Vector3((int)a.x % b, (int)a.y % b, (int)a.z % b);
	}

	public static Vector2 Modulus(this Vector2 a, int b)
	{
		return new Vector2((int)a.x % b, (int)a.y % b);
	}

	/// <summary>
	/// Each frame tweens the string toward the next formatted value. Frames last 0.05 s, or the
	/// whole duration if that is shorter, so duration 1 gives 20 frames.
	/// </summary>
	public static Sequence DoCount(this Text textUI, int number, float duration = 1.0f, int step = 10, string format = "{0}")
	{
		Sequence sequence = DOTween.Sequence();
		float stepDuration = 0.05f;
		if (duration < stepDuration)
		{
			stepDuration = duration;
		}
		int totalSteps = Mathf.CeilToInt(duration / stepDuration);

		int currentNum = 0;
		// Parses the current text as an invariant-culture integer. If parsing fails, currentNum is
		// 0 and counting starts from zero.
		int.TryParse(textUI.text, System.Globalization.NumberStyles.AllowThousands,
					 System.Globalization.CultureInfo.InvariantCulture, out currentNum);

		int difference = number - currentNum;
		if (difference == 0)
		{
			// With nothing to count, a single tween to the formatted target runs over the full
			// duration.
			return sequence.Append(DOTween.To(() => textUI.text, x => textUI.text = x, string.Format(format, number), duration));
		}

		int sign = (int)Mathf.Sign(difference);
		// Integer per-frame increment. Counting from 0 to 1000 over 20 frames gives 50 per frame.
		step = Mathf.CeilToInt(Mathf.Abs((float)difference / totalSteps));
		step = Mathf.Min(Mathf.Abs(step), Mathf.Abs(difference));

		for (int i = 0; i < totalSteps; ++i)
		{
			// Clamped to the remaining distance so the count never overshoots the target.
			currentNum += sign * Mathf.Min(Mathf.Abs(step), Mathf.Abs(number - currentNum));
			string stepWord = string.Format(format, currentNum);
			sequence.Append(DOTween.To(() => textUI.text, x => textUI.text = x, stepWord, stepDuration));
		}
		// The final frame always writes the exact formatted target.
		sequence.Append(DOTween.To(() => textUI.text, x => textUI.text = x, string.Format(format, number), stepDuration));

		return sequence;
	}

	/// <summary>
	/// Builds one frame per visible character from the tag-stripped text, so inserted color tags
	/// never land inside an existing tag. The original endValue is added as the last frame to
	/// restore its own rich text.
	/// </summary>
	public static Sequence DOSpeechText(this Text textUI, string endValue, float durationPerCharacter)
	{
		List<string> steps = new List<string>();

		string strippedEndValue = endValue.StripRichTextTags();
		for (int i = 0; i < strippedEndValue.Length; ++i)
		{
			steps.Add( SetSpeechTextStep(strippedEndValue, i) );
		}

		steps.Add(endValue);

		return DOSpeechText(textUI, steps.ToArray(), durationPerCharacter);
	}

	/// <summary>
	/// Each frame waits durationPerCharacter and then sets the text, so the total length is
	/// steps.Length times durationPerCharacter. OnComplete writes the last frame so the final text
	/// is in place when the sequence completes.
	/// </summary>
	public static Sequence DOSpeechText(this Text textUI, string[] steps, float durationPerCharacter)
	{
		Sequence sequence = DOTween.Sequence();

		if ( steps == null || steps.Length == 0)
		{
			return sequence;
		}
		for (int i = 0; i < steps.Length; ++i)
		{
			// A C# for loop shares one i across iterations, so each callback captures its own
			// copy.
			int ii = i;
			sequence.AppendInterval(durationPerCharacter);
			sequence.AppendCallback(() => { textUI.text = steps[ii]; });
		}
		sequence.OnComplete(() => {	textUI.text = steps[steps.Length - 1]; });

		return sequence;
	}

	/// <summary>
	/// Wraps everything from startingIndex to the end in one color tag. string.Insert throws unless
	/// startingIndex is between 0 and the string length.
	/// </summary>
	public static string SetRichTextInvisible(this string sourceString, int startingIndex = 0)
	{
		string hexColor = "ff550000";
		return sourceString.Insert(startingIndex, string.Format("<color=#{0}>", hexColor)) + "</color>";
	}

	/// <summary>
	/// The first Insert happens at the higher position, so the second Insert at startingIndex - 1
	/// does not shift it. For "Hello" at 3 the result is "He", then "l" in color B, then "lo" in
	/// color A. For index 0 or 1, everything from the index onward gets color A.
	/// </summary>
	public static string SetSpeechTextStep(this string sourceString, int startingIndex = 0)
	{
		string result = sourceString;
		string hexColorA = "ff550000";
		string hexColorB = "64729488";

		if (startingIndex > 1)
		{
			result = result.Insert(startingIndex, string.Format("</color><color=#{0}>", hexColorA))
						   .Insert(startingIndex - 1, string.Format("<color=#{0}>", hexColorB));
		}
		else
		{
			result = result.Insert(startingIndex, string.Format("<color=#{0}>", hexColorA));
		}

		return result + "</color>";
	}

	/// <summary>
	/// Dictionary.Add throws on an existing key. A duplicate therefore stops the copy partway, and
	/// the pairs added before it stay in destDict.
	/// </summary>
	public static void AddKeyValuePairs<TKey, TValue>(this Dictionary<TKey, TValue> destDict, Dictionary<TKey, TValue> sourceDict)
	{
		foreach (KeyValuePair<TKey, TValue> pair in sourceDict)
		{
			destDict.Add(pair.Key, pair.Value);
		}
	}

	/// <summary>
	/// Numeric fields are read through i and cast to int, and string fields are parsed with
	/// int.TryParse. A missing field, another type or an unparsable string returns fallback.
	/// </summary>
	public static int GetSafeInt(this JSONObject json, string fieldName, int fallback)
	{
		if (json.HasField(fieldName))
		{
			if (json[fieldName].IsNumber)
			{
				return (int)json[fieldName].i;
			}
			else if (json[fieldName].IsString)
			{
				int result;
				if (int.TryParse(json[fieldName].str, out result))
				{
					return result;
				}
			}
		}
		return fallback;
	}

	/// <summary>
	/// Returns the value only when the field is a JSON string, with no conversion from other types.
	/// </summary>
	public static string GetSafeString(this JSONObject json, string fieldName, string fallback)
	{
		if (json.HasField(fieldName) && json[fieldName].IsString)
		{
			return json[fieldName].str;
		}
		return fallback;
	}

	public static bool GetSafeBool(this JSONObject json, string fieldName, bool fallback)
	{
		if (json.HasField(fieldName) && json[fieldName].IsBool)
		{
			return json[fieldName].b;
		}
		return fallback;
	}

	/// <summary>
	/// Returns (-1, -1, -1) as the no-position result when the snap position's x is at or below -1
	/// or no controller occupies the tile.
	/// </summary>
	public static Vector3 GetMapObjectWorldPosition(MapObjectState objectState)
	{
		Vector2 objectPosition = objectState.GetMapSnapPosition();

		if (objectPosition.x <= -1.0f && objectPosition.x <= -1.0f)
		{
			return Vector3.one * -1.0f;
		}

		MapObjectController controller = objectState.GetMapObjectController();
		if (controller != null)
		{
			return controller.transform.position;
		}
		return Vector3.one * -1.0f;
	}

	/// <summary>
	/// Truncates the snap position to ints and asks the tile map what occupies that tile. The
	/// result can be null.
	/// </summary>
	public static MapObjectController GetMapObjectController(this MapObjectState state)
	{
		Vector2 objectPosition = state.GetMapSnapPosition();
		MapObjectController objectOnThisTile = TileMapController.Instance.Map.GetObjectOnMapPosition((int)objectPosition.x, (int)objectPosition.y);
		
		return objectOnThisTile;
	}

	public static bool IsUniqueAsset(this MapObjectState asset)
	{
		return asset.Profile.IsUniqueAsset();
	}

	/// <summary>
	/// Fetches the profile again from GameProfile by id. Unique means Limit is exactly 1, and a
	/// profile that is not found gives false.
	/// </summary>
	public static bool IsUniqueAsset(this MapObjectProfile profile)
	{
		bool isUnique = false;
		var profileObj = ApplicationController.Instance.GameProfile.GetProfile<MapObjectProfile>(profile.ProfileId);
		if (profileObj != null && profileObj.Limit == 1)
		{
			isUnique = true;
		}
		return isUnique;
	}

	public static bool IsLimitedAsset(this MapObjectState asset)
	{
		return asset.Profile.IsLimitedAsset();
	}

	/// <summary>
	/// Limited means any Limit other than int.MaxValue, so every unique asset is also limited.
	/// </summary>
	public static bool IsLimitedAsset(this MapObjectProfile profile)
	{
		bool isLimited = false;
		var profileObj = ApplicationController.Instance.GameProfile.GetProfile<MapObjectProfile>(profile.ProfileId);
		if (profileObj != null && profileObj.Limit != int.MaxValue)
		{
			isLimited = true;
		}
		return isLimited;
	}

	/// <summary>
	/// Destroy is deferred to the end of the frame, so the children stay in place while the loop
	/// enumerates them. Exceptions are matched against exact child names.
	/// </summary>
	public static void RemoveAllChildren(this Transform transform, params string[] exceptions)
	{
		foreach (Transform t in transform)
		{
			if (exceptions.Length > 0 && exceptions.Contains(t.name)) continue;
			GameObject.Destroy(t.gameObject);
		}
	}

	/// <summary>
	/// Checks the direct children (or a path) with Find first, then searches each child
	/// depth-first. It returns the first match, or null if there is none.
	/// </summary>
	public static Transform FindChildRecursive(this Transform aParent, string aName)
	{
		var result = aParent.Find(aName);
		if (result != null)
			return result;
		foreach (Transform child in aParent)
		{
			result = child.FindChildRecursive(aName);
			if (result != null)
				return result;
		}
		return null;
	}

	public static Rect GetScreenRect(this RectTransform rectTransform, Canvas canvas)
	{
		// Get the corners of the RectTransform
		var corners = new Vector3[4];
		// Screen points of the bottom-left and top-right world corners.
		var screenCorners = new Vector3[2];

		rectTransform.GetWorldCorners(corners);

		// If the canvas is overlay, no need to calculate camera, otherwise use the camera created
		if (canvas.renderMode == RenderMode.ScreenSpaceCamera || canvas.renderMode == RenderMode.WorldSpace)
		{
			//Calculate the screen coordinates that the RectTransform corners would appear
			screenCorners[0] = RectTransformUtility.WorldToScreenPoint(canvas.worldCamera, corners[0]);
			screenCorners[1] = RectTransformUtility.WorldToScreenPoint(canvas.worldCamera, corners[2]);
		}
		else
		{
			// A null camera tells RectTransformUtility the points are already in overlay screen
			// space.
			screenCorners[0] = RectTransformUtility.WorldToScreenPoint(null, corners[0]);
			screenCorners[1] = RectTransformUtility.WorldToScreenPoint(null, corners[2]);
		}
		// A camera can flip the axes, so swapping keeps the min corner below the max corner and
		// the Rect size non-negative. For example, x values 300 and 100 become 100 and 300.
		if (screenCorners[0].x > screenCorners[1].x)
		{
			var temp = screenCorners[0].x;
			screenCorners[0].x = screenCorners[1].x;
			screenCorners[1].x = temp;
		}
		if (screenCorners[0].y > screenCorners[1].y)
		{
			var temp = screenCorners[0].y;
			screenCorners[0].y = screenCorners[1].y;
			screenCorners[1].y = temp;
		}

		//Create the rect using the min and max coords
		return new Rect(screenCorners[0], screenCorners[1] - screenCorners[0]);
	}

	/// <summary>
	/// Outline derives from Shadow, so GetComponents also returns the Outline, which is skipped.
	/// The last remaining Shadow is returned, or null if there is none.
	/// </summary>
	public static Shadow ReturnTrueShadow(this GameObject gameObject)
	{
		Outline outline = gameObject.GetComponent<Outline>();
		Shadow[] shadows = gameObject.GetComponents<Shadow>();

		Shadow result = null;
		for (int i = 0; i < shadows.Length; i++)
		{
			if (outline != null && shadows[i].GetInstanceID() == outline.GetInstanceID())
			{
				continue;
			}
			result = shadows[i];
		}

		return result;
	}

	/// <summary>
	/// The GameObject must have an Outline. SetShadow then recolors every Shadow component, and
	/// that includes the Outline.
	/// </summary>
	public static void SetOutlineAndShadow(GameObject gameObject, Color color)
	{
		gameObject.GetComponent<Outline>().effectColor = color;
		SetShadow(gameObject, color);
	}

	public static void SetShadow(GameObject gameObject, Color color)
	{
		Shadow[] shadows = gameObject.GetComponents<Shadow>();
		foreach (Shadow shadow in shadows)
		{
			shadow.effectColor = color;
		}
	}

	/// <summary>
	/// Removes every occurrence of the fixed hidden log marker. If the marker is absent, the text
	/// is returned unchanged.
	/// </summary>
	public static string StripDefaultLogPrefix(this string text)
	{
		string result = text;
		if (text.Contains( "<color=#00000000><size=1>[*Log*]</size></color>" ))
		{
			result = text.Replace("<color=#00000000><size=1>[*Log*]</size></color>", string.Empty);
		}

		return result;
	}

	/// <summary>
	/// Strips only color, b and i tags, so other tags such as size remain. Color values are matched
	/// only when they consist of letters, digits and '#'.
	/// </summary>
	public static string StripRichTextTags(this string originalString)
	{
		string pattern = "(\\<color\\=[a-zA-Z0-9#]+\\>)|(\\<\\/color\\>)|(\\<[bB]{1}\\>)|(\\<\\/[bB]{1}>)|(\\<[iI]{1}\\>)|(\\<\\/[iI]{1}>)";
		return Regex.Replace(originalString, pattern, string.Empty);
	}

	/// <summary>
	/// OrderBy runs lazily, so each enumeration draws new random keys and gives a different order.
	/// </summary>
	public static IEnumerable<T> Shuffle<T>(this IEnumerable<T> source)
	{
		var rnd = new System.Random();
		return source.OrderBy(item => rnd.Next());
	}

	/// <summary>
	/// Formats with the current culture's grouping and turns commas into spaces, so 1234567 becomes
	/// "1 234 567" where commas are the separator.
	/// </summary>
	public static String GUIFormattedString(this int num)
	{
		return string.Format("{0:n0}", num).Replace(",", " ");
	}

	/// <summary>
	/// Linear, case-sensitive scan of the animator's parameters by name.
	/// </summary>
	public static bool HasParameter(this Animator animator, string parameter)
	{
		foreach (AnimatorControllerParameter param in animator.parameters)
		{
			if( param.name == parameter)
				return true;
		}
		return false;
	}

	public static string ToCountryCode(this SystemLanguage language)
	{
		string codeToReturn;
		if (COUNTRY_CODES.TryGetValue(language, out codeToReturn))
		{
			return codeToReturn;
		}

		return COUNTRY_CODES[SystemLanguage.Unknown];
	}

	#region MonoBehaviour
	/// <summary>
	/// Passes only the delegate's method name to MonoBehaviour.Invoke, so the action must be a
	/// named method on this same behaviour. Calls with a string argument still bind to Unity's own
	/// Invoke.
	/// </summary>
	public static void Invoke(this MonoBehaviour monoBehaviour, System.Action task, float time)
	{
		monoBehaviour.Invoke(task.Method.Name, time);
	} 
	#endregion
}
