/*
 * Builds one avatar on a Spine skeleton from the parts in an AvatarState. SetProfile keeps a copy
 * of the state and flags which part textures changed; RefreshAppearance then rebuilds a single
 * combined skin, tints its slots and swaps in a combined texture. The renderer stays hidden from
 * Awake until a non-null profile is set. Awake must run before SetProfile, because SetProfile
 * writes to the renderer and to the flag array. The skeleton is fetched in Start and again before
 * each skin rebuild. Only material index 0 is ever overridden, keyed by the renderer's original
 * shared material.
 */
using Cheftown2;
using JetBrains.Annotations;
using Spine;
using Spine.Unity;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// SpineAvatar allows us to build avatars from a combination of Spine sprite skins.
/// Users can set which skins they want for each part of the avatar.
/// </summary>
[UsedImplicitly]
public class SpineAvatar : SubscribingMonoBehaviour
{
	/// <summary>
	/// The three suffixes never overlap as end-of-name tests: a slot ending in "_tint2" or "_tint3"
	/// does not end in "_tint", so each slot is coloured by at most one of them.
	/// </summary>
	private const string SUFFIX_TINT = "_tint";
	private const string SUFFIX_TINT_SECONDARY = "_tint2";
	private const string SUFFIX_TINT_TERTIARY = "_tint3";

	/// <summary>
	/// Used as the hair style forced under a hat and, plus one (4), as the divisor that folds hair
	/// ids into styles 0 to 3.
	/// </summary>
	private const int DEFAULT_HAT_HAIR = 3;

	private SkeletonAnimator _skeletonAnimator;
	private SkeletonAnimation _skeletonAnimation;
	private Skeleton _skeleton;

	private Renderer _renderer;
	/// <summary>
	/// Parallel to the renderer's shared materials: keys hold the originals and serve as lookup
	/// keys in CustomMaterialOverride, while overrides hold per-instance copies that can be
	/// retextured without touching the shared assets.
	/// </summary>
	private Material[] _materialKeys;
	private Material[] _materialOverrides;
	private Texture[] _textureOverrides;
	private AvatarState _previousData;
	private AvatarState _avatarData;
	/// <summary>
	/// Slot name to part type. It is cleared before every rebuild and filled only by CombineSkins.
	/// </summary>
	private Dictionary<string, AvatarPartType> _partColorMap;
	/// <summary>
	/// One flag per AvatarPartType, indexed by its int value, telling the texture combiner which
	/// part textures need reprocessing.
	/// </summary>
	private bool[] _pendingTextureChange = new bool[(int)AvatarPartType.NumPartTypes];

	public bool IsInitialized
	{
		get
		{
			return _avatarData != null;
		}
	}

	private void Awake()
	{
		_skeletonAnimation = this.GetComponent<SkeletonAnimation>();
		_skeletonAnimator = this.GetComponent<SkeletonAnimator>();
		_renderer = GetComponent<Renderer>();
		// Kept hidden so no unconfigured avatar is drawn; SetProfile turns it back on once data
		// exists.
		_renderer.enabled = false;

		ResetPartColorMap();
		// This relies heavily on material index order -- see also TextureCombiner and AvatarTextureProcessor
		SetMaterialKeys();
	}

	private void Start()
	{
		LoadSkeleton();
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		// The material copies and a combined RenderTexture belong to this avatar alone.
		if (_materialOverrides[0].mainTexture is RenderTexture)
			Destroy(_materialOverrides[0].mainTexture);
		foreach (Material material in _materialOverrides)
			Destroy(material);
	}

	private void LoadSkeleton()
	{
		// If both components are present, the animator's skeleton wins.
		if (_skeletonAnimator != null)
			_skeleton = _skeletonAnimator.skeleton;
		else if (_skeletonAnimation != null)
			_skeleton = _skeletonAnimation.skeleton;
	}

	private void SetMaterialKeys()
	{
		_materialKeys = new Material[_renderer.sharedMaterials.Length];
		_materialOverrides = new Material[_renderer.sharedMaterials.Length];
		for (int i = 0; i < _renderer.sharedMaterials.Length; i++)
		{
			Material material = _renderer.sharedMaterials[i];
			_materialKeys[i] = material;
			// new Material copies the shared material, so the texture changes in SetTexture affect
			// only this avatar.
			_materialOverrides[i] = new Material(material);
		}
	}

