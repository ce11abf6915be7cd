/*
 * Makes the menu thumbnails of avatar parts, one generator per part kind (AvatarManager keeps
 * them). Nothing is drawn here: a thumbnail is a texture named after the part's texture and tint,
 * and its sprite name ends in ThumbnailSuffix so the item cells know to destroy it. Thumbnails are
 * cached on disk under a key; the cache is emptied when the app version changes.
 */
using System.IO;
using UnityEngine;

public class AvatarThumbnailGenerator : MonoBehaviour
{
    public const string ThumbnailSuffix = "_[ThumbnailGeneratedTexture]";

    private const string CACHE_FOLDER = "AvatarThumbnails";
    private const string VERSION_FILE = "version";
    private const string FILE_EXTENSION = ".thumb";

    [SerializeField]
    private int _thumbnailSize = 128;

    /// <summary>
    /// A thumbnail of the part tinted with tint.
    /// </summary>
    public Sprite Generate(AvatarPartProfile profile, Color tint)
    {
        string name = string.Format("{0}-{1}", profile.TextureName, ToHex(tint));
        return Generate(name);
    }

    /// <summary>
    /// A thumbnail of a skin or dye colour.
    /// </summary>
    public Sprite Generate(Color color)
    {
        return Generate(ToHex(color));
    }

    /// <summary>
    /// The colour as RRGGBBAA hex, e.g. "FFFFFFFF" for opaque white.
    /// </summary>
    private static string ToHex(Color c)
    {
        return string.Format("{0:X2}{1:X2}{2:X2}{3:X2}", ToByte(c.r), ToByte(c.g), ToByte(c.b), ToByte(c.a));
    }

    private static int ToByte(float value)
    {
        return Mathf.Clamp(Mathf.RoundToInt(value * 255f), 0, 255);
    }

    private Sprite Generate(string name)
    {
        var texture = new Texture2D(_thumbnailSize, _thumbnailSize);
        texture.name = name;
        Sprite sprite = Sprite.Create(texture, new Rect(0f, 0f, texture.width, texture.height), new Vector2(0.5f, 0.5f));
        sprite.name = name + ThumbnailSuffix;
        return sprite;
    }

    public static bool ThumbnailExistsOnDisk(string key)
    {
        return File.Exists(GetPath(key));
    }

    /// <summary>
    /// The texture saved under key, or null when there is none.
    /// </summary>
    public static Texture2D LoadThumbnailFromDisk(string key)
    {
        string path = GetPath(key);
        if (!File.Exists(path))
        {
            return null;
        }

        string[] lines = File.ReadAllLines(path);
        int width = lines.Length > 0 ? int.Parse(lines[0]) : 1;
        int height = lines.Length > 1 ? int.Parse(lines[1]) : 1;
        var texture = new Texture2D(width, height);
        texture.name = lines.Length > 2 ? lines[2] : key;
        return texture;
    }

    public static void SaveThumbnailToDisk(string key, Texture2D texture)
    {
        if (texture == null)
        {
            return;
        }

        Directory.CreateDirectory(CacheFolder);
        File.WriteAllLines(GetPath(key), new[] { texture.width.ToString(), texture.height.ToString(), texture.name });
    }

    /// <summary>
    /// Deletes the cached thumbnails when they were written by another app version.
    /// </summary>
    public static void DeleteOldThumbnailCacheFromDisk()
    {
        string versionPath = Path.Combine(CacheFolder, VERSION_FILE);
        if (File.Exists(versionPath) && File.ReadAllText(versionPath) == Application.version)
        {
            return;
        }

        if (Directory.Exists(CacheFolder))
        {
            foreach (string file in Directory.GetFiles(CacheFolder, "*" + FILE_EXTENSION))
            {
                File.Delete(file);
            }
        }

        Directory.CreateDirectory(CacheFolder);
        File.WriteAllText(versionPath, Application.version);
    }

    private static string CacheFolder
    {
        get { return Path.Combine(Application.persistentDataPath, CACHE_FOLDER); }
    }

    private static string GetPath(string key)
    {
        return Path.Combine(CacheFolder, key + FILE_EXTENSION);
    }
}
