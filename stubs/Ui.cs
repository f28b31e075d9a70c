// Stands in for Captain of Industry's UI toolkit.
using Mafi.Core.Products;
using Mafi.Localization;
using Mafi.Unity.UiToolkit;
using Mafi.Unity.UiToolkit.Component;
using Mafi.Unity.UiToolkit.Library;

namespace UnityEngine
{
    public struct Color;
}

namespace Mafi.Core.Syncers
{
    public class Observer(UiComponent owner, Func<object>[] values)
    {
        public Observer Observe<T>(Func<T> value) => new(owner, [.. values, () => value()]);

        public void Do(Delegate action)
        {
            object[] last = [];
            owner.AddSyncer(() =>
            {
                object[] current = values.Select(value => value()).ToArray();
                if (!current.SequenceEqual(last))
                {
                    last = current;
                    action.DynamicInvoke(current);
                }
            });
        }
    }
}

namespace Mafi.Unity.UiToolkit.Component
{
    public class Column : UiComponent;

    public class ScrollColumn : Column;

    public class Row(Px gap = default) : UiComponent;

    /// <summary>
    /// This stub ignores the column count and gaps, so children are just kept in a list, whereas
    /// the toolkit's Grid lays them out in that many columns.
    /// </summary>
    public class Grid(int columns, Px columnGap, Px rowGap) : UiComponent
    {
        public UiComponent Component => this;
    }
}

namespace Mafi.Unity.Ui
{
    public class UiContext;
}

namespace Mafi.Unity.Ui.Library
{
    public class ProductBufferUi(bool showTitleOnHover) : Column
    {
        public readonly Icon Icon = new();
        public ProductProto Product { get; private set; }
        public Quantity Quantity { get; private set; }
        public new Quantity Capacity { get; private set; }
        public DisplayState DisplayedState { get; private set; }

        public void Values(Option<ProductProto> product, Quantity quantity, Quantity capacity, bool showCapacity) => (Product, Quantity, Capacity) = (product.Value, quantity, capacity);
        public void State(DisplayState state) => DisplayedState = state;
        public void StateInactive() => State(DisplayState.Inactive);
    }

    public class MultipleProductsPickerUi : Row
    {
        public MultipleProductsPickerUi(Func<IEnumerable<ProductProto>> offered, Func<IEnumerable<ProductProto>> picked, Action<ProductProto> pick, Action<ProductProto> unpick,
            LocStrFormatted label, Button style, bool showLabel, bool showSpecialProductFilterButton, bool restrictProductToSingleSelection)
        {
            (Offered, Picked, Pick, Unpick) = (offered, picked, pick, unpick);
            if (showLabel)
            {
                Add(new Label(label));
            }
        }

        public readonly Func<IEnumerable<ProductProto>> Offered, Picked;
        public readonly Action<ProductProto> Pick, Unpick;
    }
}

namespace Mafi.Unity.Ui.Library.Inspectors
{
    public abstract class BaseInspector<T>(UiContext context) : Column where T : class
    {
        public T Entity { get; private set; }
        public bool IsActive => Entity != null;

        public void Open(T entity) => Entity = entity;

        protected UiComponent AddPanelWithHeader(UiComponent content) => AddAndReturn(content);
    }
}
