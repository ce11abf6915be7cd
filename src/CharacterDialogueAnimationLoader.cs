/*
 * Reads the tutorial's character animation JSON from resources and turns it into one
 * CharacterDialogueAnimationSet per character. Each set maps animation set names to ordered lists
 * of tracks, and each track is a name plus a loop flag. The loader is stateless and builds fresh
 * lists on every call.
 */
using Cheftown2;
using System.Collections.Generic;
using UnityEngine;

public class CharacterDialogueAnimationLoader
{
    private const string CHARACTER_ANIMATION_SETS_PATH = "Tutorial/characterAnimationSets";
    private static Log _logger = Log.GetLogger("CDA", Color.magenta);

    public static List<CharacterDialogueAnimationSet> LoadCharacterDialogueAnimationsFromJSON()
    {
        TextAsset jsonFile = NanoResources.Load<TextAsset>(CHARACTER_ANIMATION_SETS_PATH);
        JSONObject rootNode = JSONObject.Create(jsonFile.text, -2, false, false);
        // Expected shape: {"animations": {character: {setName: [{"name": ..., "loop": ...},
        // ...]}}}. Characters are returned in the order of the keys under "animations".
        JSONObject jsonAnimations = rootNode.GetObjectField("animations", JSONObject.Type.OBJECT);

        List<CharacterDialogueAnimationSet> characterDialogueAnimationSets = new List<CharacterDialogueAnimationSet>();
        foreach (string characterName in jsonAnimations.keys)
        {
            JSONObject jsonCharacter = jsonAnimations.GetObjectField(characterName, JSONObject.Type.OBJECT);
            CharacterDialogueAnimationSet characterDialogueAnimationSet = LoadCharacterAnimationSetForCharacter(characterName, jsonCharacter);
            characterDialogueAnimationSets.Add(characterDialogueAnimationSet);
        }
        return characterDialogueAnimationSets;
    }

    private static CharacterDialogueAnimationSet LoadCharacterAnimationSetForCharacter(string charName, JSONObject jsonCharacter)
    {
        CharacterDialogueAnimationSet characterSet = new CharacterDialogueAnimationSet(charName);
        foreach (string animSetName in jsonCharacter.keys)
        {
            JSONObject jsonAnimationSet = jsonCharacter.GetObjectField(animSetName, JSONObject.Type.ARRAY);
            List<SpineUIAnimationData> trackList = new List<SpineUIAnimationData>();
            foreach (JSONObject track in jsonAnimationSet.list)
            {
                // A track without a name gets an empty string, and one without loop does not loop.
                string name = track.GetStringField("name", string.Empty);
                bool loop = track.GetBoolField("loop", false);
                trackList.Add(new SpineUIAnimationData(name, loop));
            }
            // Dictionary.Add throws an ArgumentException if a set name appears twice for the same
            // character.
            characterSet.AnimationSets.Add(animSetName, trackList);
        }
        return characterSet;
    }
}

/// <summary>
/// Because AnimationSets is a reference type, copies of this struct share one dictionary.
/// </summary>
public struct CharacterDialogueAnimationSet
{
    public string CharacterName;
    public Dictionary<string, List<SpineUIAnimationData>> AnimationSets;

    public CharacterDialogueAnimationSet(string characterName)
    {
        CharacterName = characterName;
        // Only this constructor creates the dictionary; default(CharacterDialogueAnimationSet)
        // leaves AnimationSets null.
        AnimationSets = new Dictionary<string, List<SpineUIAnimationData>>();
    }
}
