using System;

/// <summary>
/// Integer grid coordinate (upper-case X, Y) used by the tray cursor and the boards. A value type,
/// so copies can be changed freely (dir.X++, Index.X = x) without touching the original.
/// </summary>
[Serializable]
public struct Int2
{
    public int X;
    public int Y;

    public Int2(int x, int y)
    {
        X = x;
        Y = y;
    }

    public static Int2 operator +(Int2 a, Int2 b)
    {
        return new Int2(a.X + b.X, a.Y + b.Y);
    }

    public static bool operator ==(Int2 a, Int2 b)
    {
        return a.X == b.X && a.Y == b.Y;
    }

    public static bool operator !=(Int2 a, Int2 b)
    {
        return !(a == b);
    }

    public override bool Equals(object obj)
    {
        return obj is Int2 && this == (Int2)obj;
    }

    public override int GetHashCode()
    {
        return X * 397 ^ Y;
    }
}
