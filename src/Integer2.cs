using System;

/// <summary>
/// Integer grid coordinate (lower-case x, y) used by the board tiles and the free cursor; the same
/// idea as Int2 under another spelling.
/// </summary>
[Serializable]
public struct Integer2
{
    public int x;
    public int y;

    public Integer2(int x, int y)
    {
        this.x = x;
        this.y = y;
    }

    public static bool operator ==(Integer2 a, Integer2 b)
    {
        return a.x == b.x && a.y == b.y;
    }

    public static bool operator !=(Integer2 a, Integer2 b)
    {
        return !(a == b);
    }

    public override bool Equals(object obj)
    {
        return obj is Integer2 && this == (Integer2)obj;
    }

    public override int GetHashCode()
    {
        return x * 397 ^ y;
    }
}
