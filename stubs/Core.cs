// Stands in for Captain of Industry's API.
using Mafi.Base;
using Mafi.Core.Entities.Static;
using Mafi.Core.Products;
using Mafi.Core.Research;
using Mafi.Localization;

namespace Mafi.Localization
{
    public record struct LocStrFormatted(string Value)
    {
        public static readonly LocStrFormatted Empty = new("");
    }

    public record struct LocStr(string Value)
    {
        public LocStrFormatted AsFormatted => new(Value);
        public static implicit operator LocStrFormatted(LocStr text) => text.AsFormatted;
    }

    public static class Loc
    {
        /// <summary>
        /// This stub ignores the id and returns the English text, whereas the game's Loc.Str uses
        /// the id to look up the translation for the current language.
        /// </summary>
        public static LocStr Str(string id, string enUs) => new(enUs);
        public static LocStrFormatted AsLoc(this string text) => new(text);
    }
}

namespace Mafi.Core.Entities.Static
{
    public class LayoutEntityProto(Proto.ID id) : Proto(id);
}

namespace Mafi.Core.Products
{
    public class ProductProto(Proto.ID id, LocStr name) : Proto(id)
    {
        public record struct Str(LocStr Name);

        public readonly Str Strings = new(name);
        public bool IsPhantom { get; }
    }

    public interface IProductBuffer
    {
        ProductProto Product { get; }
        Quantity Quantity { get; }
        Quantity Capacity { get; }
    }

    public class ProductBuffer(Quantity capacity, ProductProto product) : IProductBuffer
    {
        public ProductProto Product => product;
        public Quantity Quantity { get; private set; }
        public Quantity Capacity => capacity;

        public void StoreAsMuchAs(Quantity quantity) => Quantity = new(Math.Min(capacity.Value, Quantity.Value + quantity.Value));
    }
}

namespace Mafi.Core.Research
{
    public interface IResearchNodesData;

    public class ResearchNodeProto(Proto.ID id, LocStrFormatted name, Duration duration) : Proto(id)
    {
        public readonly LocStrFormatted Name = name;
        public readonly Duration ResearchDuration = duration;
        public readonly List<ResearchNodeProto> Parents = new();
        public readonly List<Proto> Unlocks = new();
        public LocStrFormatted Description { get; set; }
        public Vector2i GridPosition { get; set; }

        public void AddParent(ResearchNodeProto parent) => Parents.Add(parent);
    }

    public class ResearchNodeProtoBuilder(ProtosDb db)
    {
        private ResearchNodeProto m_node;

        public ResearchNodeProtoBuilder Start(LocStrFormatted name, Proto.ID id, int months)
        {
            m_node = new(id, name, new Duration(months));
            return this;
        }

        public ResearchNodeProtoBuilder Description(LocStrFormatted description)
        {
            m_node.Description = description;
            return this;
        }

        public ResearchNodeProtoBuilder AddLayoutEntityToUnlock(Proto.ID id, bool hideInUi)
        {
            m_node.Unlocks.Add(db.GetOrThrow<LayoutEntityProto>(id));
            return this;
        }

        public ResearchNodeProto BuildAndAdd()
        {
            db.Add(m_node);
            return m_node;
        }
    }
}

namespace Mafi.Core.Mods
{
    public interface IMod
    {
        void RegisterPrototypes(ProtoRegistrator registrator);
    }

    public interface IModData
    {
        void RegisterData(ProtoRegistrator registrator);
    }

    public class ProtoRegistrator
    {
        public readonly ProtosDb PrototypesDb = new();

        public ProtoRegistrator()
        {
            PrototypesDb.Add(new ResearchNodeProto(Ids.Research.VehicleAssembly3, "Vehicle assembly III".AsLoc(), new Duration(9)) { GridPosition = new Vector2i(30, 6) });
            PrototypesDb.Add(new ProductProto(Ids.Products.Dirt, Loc.Str("Product_Dirt", "Dirt")));
            PrototypesDb.Add(new ProductProto(Ids.Products.Rock, Loc.Str("Product_Rock", "Rock")));
        }

        public ResearchNodeProtoBuilder ResearchNodeProtoBuilder => new(PrototypesDb);

        public void RegisterData<T>() where T : IModData, new() => new T().RegisterData(this);
    }
}

namespace Mafi.Base
{
    public static class Ids
    {
        public static class Research
        {
            public static readonly Proto.ID VehicleAssembly3 = new("VehicleAssembly3");
        }

        public static class Products
        {
            public static readonly Proto.ID Dirt = new("Dirt"), Rock = new("Rock");
        }
    }
}