	/// <summary>
	/// Sets the profile data for this avatar.
	/// This method should be called before setting any Renderer state changes that would potentially 
	/// trigger the `Awake` method -- such as `GetComponent`
	/// </summary>
	/// <param name="avatarData"></param>
	public void SetProfile(AvatarState avatarData)
	{
		// A null profile keeps no previous data, so the flags below read no parts of it.
		_previousData = avatarData != null ? _avatarData : null;
		// Stored as a fresh AvatarState.Create copy, so later edits to the caller's object reach
		// this avatar only through another SetProfile call.
		_avatarData = avatarData != null ? AvatarState.Create(avatarData) : null;
		// On the first profile every flag is true. After that the body is never flagged, outfit
		// and eyes are flagged only when their texture name changes, and hair is also flagged when
		// WearsHat flips; for example, putting on a hat with the same hair texture still flags
		// Hair.
		_pendingTextureChange[(int)AvatarPartType.Body] = _previousData == null;
		_pendingTextureChange[(int)AvatarPartType.Outfit] = _previousData != null && _previousData.Outfit.TextureName != _avatarData.Outfit.TextureName || _previousData == null;
		_pendingTextureChange[(int)AvatarPartType.Hair] = (_previousData != null && (_avatarData.WearsHat != _previousData.WearsHat || _previousData.Hair.TextureName != _avatarData.Hair.TextureName)) || _previousData == null;
		_pendingTextureChange[(int)AvatarPartType.Eyes] = _previousData != null && _previousData.Eyes.TextureName != _avatarData.Eyes.TextureName || _previousData == null;

		// Null data leaves the avatar hidden.
		_renderer.enabled = IsInitialized;
	}

	public void RefreshAppearance()
	{
		// Without a profile there is nothing to build, so appearance stays as it was.
		if (_avatarData == null)
		{
			return;
		}
		// Clearing the map first keeps slots from a previous outfit from keeping a stale part
		// type.
		ResetPartColorMap();
		CombineSkins();
		ChangeTextures();
	}

	private void ResetPartColorMap()
	{
		if (_partColorMap == null)
		{
			_partColorMap = new Dictionary<string, AvatarPartType>();
		}
		_partColorMap.Clear();
	}

