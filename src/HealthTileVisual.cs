/*
 * Toggles one health tile's sprite. On Start it fills the tile, takes its rank from the grid x
 * coordinate, and registers itself with the health board.
 */
using UnityEngine;
using UnityEngine.UI;

public class HealthTileVisual : MonoBehaviour {

	public int Player;

	[HideInInspector]
	public int Rank;

	public SpriteRenderer m_Sprite;

	private WorldGrids.WorldGridTile GridTile;

	void Start()
    {
        GridTile = GetComponent<WorldGrids.WorldGridTile>();
		
		Set(true);
		
		// The x coordinate is truncated to an int. Rank must be set before the registration below,
		// because the board stores the tile under this rank.
		Rank = (int)GridTile.GridCoord.x;

		EventSystem.DispatchEvent(Game.GameSession, GameEvents.Board.RegisterHealthTile, new EventData<HealthTileVisual>(this));
	}

	public void Set(bool fill)
	{
		m_Sprite.enabled = fill;
	}

}
