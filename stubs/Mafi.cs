// Stands in for Captain of Industry's API.
using Mafi.Core.Products;

namespace Mafi;

public static class MafiExtensions
{
    /// <summary>
    /// This stub returns the float unchanged, whereas the game's ToFix32 converts it to its
    /// fixed-point Fix32 type.
    /// </summary>
    public static float ToFix32(this float value) => value;
    public static float ToFloat(this float value) => value;
    public static int ToIntRounded(this float value) => (int)MathF.Round(value);
    public static AngleDegrees1f Degrees(this int degrees) => new(degrees);
    public static string ToStringCached(this int value) => value.ToString();
    public static bool IsEnumerableEmpty<T>(this IEnumerable<T> items) => !items.Any();
}

public static class MafiMath
{
    public static int Clamp(int value, int min, int max) => Math.Clamp(value, min, max);
}

public record struct AngleDegrees1f(float Degrees)
{
    public static readonly AngleDegrees1f Zero;
    public float Radians => Degrees * MathF.PI / 180f;
}

public record struct RelTile2f(float X, float Y)
{
    public static RelTile2f operator -(RelTile2f a, RelTile2f b) => new(a.X - b.X, a.Y - b.Y);
}

public record struct RelTile3f(float X, float Y, float Z)
{
    public RelTile2f Xy => new(X, Y);
}

public record struct Vector2i(int X, int Y)
{
    public static Vector2i operator +(Vector2i a, Vector2i b) => new(a.X + b.X, a.Y + b.Y);
}

public record struct Quantity(int Value)
{
    public static readonly Quantity Zero;
    public static bool operator >=(Quantity a, Quantity b) => a.Value >= b.Value;
    public static bool operator <=(Quantity a, Quantity b) => a.Value <= b.Value;
}

public record struct Duration(int Months);

public struct Option
{
    public static readonly Option None;
}

public record struct Option<T>(T Value)
{
    public static implicit operator Option<T>(T value) => new(value);
    public static implicit operator Option<T>(Option none) => default;
}

public abstract class Proto(Proto.ID id)
{
    public record struct ID(string Value);
    public readonly ID Id = id;
}

public class ProtosDb
{
    private readonly Dictionary<Proto.ID, Proto> m_protos = new();
    public void Add(Proto proto) => m_protos.Add(proto.Id, proto);
    public T GetOrThrow<T>(Proto.ID id) where T : Proto => m_protos.GetValueOrDefault(id) as T ?? throw new KeyNotFoundException(id.Value);
}

public class TerrainManager
{
    private readonly Dictionary<Vector2i, (ProductProto Product, int Thickness)> m_tiles = new();
    public void SetTile(Vector2i tile, ProductProto product, int thickness) => m_tiles[tile] = (product, thickness);
    public ProductProto GetProductAt(Vector2i tile) => m_tiles.GetValueOrDefault(tile) is (var product, > 0) ? product : null;
    public void MineUnit(Vector2i tile) => m_tiles[tile] = (m_tiles[tile].Product, m_tiles[tile].Thickness - 1);
}
