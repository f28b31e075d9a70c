/*
 * Builds the inspector for a Bagger288 with three panels: a planner showing forward travel, a
 * max-advance stepper and a reverse toggle; a grid of mined-product buffers; and one product
 * picker per output port. Observers read entity properties and push them into labels, buttons and
 * toggles. User actions write back to the entity and set its phase to NotReady. The buffer and
 * port views are cleared and refilled whenever the entity or its buffer or port count changes, and
 * each child view is bound through its Value method.
 */
using System.Collections.Generic;
using System.Linq;
using Mafi;
using Mafi.Core.Entities.Static;
using Mafi.Core.Products;
using Mafi.Core.Syncers;
using Mafi.Localization;
using Mafi.Unity.Ui;
using Mafi.Unity.Ui.Library;
using Mafi.Unity.UiToolkit;
using Mafi.Unity.UiToolkit.Component;
using Mafi.Unity.UiToolkit.Library;
using UnityEngine;

namespace Bagger288Mod;

public sealed class Bagger288Inspector : Mafi.Unity.Ui.Library.Inspectors.BaseInspector<Bagger288>
{
    public Bagger288Inspector(UiContext context)
        : base(context)
    {
        Label traveledValue = new Label(default(LocStrFormatted)).FontBold();
        Label maxAdvanceValue = new Label(default(LocStrFormatted))
            .MinWidth(28.px())
            .TextCenterMiddle()
            .FontBold();

        // Each button passes a fixed delta to stepMaxAdvance; syncMaxAdvanceUi enables or disables
        // them as the value moves.
        ButtonText minus10Btn = new ButtonText(Button.General, "-10".AsLoc(), () => stepMaxAdvance(-10))
            .Compact()
            .Padding(4.px());
        ButtonText minus1Btn = new ButtonText(Button.General, "-1".AsLoc(), () => stepMaxAdvance(-1))
            .Compact()
            .Padding(4.px());
        ButtonText plus1Btn = new ButtonText(Button.General, "+1".AsLoc(), () => stepMaxAdvance(1))
            .Compact()
            .Padding(4.px());
        ButtonText plus10Btn = new ButtonText(Button.General, "+10".AsLoc(), () => stepMaxAdvance(10))
            .Compact()
            .Padding(4.px());

        Row maxAdvanceControlsRow = new Row(1.pt())
            .AlignItemsCenterMiddle();
        maxAdvanceControlsRow.Add(new Label(Tr.TravelDistance).NoShrink().Width(140.px()), minus10Btn, minus1Btn, maxAdvanceValue, plus1Btn, plus10Btn);

        Toggle reverseToggle = new Toggle().Label(Tr.ReverseWhenDistanceReached);
        // The IsActive and Entity checks make the handler a no-op when no entity is inspected.
        // Turning reverse off also clears IsReversing, and a Finished entity goes back to NotReady
        // so it can continue under the new setting.
        reverseToggle.OnValueChanged(delegate(bool enabled)
        {
            if (IsActive && Entity != null)
            {
                Entity.ReverseAfterMaxAdvance = enabled;
                if (!enabled)
                {
                    Entity.IsReversing = false;
                }

                if (Entity.Phase == Bagger288Phase.Finished)
                {
                    Entity.Phase = Bagger288Phase.NotReady;
                }
            }
        });

        AddPanelWithHeader(
                new Column
                {
                    statusRow(Tr.TraveledForward, traveledValue),
                    maxAdvanceControlsRow,
                    reverseToggle
                }
            )
            .Title(Tr.Planner);

        Grid buffersGrid = new Grid(2, 1.pt(), 2.pt());
        AddPanelWithHeader(
                new ScrollColumn { buffersGrid.Component }
            )
            .Title(Tr.MinedProducts);

        var portsRow = new Row();
        AddPanelWithHeader(
                portsRow.AlignSelfCenter()
                    .Wrap(true)
            )
            .Title(Tr.OutputPorts)
            .FlexShrink(0f);

        this.Observe(() => Entity.TraveledForwardTiles)
            .Do(delegate (int n)
            {
                traveledValue.Value(n.ToStringCached().AsLoc());
            });

        // Both values are observed because the stepper's lower bound is the traveled distance, so
        // button states must refresh when either changes.
        this.Observe(() => Entity.MaxAdvanceForwardTiles)
            .Observe(() => Entity.TraveledForwardTiles)
            .Do(delegate (int maxAdvance, int traveled)
            {
                syncMaxAdvanceUi(maxAdvanceValue, minus10Btn, minus1Btn, plus1Btn, plus10Btn, maxAdvance, traveled);
            });

        this.Observe(() => Entity.ReverseAfterMaxAdvance)
            .Do(delegate (bool enabled)
            {
                // The toggle is set only when it differs from the entity flag, so an update that
                // already matches does not set the toggle again.
                if (reverseToggle.GetValue() != enabled)
                {
                    reverseToggle.Value(enabled);
                }
            });

        // The buffer count is only a trigger and its value is ignored. The grid is rebuilt from
        // entity.OutputBuffers, and a null entity leaves it empty.
        this.Observe(() => Entity)
            .Observe(() => Entity.OutputBuffers.Count())
            .Do(delegate (Bagger288 entity, int _)
            {
                buffersGrid.Clear();
                if (entity == null)
                {
                    return;
                }

                foreach (IProductBuffer buffer in entity.OutputBuffers)
                {
                    buffersGrid.AddCached(() => new BufferRow()).Value(buffer, entity);
                }
            });

        this.Observe(() => Entity)
            .Observe(() => Entity.OutputPortsCount)
            .Do(delegate (Bagger288 entity, int portsCount)
            {
                portsRow.Clear();
                if (entity == null)
                {
                    return;
                }

                // Port i is labelled with OutputPortNames[i], so that list must hold at least
                // OutputPortsCount entries.
                for (int i = 0; i < portsCount; i++)
                {
                    char portId = entity.OutputPortNames[i];
                    portsRow.AddCached(() => new SinglePortMap()).Value(entity, i, portId);
                }
            });
    }

