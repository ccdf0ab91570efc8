/*
 * Event payload for one tile: owner, grid position, state and animate flag, plus the board width;
 * positions at or beyond that width get the tile killed.
 */
using UnityEngine;

public class TileData : EventData
{
    public int BoardWidth;
    public int Player;
    public int State;
    public Integer2 Position;
    public bool Animate;

    public TileData(int player, Integer2 position, int width = 8, int state = 0, bool animate = true) : base()
    {
        BoardWidth = width;
        Player = player;
        State = state;
        Position = position;
        Animate = animate;
    }
}
