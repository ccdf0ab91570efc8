/// <summary>
/// One row or column of board cells as the AI scores it; holes and damaged are filled in by the
/// AI players.
/// </summary>
public class SAI_Line
{
    public int[] Cells = new int[0];
    public int holes;
    public int damaged;

    public SAI_Line()
    {
    }

    public SAI_Line(int[] cells)
    {
        Cells = cells;
    }

    public int this[int i] { get { return Cells[i]; } }

    public int Length() { return Cells.Length; }
}
