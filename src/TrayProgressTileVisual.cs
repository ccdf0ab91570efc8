using UnityEngine;

/// <summary>
/// One tile of a tray progress row; its rank is its grid column.
/// </summary>
public class TrayProgressTileVisual : MonoBehaviour
{
	public int Player;																// Player activated with this progress impact

	[HideInInspector] public int Rank;												// Rank of progress impact - set by tile
	public SpriteRenderer m_Sprite;													// The visible sprite in the visual
	public SpriteRenderer m_Bg;

	private Throbber m_Throbber;
	private Throbber.ThrobInstance throb;

	private WorldGrids.WorldGridTile GridTile;

	void Awake()
	{
		GridTile = this.GetComponent< WorldGrids.WorldGridTile >();
		
		m_Throbber = m_Sprite.GetComponent< Throbber >();
	}

	void Start()
	{
		// Rank is read in Start because GridCoord comes from the grid tile component, fetched in
		// Awake.
		Rank = (int) GridTile.GridCoord.x;
		EventSystem.DispatchEvent( Game.GameSession, GameEvents.Board.RegisterTrayProgressTile, new EventData< TrayProgressTileVisual >( this ) );
	
		// Each tile keeps playing the tray alert throb; SetFill only shows or hides the sprite
		// carrying it.
		throb = ThrobPresets.TrayAlert();
		m_Throbber.Play( throb );
	}

	public void SetFill( bool fill )
	{
		m_Sprite.enabled = fill;
	}

	public void SetEnable( bool enable)
	{
		m_Bg.enabled = enable;
	}
}
