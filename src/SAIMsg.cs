/// <summary>
/// What a queued AI command asks AIInput to do.
/// </summary>
public enum SAICMD
{
    Select,
    Rotate,
    MoveCursor,
    Place,
    Attack,
    Drop
}

/// <summary>
/// Payload of an AI command; the kind of payload decides the command.
/// </summary>
public abstract class SAI_Cmd
{
    public abstract SAICMD Cmd { get; }
}

public class SAI_Select : SAI_Cmd
{
    public int choice;
    public PieceKind attempt;
    public override SAICMD Cmd { get { return SAICMD.Select; } }
}

public class SAI_Rotate : SAI_Cmd
{
    public int times;
    public RotDir rot;
    public override SAICMD Cmd { get { return SAICMD.Rotate; } }
}

public class SAI_MoveCursor : SAI_Cmd
{
    public Pair<int, int> target;
    public bool evenOffset;
    public override SAICMD Cmd { get { return SAICMD.MoveCursor; } }
}

public class SAI_Place : SAI_Cmd
{
    public Pair<int, int> target;
    public override SAICMD Cmd { get { return SAICMD.Place; } }
}

public class SAI_Attack : SAI_Cmd
{
    public Pair<int, int> target;
    public override SAICMD Cmd { get { return SAICMD.Attack; } }
}

public class SAI_Drop : SAI_Cmd
{
    public override SAICMD Cmd { get { return SAICMD.Drop; } }
}

/// <summary>
/// A command queued by a ShapeAIPlayer; cast to SAIMsg&lt;T&gt; after testing Cmd to read its data.
/// </summary>
public class SAIMsg
{
    public SAICMD Cmd;

    public static SAIMsg<T> Create<T>(T data) where T : SAI_Cmd
    {
        return new SAIMsg<T>(data);
    }
}

public class SAIMsg<T> : SAIMsg where T : SAI_Cmd
{
    private T data;

    public SAIMsg(T data)
    {
        Cmd = data.Cmd;
        this.data = data;
    }

    public T GetCmdData()
    {
        return data;
    }
}

/// <summary>
/// Builds command payloads.
/// </summary>
public static class SAIOPT
{
    public static SAI_Select Select(int choice, PieceKind attempt)
    {
        return new SAI_Select { choice = choice, attempt = attempt };
    }

    public static SAI_Rotate Rotate(int times, RotDir rot)
    {
        return new SAI_Rotate { times = times, rot = rot };
    }

    public static SAI_MoveCursor Move(int x, int y, bool evenOffset)
    {
        return new SAI_MoveCursor { target = new Pair<int, int>(x, y), evenOffset = evenOffset };
    }

    public static SAI_Place Place(int x, int y)
    {
        return new SAI_Place { target = new Pair<int, int>(x, y) };
    }

    public static SAI_Attack Attack(int x, int y)
    {
        return new SAI_Attack { target = new Pair<int, int>(x, y) };
    }

    public static SAI_Drop Drop()
    {
        return new SAI_Drop();
    }
}

/// <summary>
/// One candidate move the planners score: where, how turned, which tray slot, or a drop.
/// </summary>
public class SAI_Move
{
    public int score;
    public int atX;
    public int atY;
    public int rotations;
    public RotDir rotdir;
    public int selectionIndex;
    public PieceKind pk;
    public RegionData piece;
    public bool drop;
    public bool hasPiece;
    public bool adjust;
}
