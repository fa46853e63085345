/*
 * Handles messenger tap events for a building and acts only when the broadcast object is its own
 * GameObject. A tap hides the new-building ribbon, opens the guilds popup and plays the accept
 * sound. A long tap asks the parent's Construct to move the building, and a long tap on a part
 * starts the move-arrow animation for that part.
 */
using UnityEngine;

public class GuildOffice : MonoBehaviour {
	private GameObject _newBuildingRibbon;

//-----------------------------------------------
// Monobehaviour Funcions
//-----------------------------------------------

	void Awake( ){
		// Subscribed in Awake and removed in OnDestroy, so taps are still handled while the object
		// is disabled; long taps are tied to OnEnable/OnDisable instead.
		Messenger<GameObject>.AddListener( "Tap on target", CheckTap );
		// FindChild searches only direct children, so a missing "NewRibbon" child makes the
		// .gameObject access throw here, before any tap arrives.
		_newBuildingRibbon = transform.FindChild( "NewRibbon" ).gameObject;
	}

	// use this for initialization
	void Start( ) {
	}

	// update is called once per frame
	void Update( ) {
	}

	void OnDestroy( ) {
		Messenger<GameObject>.RemoveListener( "Tap on target", CheckTap );
	}

	void OnEnable( ) {
		Messenger<GameObject>.AddListener( "Long tap on target", CheckLongTap );
		Messenger<GameObject, int>.AddListener( "Long tap on target part", CheckLongTap );
	}


	void OnDisable( ) {
		Messenger<GameObject>.RemoveListener( "Long tap on target", CheckLongTap );
		Messenger<GameObject, int>.RemoveListener( "Long tap on target part", CheckLongTap );
	}

//-----------------------------------------------
// Events functions
//-----------------------------------------------

	void CheckLongTap( GameObject go ) {
		if( go == gameObject ) {
			Messenger<string>.Broadcast( "Make a noise", "acceptButton" );
            // Assumes the parent carries a Construct component. In its replace state a long tap
            // still plays the sound but leaves placement and the ribbon untouched.
            Construct constructionManager = transform.parent.GetComponent<Construct>();
            if (!constructionManager.IsReplaceState()) {
                constructionManager.ChangePlace();
                HideNewRibbon();
            }
		}
	}


	/// <summary>
	/// The part-specific long tap passes partNumber straight to the move arrow and plays no sound.
	/// </summary>
	void CheckLongTap( GameObject go, int partNumber ) {
		if( go == gameObject ) {
            Construct constructionManager = transform.parent.GetComponent<Construct>( );
		    if( !constructionManager.IsReplaceState( )) {
		        constructionManager.MoveBuildingArrow.StartMovingAnimation( partNumber );
		    }
		}
	}

	void CheckTap( GameObject g ) {
        if( g == gameObject )
        {
	        HideNewRibbon( );
		}

		if( g == gameObject ) {
			GlobalVars.Instance.popUpGuilds.ShowMenu( false );
			Messenger<string>.Broadcast( "Make a noise", "acceptButton" );
		}
	}

    public void HideNewRibbon( )
    {
        _newBuildingRibbon.SetActive( false );
    }
}
