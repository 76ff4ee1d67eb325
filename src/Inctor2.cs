/*
 * Integer 2D cell with rounding constructors from floats and vectors, conversion back to vectors,
 * arithmetic, Euclidean distance and value equality. The static tables hold neighbour offsets in
 * fixed orders.
 */
using UnityEngine;

/// <summary>
/// Integer grid cell. Tile (x, y) sits at world (x, y), so positions round to the nearest cell,
/// as STG.toGrid does.
/// </summary>
public struct Inctor2
{
    public int x;
    public int y;

    public static readonly Inctor2 Zero = new Inctor2(0, 0);
    public static readonly Inctor2 UP = new Inctor2(0, 1);
    public static readonly Inctor2 DOWN = new Inctor2(0, -1);
    public static readonly Inctor2 MinValue = new Inctor2(int.MinValue, int.MinValue);

    // Clockwise from up; WallOption packs a neighbour bit per entry in this order.
    public static readonly Inctor2[] DIRS = new Inctor2[]
    {
        new Inctor2(0, 1), new Inctor2(1, 0), new Inctor2(0, -1), new Inctor2(-1, 0)
    };
    /// <summary>
    /// Eight neighbours clockwise from up, each diagonal sitting between the two DIRS entries it
    /// joins.
    /// </summary>
    public static readonly Inctor2[] DIRS8 = new Inctor2[]
    {
        new Inctor2(0, 1), new Inctor2(1, 1), new Inctor2(1, 0), new Inctor2(1, -1),
        new Inctor2(0, -1), new Inctor2(-1, -1), new Inctor2(-1, 0), new Inctor2(-1, 1)
    };
    // The four quarters of a cell, as TileOption.GetInt256_Small names them.
    public static readonly Inctor2[] OFFSET22 = new Inctor2[]
    {
        new Inctor2(0, 0), new Inctor2(1, 0), new Inctor2(0, 1), new Inctor2(1, 1)
    };

    public Inctor2(int x, int y)
    {
        this.x = x;
        this.y = y;
    }

    /// <summary>
    /// Mathf.RoundToInt sends halves to the even integer, so 2.5 gives 2 and 3.5 gives 4.
    /// </summary>
    public Inctor2(float x, float y)
    {
        this.x = Mathf.RoundToInt(x);
        this.y = Mathf.RoundToInt(y);
    }

    public Inctor2(Vector2 v) : this(v.x, v.y)
    {
    }

    /// <summary>
    /// The z coordinate is dropped.
    /// </summary>
    public Inctor2(Vector3 v) : this(v.x, v.y)
    {
    }

    public Vector2 toVector()
    {
        return new Vector2(x, y);
    }

    public Vector3 toVector3()
    {
        return new Vector3(x, y, 0);
    }

    // Length from (0,0).
    public float GetZLen()
    {
        // x and y are cast to float before squaring, so large coordinates don't overflow int; (3,
        // 4) gives 5.
        return Mathf.Sqrt((float)x * x + (float)y * y);
    }

    public static float Distance(Inctor2 a, Inctor2 b)
    {
        // (1, 1) to (4, 5) gives 5.
        float dx = a.x - b.x;
        float dy = a.y - b.y;
        return Mathf.Sqrt(dx * dx + dy * dy);
    }

    /// <summary>
    /// Only this direction is implicit; a Vector2 becomes an Inctor2 only through a constructor,
    /// which rounds.
    /// </summary>
    public static implicit operator Vector2(Inctor2 v)
    {
        return new Vector2(v.x, v.y);
    }

    public static Inctor2 operator +(Inctor2 a, Inctor2 b)
    {
        return new Inctor2(a.x + b.x, a.y + b.y);
    }

    public static Inctor2 operator -(Inctor2 a, Inctor2 b)
    {
        return new Inctor2(a.x - b.x, a.y - b.y);
    }

    public static Inctor2 operator *(Inctor2 a, int k)
    {
        return new Inctor2(a.x * k, a.y * k);
    }

    /// <summary>
    /// A float factor leaves the grid: (1, 3) * 0.5f gives the Vector2 (0.5, 1.5), unrounded.
    /// </summary>
    public static Vector2 operator *(Inctor2 a, float k)
    {
        return new Vector2(a.x * k, a.y * k);
    }

    public static bool operator ==(Inctor2 a, Inctor2 b)
    {
        return a.x == b.x && a.y == b.y;
    }

    public static bool operator !=(Inctor2 a, Inctor2 b)
    {
        return a.x != b.x || a.y != b.y;
    }

    public override bool Equals(object obj)
    {
        // Only a boxed Inctor2 can match; a Vector2 at the same point is unequal.
        return obj is Inctor2 && this == (Inctor2)obj;
    }

    public override int GetHashCode()
    {
        // Reads only x and y, as == does, so equal cells hash alike; the products wrap on overflow
        // in the default unchecked context.
        return x * 73856093 ^ y * 19349663;
    }

    public override string ToString()
    {
        return "(" + x + ", " + y + ")";
    }
}
