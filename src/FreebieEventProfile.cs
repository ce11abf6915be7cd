/*
 * Holds a free-gift event loaded from JSON: a per-language title table, an active flag and reward
 * ids; Title reads the table, so LoadFromJson must run first.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class FreebieEventProfile : Profile
{
  private Dictionary<string, string> _titleAllLang;

  public List<int> Rewards;

  public FreebieEventProfile()
  {
    this.ProfileId = -1;
  }

  public bool IsActive { get; protected set; }

  private string LangCode
  {
    get
    {
      string langCode = string.IsNullOrEmpty(LocalizationController.currentLanguage) ? LocalizationController.GetLanguageCode(LocalizationController.LanguageType.English).ToLower() : LocalizationController.currentLanguage.ToLower();
      Log.Ds("FreebieEvent", "LangCode:'{0}'", langCode);
      return langCode;
    }
  }

  public string Title
  {
    get
    {
      string langCode = LangCode;
      // Falls back to the lower-case English code when the current language has no entry; if
      // English is missing too, the indexer throws KeyNotFoundException.
      if (!_titleAllLang.ContainsKey(langCode))
        langCode = LocalizationController.GetLanguageCode(LocalizationController.LanguageType.English).ToLower();
      return _titleAllLang[langCode];
    }
  }

  public override bool LoadFromJson(JSONObject rootNode)
  {
    _titleAllLang = rootNode.GetObjectField("title", JSONObject.Type.NULL).ToDictionary();
    // A missing isActive field counts as active.
    IsActive = rootNode.GetBoolField("isActive", true);
    Rewards = new List<int>();
    foreach (JSONObject jsonObject in rootNode.GetObjectField("rewards", JSONObject.Type.ARRAY).list)
      Rewards.Add((int) jsonObject.i);
    return base.LoadFromJson(rootNode);
  }
}
