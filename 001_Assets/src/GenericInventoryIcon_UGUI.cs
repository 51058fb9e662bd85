/*
 * Builds an inventory slot icon under a caller-given parent by clearing what the parent held,
 * instantiating the InventoryIcon prefab and caching its parts by child name. Each public
 * InitIconFromData overload runs InitComponents and then TurnOffDetails before filling the
 * portrait, so every call starts from a fresh prefab with its detail badges hidden. The item
 * overloads look up the item type through ItemManager and pass on to InitIconFromDataIfItem, which
 * fills the amount label and the header. The soldier overload finds the soldier among the user's
 * own soldiers and fills the class and rank badges. The cached fields are shared state, reassigned
 * from the new prefab on each init.
 */
using UnityEngine;
using UnityEngine.UI;

public class GenericInventoryIcon_UGUI : MonoBehaviour
{
	GameObject			objCard;
	Text				txtName;
	Text				txtAmount;
	GameObject			goPortrait;
	GameObject			goPortraitBorder;
	GameObject			goSurvivorDetails;
	GameObject			goWeaponDetails;


	/// <summary>
	/// Cached by InitComponents from the prefab child with the matching name; a field whose named
	/// child is absent keeps its earlier value.
	/// </summary>
	Image				imgCardCover;
	Image				imgRankSur;
	Image				imgClassSur;
	Image				imgRankWpn;
	Image				imgClassWpn;
	Image				imgQualityWpn;
	Image				imgSchematic;
	Image				imgRecipe;
	Image				imgSoftCurrency;

	//	Functions
	void				InitComponents( GameObject goParent )
	{
		// Passing true includes inactive descendants, so hidden leftovers from an earlier icon are
		// destroyed as well.
		Transform[]		children = goParent.GetComponentsInChildren<Transform>( true );		//	0	:	goParent
		foreach( Transform tf in children )
		{
			if( tf.gameObject == goParent )		//	goParent가 가지고 있는 background는 안 지워야지
			{
				Image imgParent = goParent.GetComponent<Image>();
				if( imgParent != null )
				{
					imgParent.enabled = false;

				}
			}
			else
			{
				// Unity's Destroy takes effect at the end of the frame, so the old children still
				// exist during this call; the name search below starts from the new prefab, so it
				// cannot pick them up.
				GameObject.Destroy( tf.gameObject );
			}
		}

		GameObject	goIconPrefab = NrTSingleton<FormsManager_UGUI>.Instance.CreateUIFromResource( "Mobile/DLG_UGUI/Main/InventoryIcon", FormLayer_UGUI.MAIN );
		// Passing false keeps the prefab's local position, rotation and scale under the new parent
		// instead of preserving its world placement.
		goIconPrefab.transform.SetParent( goParent.transform, false );

		children = goIconPrefab.GetComponentsInChildren<Transform>( true );

		foreach( Transform tf in children )
		{
			// Matching is by exact child name; if two children share a name, the later one in
			// hierarchy order overwrites the earlier match.
			switch( tf.name )
			{
			case "Cover"		: imgCardCover			= tf.GetComponent<Image>();
				break;
			case "img_rank_sur"	: imgRankSur			= tf.GetComponent<Image>();
				break;
			case "img_class_sur": imgClassSur			= tf.GetComponent<Image>();
				break;
			case "img_rank_wpn"	: imgRankWpn			= tf.GetComponent<Image>();
				break;
			case "img_class_wpn": imgClassWpn			= tf.GetComponent<Image>();
				break;
			case "img_quality_wpn": imgQualityWpn		= tf.GetComponent<Image>();
				break;
			case "Header_txt"	: txtName				= tf.GetComponent<Text>();
				break;
			case "txt_amount"	: txtAmount				= tf.GetComponent<Text>();
				break;
			case "Portrait"		: goPortrait			= tf.gameObject;
				break;
			case "Portrait border": goPortraitBorder	= tf.gameObject;
				break;
			case "Schematic"	: imgSchematic			= tf.GetComponent<Image>();
				break;
			case "Recipe"		: imgRecipe				= tf.GetComponent<Image>();
				break;
			case "SoftCurrency"	: imgSoftCurrency		= tf.GetComponent<Image>();
				break;
			case "survivor"		: goSurvivorDetails		= tf.gameObject;
				break;
			case "weapon"		: goWeaponDetails		= tf.gameObject;
				break;
			}
		}

		// Badges start hidden; the survivor ones are turned back on only in
		// InitIconFromDataIfSoldier.
		if( imgRankSur != null )
		{
			imgRankSur.gameObject.SetActive( false );
		}

		if( imgClassSur != null )
		{
			imgClassSur.gameObject.SetActive( false );
		}

		if( imgRankWpn != null )
		{
			imgRankWpn.gameObject.SetActive( false );
		}

		if( imgClassWpn != null )
		{
			imgClassWpn.gameObject.SetActive( false );
		}

		if( imgQualityWpn != null )
		{
			imgQualityWpn.gameObject.SetActive( false );
		}

		if ( goPortrait != null )
		{
			// The texture component is added to each fresh prefab, and the InitIconFromData
			// methods fetch it with GetComponent, so InitComponents must run before them.
			ItemTexture_UGUI itemFrame = goPortrait.AddComponent<ItemTexture_UGUI>();
			itemFrame.ClearGraphicComponents ();
		}

		if( goPortraitBorder != null )
		{
			goPortraitBorder.SetActive( false );
		}
	}

