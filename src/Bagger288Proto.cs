/*
 * Defines the excavator prototype, whose tuning values are fixed field initializers and whose
 * mined products are looked up when it is constructed. Dirt and Rock must already be in the
 * database by then, since GetOrThrow throws on a missing ID. Bagger288Data adds one instance under
 * the machine ID when the registrator runs it.
 */
using Mafi;
using Mafi.Base;
using Mafi.Core.Entities.Static;
using Mafi.Core.Mods;
using Mafi.Core.Products;

namespace Bagger288Mod;

public class Bagger288Proto(Proto.ID id, ProtosDb db) : LayoutEntityProto(id)
{
    public readonly AngleDegrees1f BoomPitchLowered = (-30).Degrees(), TowerYawMin = (-45).Degrees(), TowerYawMax = 45.Degrees();
    public readonly int DigForwardTiles = 1, DigBackTiles = 1, DigLeftTiles = 1, DigRightTiles = 1;
    public readonly string OutputPortNames = "AB";
    public readonly Quantity BufferCapacity = new(20);
    public readonly ProductProto[] MinedProducts = [db.GetOrThrow<ProductProto>(Ids.Products.Dirt), db.GetOrThrow<ProductProto>(Ids.Products.Rock)];
}

internal class Bagger288Data : IModData
{
    public void RegisterData(ProtoRegistrator registrator)
    {
        registrator.PrototypesDb.Add(new Bagger288Proto(Bagger288Ids.Machines.Bagger288, registrator.PrototypesDb));
    }
}
