using System.IO;
using UnityEngine;

/// <summary>
/// Keeps the offer views downloaded to the device; DeletePrefabs removes them.
/// </summary>
public static class OfferController
{
	public static string PrefabFolder { get { return Path.Combine(Application.persistentDataPath, "Offers"); } }

	public static void DeletePrefabs()
	{
		if (Directory.Exists(PrefabFolder))
		{
			Directory.Delete(PrefabFolder, true);
		}
	}
}