    /// <summary>
    /// Keeps the max advance between the traveled distance and 200 tiles. For example, with max 50,
    /// traveled 45 and delta -10, the sum 40 is clamped to 45. If the clamped value equals the
    /// current one (say max 200 with +1), nothing is written. Any real change clears reversing and
    /// sets NotReady, so the entity replans.
    /// </summary>
    private void stepMaxAdvance(int delta)
    {
        if (!IsActive || Entity == null)
        {
            return;
        }
        int lowerBound = Entity.TraveledForwardTiles;
        int upperBound = 200;
        int newValue = MafiMath.Clamp(Entity.MaxAdvanceForwardTiles + delta, lowerBound, upperBound);
        if (newValue == Entity.MaxAdvanceForwardTiles)
        {
            return;
        }
        Entity.MaxAdvanceForwardTiles = newValue;
        Entity.IsReversing = false;
        Entity.Phase = Bagger288Phase.NotReady;
    }

    /// <summary>
    /// Returns a dash when there is no target; otherwise each coordinate is rounded, so (3.6, -1.2)
    /// becomes "(4, -1)".
    /// </summary>
    private static string formatTargetLocalXy(RelTile2f? target)
    {
        if (!target.HasValue)
        {
            return "—";
        }
        var t = target.Value;
        return $"({t.X.ToIntRounded()}, {t.Y.ToIntRounded()})";
    }

    /// <summary>
    /// Uses the same bounds as stepMaxAdvance, and 200 must match in both. With traveled 30 and max
    /// 30, both minus buttons are disabled; with max 200, both plus buttons are disabled.
    /// </summary>
    private static void syncMaxAdvanceUi(
        Label valueLabel,
        ButtonText minus10Btn,
        ButtonText minus1Btn,
        ButtonText plus1Btn,
        ButtonText plus10Btn,
        int maxAdvance,
        int traveled)
    {
        int lower = traveled;
        int upper = 200;
        valueLabel.Value(maxAdvance.ToStringCached().AsLoc());
        minus10Btn.Enabled(maxAdvance > lower);
        minus1Btn.Enabled(maxAdvance > lower);
        plus1Btn.Enabled(maxAdvance < upper);
        plus10Btn.Enabled(maxAdvance < upper);
    }

    /// <summary>
    /// The fixed 140px title width matches the travel-distance label so the planner rows line up.
    /// </summary>
    private static Row statusRow(LocStr title, Label value)
    {
        return new Row(6.px()) { new Label(title).Width(140.px()), value };
    }

    private static Row statusRowDebug(string title, Label value)
    {
        return new Row(6.px()) { new Label(title.AsLoc()).Width(140.px()), value };
    }

    /// <summary>
    /// A reusable row for one output buffer. Its observers read m_buffer and m_entity, which stay
    /// null until Value binds them, so an unbound row shows an inactive buffer with no warning.
    /// </summary>
    private sealed class BufferRow : Column
    {
        private IProductBuffer m_buffer;

        private Bagger288 m_entity;

        private readonly ProductBufferUi m_bufferUi;

        private readonly Icon m_errorIcon;

