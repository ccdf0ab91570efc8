namespace WorldGrids
{
    /// <summary>
    /// Direction a tile delay sweeps across a grid; NONE adds no offset.
    /// </summary>
    public enum DelayDir
    {
        NONE,
        UP,
        DOWN,
        LEFT,
        RIGHT
    }
}
