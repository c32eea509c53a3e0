/*
 * Represents one shop list entry. UpdateIcon sets the status icon from whether its save_id is
 * bought, Update makes unbought icons pulse, and SetTextAndUpdateCharacterSize sets the name and
 * can scale it to fit _MaxSize. An editor gizmo shows the text bounds against that size.
 */
using UnityEngine;

public class ShopItem : MonoBehaviour 
{
	public bool					_UpdateTextCharacterSize = false;
	public Vector2		_MaxSize;
	public float		_MaxCharacterSize;
	
	[HideInInspector]
	public int save_id;
	
	public GUIIconSwitcher Status;
	public TextMesh Name;	
	FastGUITextureC ikonka;
	

	

	void Start()
	{
		ikonka = Status.GetComponent<FastGUITextureC>();
		UpdateIcon();
	}
	
	
	public void UpdateIcon() 
	{
		bool new_item = false;
		//ustawiamy ikonke
		if ( Shop.instance.isBought( save_id ) ) 
		{	
			Status.IconID = 1;
		}
		else 
		{					 
			Status.IconID = 0;
		}
		
		if (new_item == true) Status.IconID = 2;
	}
	void Update() 
	{		
		// Unbought icons (IconID 0) pulse between 0 and 1 about once every 1.05 s, while the
		// others stay at a full 1.
		if( (ikonka) && (Status.IconID==0) )
		{
			ikonka.UpdateColors( Mathf.Sin( Time.time * 6.0f ) / 2 + 0.5f );
		}
		else if( ikonka )
		{
			ikonka.UpdateColors( 1.0f );
		}
	}
	
	
	public void SetTextAndUpdateCharacterSize( string strText )
	{
        Name.text = strText;		
		
		if( _UpdateTextCharacterSize )
		{
	        Vector3 t = Name.renderer.bounds.size;
			
			// Skips empty or zero-size text, which would otherwise divide by zero.
			if( (t.x>0.0f) && (t.y>0.0f) )
			{
				// Takes the smaller of the width and height ratios so that both fit: a max of 4 by
				// 1 with bounds of 8 by 1 gives 0.5, halving the current size. A ratio above 1
				// grows the text, capped at _MaxCharacterSize.
				float fCoefficient = _MaxSize.x/t.x;
				
				if( fCoefficient > _MaxSize.y/t.y )
				{
					fCoefficient = _MaxSize.y/t.y;
				}
				
				Name.characterSize *= fCoefficient;
				
				if( Name.characterSize > _MaxCharacterSize )
				{
					Name.characterSize = _MaxCharacterSize;
				}
			}
		}
	
	}
	void OnDrawGizmos()
	{
		if( Name && _UpdateTextCharacterSize )
		{			
			// Uses the same centring as the options page: the anchor point is moved to the centre
			// of the rendered bounds before both boxes are drawn.
			Vector3 vTestPos = Name.transform.position;
			switch( Name.anchor )
			{
			case TextAnchor.LowerLeft:
				vTestPos.x = vTestPos.x + Name.renderer.bounds.size.x / 2.0f;
				vTestPos.y = vTestPos.y + Name.renderer.bounds.size.y / 2.0f;
				break;
			case TextAnchor.LowerCenter:
				vTestPos.y = vTestPos.y + Name.renderer.bounds.size.y / 2.0f;
				break;
			case TextAnchor.LowerRight:
				vTestPos.x = vTestPos.x - Name.renderer.bounds.size.x / 2.0f;
				vTestPos.y = vTestPos.y + Name.renderer.bounds.size.y / 2.0f;
				break;
			case TextAnchor.MiddleLeft:
				vTestPos.x = vTestPos.x + Name.renderer.bounds.size.x / 2.0f;
				break;
			case TextAnchor.MiddleCenter:
				break;
			case TextAnchor.MiddleRight:
				vTestPos.x = vTestPos.x - Name.renderer.bounds.size.x / 2.0f;
				break;
			case TextAnchor.UpperLeft:
				vTestPos.x = vTestPos.x + Name.renderer.bounds.size.x / 2.0f;
				vTestPos.y = vTestPos.y - Name.renderer.bounds.size.y / 2.0f;
				break;
			case TextAnchor.UpperCenter:
				vTestPos.y = vTestPos.y - Name.renderer.bounds.size.y / 2.0f;
				break;
			case TextAnchor.UpperRight:
				vTestPos.x = vTestPos.x - Name.renderer.bounds.size.x / 2.0f;
				vTestPos.y = vTestPos.y - Name.renderer.bounds.size.y / 2.0f;
				break;
			default:
				break;
			}

			Gizmos.color = Color.blue;
			Gizmos.DrawWireCube( vTestPos, Name.renderer.bounds.size );
			
			Gizmos.color = Color.red;
			Gizmos.DrawWireCube( vTestPos, _MaxSize );
		}
	}

}
