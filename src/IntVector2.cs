using System;

/// <summary>
/// A cell of the fleet formation grid. noPoint marks a ship that has no cell in a formation; it
/// lies far outside any grid, since cells may have negative coordinates.
/// </summary>
[Serializable]
public struct IntVector2
{
    public int x;
    public int y;

    public static readonly IntVector2 noPoint = new IntVector2(-9999, -9999);

    public IntVector2(int x, int y)
    {
        this.x = x;
        this.y = y;
    }

    public static bool operator ==(IntVector2 a, IntVector2 b)
    {
        return a.x == b.x && a.y == b.y;
    }

    public static bool operator !=(IntVector2 a, IntVector2 b)
    {
        return !(a == b);
    }

    public override bool Equals(object obj)
    {
        return obj is IntVector2 && this == (IntVector2)obj;
    }

    public override int GetHashCode()
    {
        return x * 31 + y;
    }
}