	/// <summary>
	/// Acts on the current prefab only; a later InitIconFromData builds a new prefab, so call this
	/// afterwards.
	/// </summary>
	public void			SetHeaderTextActive( bool bActive )
	{
		if( txtName != null )
			txtName.gameObject.SetActive( bActive );
	}

	public void			SetPortraitBorderActive( bool bActive )
	{
		if( goPortraitBorder != null )
			goPortraitBorder.SetActive( bActive );
	}

	/// <summary>
	/// The portrait is set from the item's unique id here, and InitIconFromDataIfItem sets it again
	/// along with the labels.
	/// </summary>
	public void			InitIconFromData( GameObject goParent, GAME.ITEM item, int amount = 1 )
	{
		InitComponents( goParent );
		TurnOffDetails();

		if ( goPortrait != null )
		{
			goPortrait.SetActive( true );
			ItemTexture_UGUI frame = goPortrait.GetComponent<ItemTexture_UGUI>();
            frame.SetTextureItem(item.m_nItemUnique);
        }

		GAME.eITEM_TYPE itemType = NrTSingleton<ItemManager>.Instance.GetItemTypeByItemUnique( item.m_nItemUnique );

		InitIconFromDataIfItem( item.m_nItemUnique, itemType, amount );
	}
	
	public void			InitIconFromData( GameObject goParent, GAME.SOLDIER_INFO solInfo )
	{
		InitComponents( goParent );
		TurnOffDetails();

		if ( goPortrait != null ) {
			goPortrait.SetActive( true );

			ItemTexture_UGUI frame = goPortrait.GetComponent<ItemTexture_UGUI>();
			frame.SetSolImageTexture(UnityForms.eCharImageType.SMALL, solInfo.CharKind, (int)solInfo.Rank);
			// The border is turned on here, unlike the item paths.
			goPortraitBorder.SetActive( true );
		}


		InitIconFromDataIfSoldier ( solInfo );
	}

	/// <summary>
	/// Same flow as the item overload, but it takes the unique id directly.
	/// </summary>
	public void			InitIconFromData( GameObject goParent, int itemUniqueID, int amount = 1 )
	{
		InitComponents( goParent );
		TurnOffDetails();

		if ( goPortrait != null )
		{
			goPortrait.SetActive( true );
			ItemTexture_UGUI frame = goPortrait.GetComponent<ItemTexture_UGUI>();
			frame.SetTextureItem( itemUniqueID );
		}
		GAME.eITEM_TYPE itemType = NrTSingleton<ItemManager>.Instance.GetItemTypeByItemUnique( itemUniqueID );

		InitIconFromDataIfItem( itemUniqueID, itemType, amount );
	}

