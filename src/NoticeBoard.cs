/*
 * Keeps one announcement's per-language title and text, its reward, and an optional start version
 * and date. Both the one-language constructor and LoadFromJson pass their values to SetData, which
 * replaces all the fields together. Title and Description read the current language and fall back
 * to English. StartTrigger works out the trigger kind from which start fields are set, and
 * DownloadImage fetches a picture on its own.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NoticeBoard : Profile
{
	/// <summary>
	/// Stores each string as an English-only entry, so Title and Description return it whatever the
	/// current language is.
	/// </summary>
	public NoticeBoard(string title, string description, ResourceDictionary reward, string startVersion = null, double startDate = 0.0)
	{
		this.SetData(new Dictionary<string, string>
		{
			{
				"en",
				title
			}
		}, new Dictionary<string, string>
		{
			{
				"en",
				description
			}
		}, reward, startVersion, startDate, true);
	}

	public NoticeBoard()
	{
	}

	/// <summary>
	/// Lowercases the current language, or English when none is set, so it matches lowercase
	/// dictionary keys.
	/// </summary>
	private string LangCode
	{
		get
		{
			string langCode = (!string.IsNullOrEmpty(LocalizationController.currentLanguage)) ? LocalizationController.currentLanguage.ToLower() : LocalizationController.GetLanguageCode(LocalizationController.LanguageType.English).ToLower();
			Log.Ds("NoticeBoard", "LangCode:'{0}'", langCode);
			return langCode;
		}
	}

	public string Title
	{
		get
		{
			string langCode = this.LangCode;
			// Falls back to English when the language has no entry; if English is also missing,
			// the dictionary indexer throws.
			if (!this._titleAllLang.ContainsKey(langCode))
			{
				langCode = LocalizationController.GetLanguageCode(LocalizationController.LanguageType.English).ToLower();
			}
			return this._titleAllLang[langCode];
		}
	}

	public string Description
	{
		get
		{
			string langCode = this.LangCode;
			if (!this._descriptionAllLang.ContainsKey(langCode))
			{
				langCode = LocalizationController.GetLanguageCode(LocalizationController.LanguageType.English).ToLower();
			}
			return this._descriptionAllLang[langCode];
		}
	}

	public bool IsActive { get; private set; }

	public NoticeBoard.StartTriggerType StartTrigger
	{
		get
		{
			bool hasVersion = false;
			bool hasDate = false;
			// An empty version counts as unset, which matches the empty-string default used in
			// LoadFromJson, and a date counts only when it is above zero; for example, a version
			// with date 0.0 gives Version.
			if (!string.IsNullOrEmpty(this.StartVersion))
			{
				hasVersion = true;
			}
			if (this.StartDate > 0.0)
			{
				hasDate = true;
			}
			if (hasVersion && hasDate)
			{
				return NoticeBoard.StartTriggerType.VersionAndDate;
			}
			if (hasVersion)
			{
				return NoticeBoard.StartTriggerType.Version;
			}
			if (hasDate)
			{
				return NoticeBoard.StartTriggerType.Date;
			}
			return NoticeBoard.StartTriggerType.Invalid;
		}
	}

	public override bool LoadFromJson(JSONObject noticeBoardJson)
	{
		Log.Ds("NoticeBoard", "LoadFromJson: '{0}'", noticeBoardJson.Print(true));
		Dictionary<string, string> titles = noticeBoardJson.GetObjectField("title", JSONObject.Type.NULL).ToDictionary();
		Dictionary<string, string> descriptions = noticeBoardJson.GetObjectField("description", JSONObject.Type.NULL).ToDictionary();
		string startVersion = noticeBoardJson.GetStringField("startVersion", string.Empty);
		double startDate = noticeBoardJson.GetDoubleField("startDate", 0.0);
		ResourceDictionary reward = new ResourceDictionary(noticeBoardJson.GetObjectField("reward", JSONObject.Type.NULL));
		// If the isActive field is missing, the notice stays active.
		bool isActive = noticeBoardJson.GetBoolField("isActive", true);
		// Sets this object's fields before the base class loads its own data.
		this.SetData(titles, descriptions, reward, startVersion, startDate, isActive);
		return base.LoadFromJson(noticeBoardJson);
	}

	private void SetData(Dictionary<string, string> titles, Dictionary<string, string> descriptions, ResourceDictionary reward, string startVersion = null, double startDate = 0.0, bool isActive = true)
	{
		Log.Ds("NoticeBoard", "SetData");
		this._titleAllLang = titles;
		this._descriptionAllLang = descriptions;
		this.StartVersion = startVersion;
		this.StartDate = startDate;
		this.Reward = reward;
		this.IsActive = isActive;
	}

	/// <summary>
	/// This is a coroutine and must be run with StartCoroutine; the callback fires only after the
	/// download finishes.
	/// </summary>
	public IEnumerator DownloadImage(string url, Action<Texture2D> setterCallback)
	{
		using (WWW www = new WWW(url))
		{
			yield return www;
			setterCallback(www.texture);
		}
	}

	private Dictionary<string, string> _titleAllLang;

	private Dictionary<string, string> _descriptionAllLang;

	public double StartDate;

	public string StartVersion;

	public ResourceDictionary Reward;

	public enum StartTriggerType
	{
		Invalid,
		Version,
		Date,
		VersionAndDate
	}
}
