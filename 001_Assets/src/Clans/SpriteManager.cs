using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// The named sprites of the PvP and scavenge screens: the sprite list Mobile/Texture/PvP_Sprites, plus the sprites
// of the Images under a holder object when one is given.
public class SpriteManager
{
	public const string SPRITE_LIST_PATH = "Mobile/Texture/PvP_Sprites";

	private Dictionary<string, Sprite> m_kSprites = new Dictionary<string, Sprite>();

	public void LoadSprites(GameObject goHolder = null)
	{
		m_kSprites.Clear();
		foreach (Sprite sprite in Resources.LoadAll<Sprite>(SPRITE_LIST_PATH))
		{
			m_kSprites[sprite.name] = sprite;
		}
		if (goHolder != null)
		{
			foreach (Image image in goHolder.GetComponentsInChildren<Image>(true))
			{
				if (image.sprite != null)
				{
					m_kSprites[image.sprite.name] = image.sprite;
				}
			}
		}
	}

	public Sprite GetSprite(string strName)
	{
		Sprite sprite;
		if (!m_kSprites.TryGetValue(strName, out sprite))
		{
			Debug.LogWarning("SpriteManager: no sprite " + strName);
		}
		return sprite;
	}

	public Sprite GetPvPAccoladeSprite(int nAccoladeID)
	{
		return GetSprite("PvP_Accolade_" + nAccoladeID);
	}

	// the grade a scavenge mission was cleared with
	public Sprite GetScavengeRankSprite(int nRank)
	{
		return GetSprite("Scavenge_Rank_" + nRank);
	}

	// the survivor's portrait on the icon object
	public void SetSurvivorIcon(NkSoldierInfo solInfo, GameObject goIcon)
	{
		ItemTexture_UGUI texture = goIcon.GetComponent<ItemTexture_UGUI>();
		if (texture == null)
		{
			texture = goIcon.AddComponent<ItemTexture_UGUI>();
		}
		texture.SetSolImageTexture(UnityForms.eCharImageType.SMALL, solInfo.GetCharKind(), solInfo.GetRank());
	}
}