	/// <summary>
	/// The amount label shows TextHelper.Display(amount) only for a positive amount: the default of
	/// 1 shows it, and 0 hides it. The food id hides the portrait and shows the soft currency image
	/// instead.
	/// </summary>
	void				InitIconFromDataIfItem( int itemUnique, GAME.eITEM_TYPE itemType, int amount = 1 )
	{
        if ( itemUnique == 78007 )		//	Food
		{
			goPortrait.SetActive( false );
			txtName.text = "Food";
			txtAmount.text = TextHelper.Display( amount );
			txtAmount.gameObject.SetActive( amount > 0 );
			imgSoftCurrency.gameObject.SetActive( true );
		}
		else
		{
			ItemTexture_UGUI itemframe = goPortrait.GetComponent<ItemTexture_UGUI>();
			itemframe.SetTextureItem( itemUnique );

			txtAmount.text = TextHelper.Display( amount );
			txtAmount.gameObject.SetActive( amount > 0 );

			SetNameText( itemUnique );
		}
	}

	private void		SetNameText( int itemUnique )
	{
		// Bounds are inclusive: ids 40003, 40004 and 40005 show the header as Resource, and every
		// other id hides it.
		if( itemUnique >= 40003 && itemUnique <= 40005 )
		{
			txtName.gameObject.SetActive( true );
			txtName.text = "Resource";
		}
		else
		{
			txtName.gameObject.SetActive( false );
		}
	}

	/// <summary>
	/// If the user's record, the soldier (or a soldier that is not valid) or its list info is
	/// missing, it returns before touching any label, leaving the survivor details hidden by
	/// TurnOffDetails.
	/// </summary>
	void				InitIconFromDataIfSoldier( GAME.SOLDIER_INFO solInfo )
	{
		NrPersonInfoUser pPersonInfo = null;
		pPersonInfo = NrTSingleton<NkCharManager>.Instance.GetCharPersonInfo((int) GAME.MyOwnerType.User);
			
		if( pPersonInfo == null )
			return;

		NkSoldierInfo		solInfoCheck	= pPersonInfo.GetSoldierInfoFromSolID( solInfo.SolID );

		if( solInfoCheck == null || !solInfoCheck.IsValid() )
			return;

		NkListSolInfo		adjInfo			= solInfoCheck.GetListSolInfo();
		if( adjInfo == null )
			return;

		NrCharKindInfo		kindInfo		= solInfoCheck.GetCharKindInfo();
        
		txtName.text = "Survivor";
		txtAmount.gameObject.SetActive( false );
        goSurvivorDetails.SetActive( true );
		imgClassSur.sprite = SpriteSheetCommon.GetClassSprite( kindInfo.GetCHARKIND_CLASSINFO().CLASSCODE );
		imgClassSur.gameObject.SetActive( true );
        // Rank is 1-based while rankIconNames is indexed from 0: SolRank 1 picks index 0 and
        // SolRank 3 picks index 2.
        imgRankSur.sprite = NrTSingleton<SpriteSheetManager>.Instance.GetSprite( SpriteSheetCommon.rankIconNames[adjInfo.SolRank - 1], SpriteSheetManager.SourceFile.GZ_Texture01_2048_mobile );
		imgRankSur.gameObject.SetActive ( true );
	}

	/// <summary>
	/// Hides every cached badge plus the schematic, recipe and soft currency images, skipping any
	/// field that is still null; goSurvivorDetails is not touched here.
	/// </summary>
	void				TurnOffDetails()
	{
		if( imgRankSur != null ) imgRankSur.gameObject.SetActive( false );
		if( imgClassSur != null ) imgClassSur.gameObject.SetActive( false );
		if( imgRankWpn != null ) imgRankWpn.gameObject.SetActive( false );
		if( imgClassWpn != null ) imgClassWpn.gameObject.SetActive( false );
		if( imgQualityWpn != null ) imgQualityWpn.gameObject.SetActive( false );
		if( imgSchematic != null ) imgSchematic.gameObject.SetActive( false );
		if( imgRecipe != null ) imgRecipe.gameObject.SetActive( false );
		if( imgSoftCurrency != null ) imgSoftCurrency.gameObject.SetActive( false );
	}
}
