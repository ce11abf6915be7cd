/*
 * Combines the textures of an avatar's parts into the one texture its Spine skeleton draws with.
 * Nothing is drawn here: the combined texture is named after the part textures it is made of, one
 * slot per AvatarPartType, and a part not flagged as changed keeps its slot from the current
 * texture.
 */
using UnityEngine;

public class AvatarTextureCombine : MonoBehaviour
{
    private const string NAME_PREFIX = "AvatarTexture";
    private const char SEPARATOR = '|';

    [SerializeField]
    private int _textureSize = 1024;

    /// <summary>
    /// Makes the combined texture for avatar when any part is flagged in changedParts (indexed by
    /// AvatarPartType). Returns false, leaving combined null, when nothing changed or the avatar is
    /// incomplete.
    /// </summary>
    public bool GetTextureForAvatar(AvatarState avatar, Texture current, bool[] changedParts, out Texture combined)
    {
        combined = null;
        if (avatar == null || !avatar.IsValid || changedParts == null || System.Array.IndexOf(changedParts, true) < 0)
        {
            return false;
        }

        string[] slots = ReadSlots(current);
        for (int i = 0; i < slots.Length; i++)
        {
            if (i < changedParts.Length && changedParts[i])
            {
                slots[i] = PartTextureName(avatar, (AvatarPartType)i);
            }
        }

        var texture = new Texture2D(_textureSize, _textureSize);
        texture.name = NAME_PREFIX + SEPARATOR + string.Join(SEPARATOR.ToString(), slots);
        combined = texture;
        return true;
    }

    /// <summary>
    /// The part slots kept in a combined texture's name; empty slots for any other texture.
    /// </summary>
    private static string[] ReadSlots(Texture current)
    {
        int count = System.Enum.GetValues(typeof(AvatarPartType)).Length;
        var slots = new string[count];
        for (int i = 0; i < count; i++)
        {
            slots[i] = string.Empty;
        }

        if (current != null && current.name != null && current.name.StartsWith(NAME_PREFIX + SEPARATOR))
        {
            string[] parts = current.name.Substring(NAME_PREFIX.Length + 1).Split(SEPARATOR);
            for (int i = 0; i < count && i < parts.Length; i++)
            {
                slots[i] = parts[i];
            }
        }
        return slots;
    }

    private static string PartTextureName(AvatarState avatar, AvatarPartType type)
    {
        switch (type)
        {
            case AvatarPartType.Body:
                return "Skin" + avatar.Skin.ProfileId;
            case AvatarPartType.Outfit:
                return avatar.Outfit.TextureName;
            case AvatarPartType.Hair:
                return avatar.Hair.TextureName;
            case AvatarPartType.Eyes:
                return avatar.Eyes.TextureName;
            default:
                return string.Empty;
        }
    }
}
