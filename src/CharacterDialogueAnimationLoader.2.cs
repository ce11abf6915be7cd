using System;
using System.Collections.Generic;
using UnityEngine;
using Rabbit;


/// <summary>
/// Loads the data from the json file that stores information
/// about the animation sets for characters.
/// </summary>
public class CharacterDialogueAnimationLoader
{
    /// <summary>
    /// Path to the json asset file that stores the character animation sets.
    /// </summary>
    const string CHARACTER_ANIMATION_SETS_PATH = "Tutorial/characterAnimationSets";

    /// <summary>
    /// Load the character animation data from a JSON file.
    /// </summary>
    /// <returns></returns>
    static public List<CharacterDialogueAnimationSet> LoadCharacterDialogueAnimationsFromJSON()
    {
        // Load the resource with the default resource loading method.
        // Character progression values may not depend on the asset bundles as it
        // is used during the loading process to remind players of what was going on so
        // the file is loaded immediately from theh same asset bundle as all other
        // common resources.
        var jsonFile = NanoResources.Load<TextAsset>(CHARACTER_ANIMATION_SETS_PATH);

        // Parse the json contents.
        var jsonRoot     = JSONObject.Create(jsonFile.text);
        // The expected shape is { "animations": { character: { setName: [ { "name", "loop" }, ...
        // ] } } }. Each character key yields one set.
        var jsonChars    = jsonRoot.GetObjectField("animations", JSONObject.Type.OBJECT);
        var animationSets = new List<CharacterDialogueAnimationSet>();
        // The output follows the order of jsonChars.keys; an empty "animations" object gives an
        // empty list.
        foreach (var charName in jsonChars.keys)
        {
            // Get the character object.
            var jsonChar = jsonChars.GetObjectField(charName, JSONObject.Type.OBJECT);

            // Each leaf of the json object represents one animation set.
            var animSet = LoadCharaacterAnimationSetForCharacter(charName, jsonChar);
            animationSets.Add(animSet);
        }
        
        return animationSets;
    }

    static Log _logger = Log.GetLogger("CDA", Color.magenta);

    /// Loads all the animation sets that a single character has.
    static private CharacterDialogueAnimationSet LoadCharaacterAnimationSetForCharacter(string charName, JSONObject jsonCharacter)
    {
        var setData = new CharacterDialogueAnimationSet(charName);

        // Read each dialogue animation set.
        foreach (string animSetName in jsonCharacter.keys)
        {
            // Read the list of animations in this set.
            var jsonAnimList     = jsonCharacter.GetObjectField(animSetName, JSONObject.Type.ARRAY);
            // The array's entry order is kept, so index positions match the JSON.
            var jsonAnimDataList = new List<SpineUIAnimationData>();
            foreach (var jsonAnim in jsonAnimList.list)
            {
                // A missing "name" gives an empty string and a missing "loop" gives false; such
                // entries are still added.
                var animName = jsonAnim.GetStringField("name", string.Empty);
                var animLoop = jsonAnim.GetBoolField("loop", false);
                var animData = new SpineUIAnimationData(animName, animLoop);
                jsonAnimDataList.Add(animData);
            }

            // Set the list of animations for this type of set.
            setData.AnimationSets.Add(animSetName, jsonAnimDataList);
        }
    
        return setData;
    }
}

/// <summary>
/// Represents data about a set of animations for a single character.
/// This may be some animations for the default idle, or intro, or a weird happy bounce.
/// </summary>
public struct CharacterDialogueAnimationSet
{
    /// <summary>
    /// A default(CharacterDialogueAnimationSet) has a null AnimationSets, so build it through this
    /// constructor. Copies of the struct share one dictionary.
    /// </summary>
    public CharacterDialogueAnimationSet(string characterName)
    {
        CharacterName = characterName;
        AnimationSets = new Dictionary<string, List<SpineUIAnimationData>>();
    }

    /// The name of the character. This is used in the JSON to load the right character.
    public string CharacterName;

    /// A dictionary of an animation type, to a list of animations that can be played.
    /// Each animation set may not have spaces or be blank -- the space is delimiter.
    /// Each string may contain multiple animation sets.
    /// (e.g. "IdleAnimSet WaveoffAnimSet")
    public Dictionary<string, List<SpineUIAnimationData>> AnimationSets;
}