        public BufferRow()
        {
            this.Class(Cls.hoverContainer)
                .StyleGroup()
                .PaddingTopBottom(1.pt())
                .PaddingLeftRight(2.pt());

            m_bufferUi = AddAndReturn(new ProductBufferUi(showTitleOnHover: false).Fill());
            m_bufferUi.HideTitle();
            // The warning icon sits at the top-right corner of the product icon and flags a
            // product that has no output port assigned.
            m_errorIcon = m_bufferUi.Icon.AddAndReturn(new Icon("Assets/Unity/UserInterface/EntityIcons/Warning.png").Medium().AbsolutePosition(null, -4.px(), -4.px()));

            this.Observe(() => m_buffer?.Product)
                .Observe(() => m_entity != null && m_buffer != null && !m_entity.IsPortSetForProduct(m_buffer.Product))
                .Do(delegate (ProductProto product, bool portNotSet)
                {
                    // A missing or phantom product has nothing to route, so the warning is hidden
                    // and the tooltip is left as it was.
                    if (product == null || product.IsPhantom)
                    {
                        m_errorIcon.Visible(visible: false);
                        return;
                    }
                    m_errorIcon.Visible(portNotSet);
                    m_errorIcon.Color(Theme.DangerColor);
                    m_bufferUi.Icon.Tooltip(portNotSet ? Tr.AssignProductToOutputPort : product.Strings.Name, true, portNotSet, false);
                });

            this.Observe(() => m_buffer?.Product)
                .Observe(() => m_buffer?.Quantity ?? Quantity.Zero)
                .Observe(() => m_buffer?.Capacity ?? Quantity.Zero)
                .Observe(() => m_entity != null && m_buffer != null && !m_entity.IsPortSetForProduct(m_buffer.Product))
                .Do(delegate (ProductProto p, Quantity q, Quantity c, bool portNotSet)
                {
                    if (p == null || p.IsPhantom)
                    {
                        m_bufferUi.Values(Option.None, Quantity.Zero, Quantity.Zero, false);
                        m_bufferUi.StateInactive();
                    }
                    else
                    {
                        m_bufferUi.Values(p, q, c, true);
                        // A missing port takes precedence as Error. Otherwise a full buffer is a
                        // Warning, for example quantity 100 with capacity 100; anything less is
                        // Good.
                        m_bufferUi.State(portNotSet ? DisplayState.Error : ((q >= c) ? DisplayState.Warning : DisplayState.Good));
                    }
                });
        }

        public BufferRow Value(IProductBuffer buffer, Bagger288 entity)
        {
            m_buffer = buffer;
            m_entity = entity;
            return this;
        }
    }

    /// <summary>
    /// A reusable view for one output port: the port letter plus a multi-product picker. The picker
    /// callbacks read m_entity and m_portIndex when they run, so binding again through Value points
    /// them at the new port.
    /// </summary>
    private sealed class SinglePortMap : Row
    {
        private int m_portIndex;

        private Bagger288 m_entity;

        private readonly Label m_portNameLabel;

        public SinglePortMap()
        {
            this.StyleGroup()
                .MarginRightBottom(2.pt());

            m_portNameLabel = AddAndReturn(new Label(default(LocStrFormatted))
                .Class(Cls.groupHeader)
                .AlignSelfStretch()
                .Width((Px)20)
                .TextCenterMiddle());

            // The picker offers every product the entity supports and shows the ones mapped to
            // this port. Adding or removing a product updates the entity's product-to-port
            // mapping; with no entity, the lists are empty and the callbacks do nothing.
            var multipleProductsPickerUi = AddAndReturn(new MultipleProductsPickerUi(
                () => m_entity == null ? Enumerable.Empty<ProductProto>() : m_entity.AllSupportedProducts,
                () => m_entity == null ? Enumerable.Empty<ProductProto>() : m_entity.GetPortProducts(m_portIndex),
                p =>
                {
                    m_entity?.AddProductPortIndex(p, m_portIndex);
                },
                p =>
                {
                    m_entity?.RemoveProductPortIndex(p, m_portIndex);
                },
                LocStrFormatted.Empty,
                Button.IconOnly,
                showLabel: true,
                showSpecialProductFilterButton: true,
                restrictProductToSingleSelection: false));
            multipleProductsPickerUi.MarginLeftRight(1.pt());
            // A greyed placeholder icon is shown only while the port has no products. It goes
            // first, and the divider is inserted at index 2, after the first original child of the
            // picker.
            multipleProductsPickerUi.InsertAt(0, new Icon("Assets/Unity/UserInterface/General/Empty128.png").Size(32.px()).Color(Theme.InactiveColor).ObserveVisible(this, () => m_entity == null || m_entity.GetPortProducts(m_portIndex).IsEnumerableEmpty()), forceInvalidate: false);
            multipleProductsPickerUi.InsertAt(2, new VerticalDivider().MarginTopBottom(6.px()), forceInvalidate: false);
        }

        /// <summary>
        /// Sets the entity and port index that the observers and picker callbacks read, and shows
        /// the port letter.
        /// </summary>
        public SinglePortMap Value(Bagger288 entity, int portIndex, char portId)
        {
            m_entity = entity;
            m_portIndex = portIndex;
            m_portNameLabel.Value(portId.ToString().AsLoc());
            return this;
        }
    }
}
