/*
 * Draws each player's health row as 16 tiles. Tiles register themselves by player and rank, and
 * the visual then announces itself to GameState. On every UpdateInertState event it hides that
 * player's tiles up to a threshold and shows the rest. Player 1 is walked from the far end.
 */
using UnityEngine;

public class HealthBoardVisual : MonoBehaviour {
    
    /// <summary>
    /// Indexed [player, rank]. A registered tile's Player must be 0 or 1 and its Rank 0 to 15, or
    /// registration throws IndexOutOfRangeException.
    /// </summary>
    HealthTileVisual[,] TileRefs = new HealthTileVisual[2, 16];
    int Size = 16;

    void Awake()
    {
		// reg tiles for health
		EventSystem.Connect(Game.GameSession, GameEvents.Board.RegisterHealthTile, OnRegisterTile);

        // health update event
        EventSystem.Connect(Game.GameSession, GameEvents.Board.UpdateInertState, OnInertUpdate);
    }

//---------------------------
//	mvc controls

    void Start()
    {
        EventSystem.DispatchEvent(Game.GameSession, GameEvents.Board.RegisterHealthVisual, new EventData<HealthBoardVisual>(this));
        
    }

//---------------------------
//	health mgmt

    public void ResetBoard()
    {  
        // A threshold of 0 shows every tile for both players.
        UpdateBoard( 0, 0, 0 );       
        UpdateBoard( 1, 0, 0 );  
    }

    void OnRegisterTile(EventData evt)
    {
        HealthTileVisual tile = (evt as EventData<HealthTileVisual>).Value;
        TileRefs[tile.Player, tile.Rank] = tile;
    }

    HealthTileVisual GetTile(int player, int rank)
    {
        return TileRefs[player, rank];
    }

    void UpdateBoard(int player, int empty, int low)
    {
        HealthTileVisual tile;
        // Tiles before the threshold are hidden, and from the threshold on they are shown. For
        // example, empty 3 and low 2 give a threshold of 5. That hides ranks 0 to 4 for player 0,
        // and ranks 15 down to 11 for player 1. A threshold of 16 or more, or a negative one,
        // hides all tiles.
        int threshold = low + empty;
        bool emptified = false;  // keeps track of when we cross into empties
        bool invert = false;    

        if (player == 1) {
            invert = true;
        }

        for (int i = 0; i < Size; i++) {

            if (i == threshold) {
                emptified = true;
            }

            if (invert) {
                tile = GetTile(player, Size - i - 1);
            } else {
                tile = GetTile(player, i);
            }

            // Any rank that never registered is null here and throws.
            tile.Set(emptified);
        }
    }
//---------------------------

    void OnInertUpdate(EventData evt)
    {
        PlayerInertUpdateEvent e = evt as PlayerInertUpdateEvent;

        UpdateBoard(e.playerIndex, e.inert, e.hurt);
    }
}