	private void CombineSkins()
	{
		// Fetched again so the rebuild works even when RefreshAppearance runs before Start.
		LoadSkeleton();

		// This relies on there being only one outfit skin per profile -- the system does support grouped clothing/outfits (ex outfit_001 , outfit_021)
		// The skins are loaded by appending the ID to a consistent prefix, so `outfit_021` becomes our outfit prefix, and to generate the skin name we add the skin ID, 
		// so "outfit_" becomes "outfit_021", then "outfit_040" etc

		string[] outfitArray = new string[_avatarData.Outfit.SkinIds.Length];

		for (int i = 0; i < outfitArray.Length; i++)
		{
			int bucketedOutfitId = _avatarData.Outfit.SkinIds[i];
			// D3 zero-pads to three digits: id 21 gives "outfit_021" and id 5 gives "outfit_005".
			string bucketedOutfitName = string.Format("outfit_{0:D3}", bucketedOutfitId);
			outfitArray[i] = bucketedOutfitName;
		}

		// Rather than process the skin's id, which is unbounded, we want to convert the skinID into a value in the range (0,3)
		string hairKey = string.Format("hair_{0:D3}", _avatarData.Hair.SkinIds[0] % (DEFAULT_HAT_HAIR + 1));

		// If we want to wear a hat we want to use a default hair style, so we save the raw hair ID above and then override its value here if needed
		if (_avatarData.WearsHat && _avatarData.Hair.SkinIds[0] / (DEFAULT_HAT_HAIR + 1) > 0)
			hairKey = string.Format("hair_{0:D3}", DEFAULT_HAT_HAIR);

		// For the hair key above, id 6 gives 6 % 4 = 2, so "hair_002"; with a hat, 6 / 4 = 1 > 0
		// switches it to "hair_003", while id 2 (2 / 4 = 0) keeps "hair_002" even under a hat. Eye
		// ids are used unfolded.
		string eyesKey = string.Format("eyes_{0:D3}", _avatarData.Eyes.SkinIds[0]);

		// It currently only supports one style of skin for the body
		string bodyKey = string.Format("skin_{0:D3}", 0);

		// Matching against skeleton skins is by exact name, so a formatted name with no skin in
		// the skeleton data adds no attachments.
		List<string> combinedAvatarSkinNames = new List<string>();
		combinedAvatarSkinNames.AddRange(outfitArray);
		combinedAvatarSkinNames.Add(hairKey);
		combinedAvatarSkinNames.Add(eyesKey);
		combinedAvatarSkinNames.Add(bodyKey);

		// The combined skin starts empty and only receives attachments from skins whose names are
		// in the list above.
		Skin combinedAvatarSkin = new Skin("combined");

		// Spine stores the attachments in a flat list of skins, so we need to look at every single skin and build a subset of attachments for our avatar
		foreach (Skin skin in this._skeleton.data.Skins)
		{
			if (!combinedAvatarSkinNames.Contains(skin.Name))
				continue;
			
			foreach (Skin.AttachmentKeyTuple key in skin.Attachments.Keys)
			{
				combinedAvatarSkin.AddAttachment(key.slotIndex, key.name, skin.Attachments[key]);

				// We have to find the part the skin relates to, so we can set the tints for each part correctly
				Slot boneSlot = _skeleton.Slots.Items[key.slotIndex];
				// Every colour defaults to white, so a tint slot that the branches below leave
				// alone draws untinted; this covers all outfit slots and the body's secondary
				// tint.
				Color primaryColor = Color.white;
				Color secondaryColor = Color.white;
				Color tertiaryColor = Color.white;

				if (skin.Name == hairKey)
				{
					_partColorMap[boneSlot.data.Name] = AvatarPartType.Hair;
					primaryColor = _avatarData.HairColor.Color;
				}
				else if (skin.Name == eyesKey)
				{
					_partColorMap[boneSlot.data.Name] = AvatarPartType.Eyes;
					primaryColor = _avatarData.EyeColor.Color;
					secondaryColor = _avatarData.HairColor.Color;
				}
				else if (outfitArray.Contains(skin.Name))
				{
					_partColorMap[boneSlot.data.Name] = AvatarPartType.Outfit;
					//Bones sometimes only have one tint
				}
				else 
				{
					// Any selected skin that is not hair, eyes or outfit is the body skin built
					// from bodyKey.
					_partColorMap[boneSlot.data.Name] = AvatarPartType.Body;
					primaryColor = _avatarData.Skin.Color;
					tertiaryColor = _avatarData.Skin.Color;
				}

				string boneName = boneSlot.data.Name;

				// Only slots whose names carry one of the tint suffixes are recoloured; other
				// slots keep their current colour.
				if (boneName.EndsWith(SUFFIX_TINT))
					boneSlot.SetColor(primaryColor);

				if (boneName.EndsWith(SUFFIX_TINT_SECONDARY))
					boneSlot.SetColor(secondaryColor);

				if (boneName.EndsWith(SUFFIX_TINT_TERTIARY))
					boneSlot.SetColor(tertiaryColor);
			}
		}
		// Applies the assembled attachments in one step.
		_skeleton.SetNewSkin(combinedAvatarSkin);
	}
	
	private void ChangeTextures()
	{
		// The current texture is passed so the combiner can build on it when only some parts are
		// flagged.
		Texture currentTexture = _materialOverrides[0].mainTexture;
		// When this returns false, the current texture is left in place.
		if (AvatarManager.Instance.TextureCombiner.GetTextureForAvatar(_avatarData, currentTexture, _pendingTextureChange, out Texture combinedTexture))
			SetTexture(combinedTexture);
	}


	public void SetTexture(Texture texture)
	{
		Log.Ds("SA", "SET TEXTURE: [{0}]", texture);
		// A RenderTexture from an earlier combine is destroyed before it is replaced, so repeated
		// refreshes do not keep the old ones alive.
		if (_materialOverrides[0].mainTexture is RenderTexture)
		{
			DestroyImmediate(_materialOverrides[0].mainTexture, true);
		}
		_materialOverrides[0].SetTexture("_MainTex", texture);

		// The override is registered on whichever Spine component exists, preferring
		// SkeletonAnimation.
		if (_skeletonAnimation != null)
		{
			_skeletonAnimation.CustomMaterialOverride[_materialKeys[0]] = _materialOverrides[0];
		}
		else if (_skeletonAnimator != null)
		{
			_skeletonAnimator.CustomMaterialOverride[_materialKeys[0]] = _materialOverrides[0];
		}
	}
}
