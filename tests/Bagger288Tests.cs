/*
 * Unit tests for the mod. Each test builds a fresh registrator with the mod loaded, an empty
 * terrain and an inspector window. It then places a machine at the origin with a chosen forward
 * limit, runs it for some ticks, and checks the machine or the window's controls. The helpers
 * chain, as in open(run(place(3), 4)). open refreshes the window once so that observers fill in
 * the controls before they are queried.
 */
using Bagger288Mod;
using Mafi;
using Mafi.Base;
using Mafi.Core.Mods;
using Mafi.Core.Products;
using Mafi.Core.Research;
using Mafi.Unity.Ui;
using Mafi.Unity.Ui.Library;
using Mafi.Unity.UiToolkit.Library;
using Xunit;
using static Xunit.Assert;

public class Bagger288Tests
{
    private readonly ProtoRegistrator m_game = new();
    private readonly TerrainManager m_terrain = new();
    private readonly Bagger288Inspector m_window = new(new UiContext());

    /// <summary>
    /// xUnit makes a new instance for each test, so every test registers into its own database;
    /// registering twice into one database would throw, because ProtosDb.Add uses Dictionary.Add.
    /// </summary>
    public Bagger288Tests() => new Bagger288ModEntry().RegisterPrototypes(m_game);

    private Bagger288Proto Machine => proto<Bagger288Proto>(Bagger288Ids.Machines.Bagger288);

    private ProductProto Dirt => proto<ProductProto>(Ids.Products.Dirt);

    [Fact]
    public void LoadingTheModAddsTheResearch()
    {
        var parent = proto<ResearchNodeProto>(Ids.Research.VehicleAssembly3);
        var node = proto<ResearchNodeProto>(Bagger288Ids.Research.UnlockBagger288);
        // The expected node takes 14 months and sits four columns right of Vehicle assembly III,
        // at (30, 6) + (4, 0) = (34, 6). Its only parent is that node, and it unlocks only the
        // machine.
        Equal((14, parent.GridPosition + new Vector2i(4, 0), parent, Machine), (node.ResearchDuration.Months, node.GridPosition, node.Parents.Single(), node.Unlocks.Single()));
        Equal((Tr.ResearchName.AsFormatted, Tr.ResearchDesc.AsFormatted), (node.Name, node.Description));
    }

    [Fact]
    public void ScanBoundsAreComputedOnce()
    {
        // ready starts true, so the first call must leave the bounds untouched at zero. After
        // ready is cleared, the call fills them and sets ready again; 4.46 equals the dig
        // contact's Y at yaw 0 and pitch -30°.
        bool ready = true;
        float min = 0, max = 0;
        int yMin = 0, yMax = 0, halfWidth = 0;
        void ensure() => Bagger288PlannerUtils.EnsureScanBounds(Machine, ref ready, ref min, ref max, ref yMin, ref yMax, ref halfWidth);
        ensure();
        Equal((0f, 0), (max, yMax));
        ready = false;
        ensure();
        Equal((true, 2.46f, 4.46f, 0, 5, 4), (ready, MathF.Round(min, 2), MathF.Round(max, 2), yMin, yMax, halfWidth));
    }

    [Fact]
    public void MachineDigsMovesOnAndStops()
    {
        var rock = proto<ProductProto>(Ids.Products.Rock);
        // Dirt two units thick at (0, 4) and Rock one unit thick at (0, 6); GetProductAt gives
        // null once a tile's thickness reaches zero.
        m_terrain.SetTile(new Vector2i(0, 4), Dirt, 2);
        m_terrain.SetTile(new Vector2i(0, 6), rock, 1);
        var machine = run(place(2), 9);
        Equal((Bagger288Phase.Finished, 2), (machine.Phase, machine.TraveledForwardTiles));
        // With a limit of 2, nine ticks finish the machine after 2 tiles, holding 2 Dirt and 1
        // Rock, which matches the units laid down.
        Equal(new[] { (Dirt, 2), (rock, 1) }, machine.OutputBuffers.Select(b => (b.Product, b.Quantity.Value)));
        machine = place(2);
        machine.ReverseAfterMaxAdvance = true;
        // The terrain is shared within the test, so this run starts on tiles the first run already
        // mined; with reversing on, it still finishes, but back at 0 tiles.
        Equal((Bagger288Phase.Finished, 0), (run(machine, 9).Phase, machine.TraveledForwardTiles));
        m_terrain.SetTile(new Vector2i(0, 4), Dirt, 25);
        // Refilling the Dirt tile to 25 units and running 25 ticks leaves the machine at 0 tiles
        // traveled.
        Equal(0, run(place(2), 25).TraveledForwardTiles);
    }

    [Fact]
    public void PlannerPanelSteersDistanceAndReversing()
    {
        var machine = open(run(place(3), 4));
        var toggle = m_window.All<Toggle>().Single();
        toggle.Switch();
        // Switching on makes the machine reverse after one tick; switching off clears both the
        // current reversal and the reverse-at-limit flag.
        True(run(machine, 1).IsReversing);
        toggle.Switch();
        False(machine.IsReversing || machine.ReverseAfterMaxAdvance);
        var buttons = m_window.All<ButtonText>().ToArray();
        machine.IsReversing = true;
        // Buttons are taken by index in tree order, and the window is refreshed after each click
        // so their enabled states catch up; from a limit of 3, these clicks end at 12.
        foreach (int i in new[] { 2, 0, 3 })
        {
            buttons[i].Click();
            m_window.Update();
        }

        // The clicks also clear the forced reversal and return the phase to NotReady.
        Equal((12, Bagger288Phase.NotReady, false), (machine.MaxAdvanceForwardTiles, machine.Phase, machine.IsReversing));
        machine.MaxAdvanceForwardTiles = 2;
        m_window.Update();
        // At a limit of 2 only buttons 2 and 3 are enabled; at 200 both of those are disabled.
        Equal(new[] { false, false, true, true }, buttons.Select(b => b.IsEnabled));
        machine.MaxAdvanceForwardTiles = 200;
        m_window.Update();
        False(buttons[3].IsEnabled || buttons[2].IsEnabled);
    }

    [Fact]
    public void MinedProductRowAsksForAPortThenWarnsWhenFull()
    {
        // Thirty units give enough Dirt to overfill the 20-unit buffer later.
        m_terrain.SetTile(new Vector2i(0, 4), Dirt, 30);
        var machine = open(run(place(3), 1));
        var row = m_window.All<ProductBufferUi>().Single();
        var warning = row.Icon.All<Icon>().Single();
        // After one tick the row shows 1 of 20 Dirt in the Error state, with the warning icon
        // nested in the row's Icon visible and the assign-port tooltip, because Dirt has no port
        // yet.
        Equal((Dirt, 1, 20, DisplayState.Error, true, Tr.AssignProductToOutputPort.Value), (row.Product, row.Quantity.Value, row.Capacity.Value, row.DisplayedState, warning.IsVisible, row.Icon.TooltipText));
        machine.AddProductPortIndex(Dirt, 1);
        m_window.Update();
        Equal((DisplayState.Good, false), (row.DisplayedState, warning.IsVisible));
        // Thirty more ticks exceed the capacity of 20, and the row turns to Warning.
        run(machine, 30);
        m_window.Update();
        Equal(DisplayState.Warning, row.DisplayedState);
    }

    [Fact]
    public void PortPickerSetsWhatThePortSendsOut()
    {
        var machine = open(place(3));
        var picker = m_window.All<MultipleProductsPickerUi>().First();
        // The picker's only Icon is visible while nothing is picked.
        var empty = picker.All<Icon>().Single();
        picker.Pick(Dirt);
        m_window.Update();
        // Picking through the first picker assigns Dirt to port 0 and leaves port 1 empty.
        Equal((Dirt, 0, false), (machine.GetPortProducts(0).Single(), machine.GetPortProducts(1).Count, empty.IsVisible));
        picker.Unpick(Dirt);
        m_window.Update();
        Equal((false, true), (machine.IsPortSetForProduct(Dirt), empty.IsVisible));
    }

    private T proto<T>(Proto.ID id) where T : Proto => m_game.PrototypesDb.GetOrThrow<T>(id);

    private Bagger288 place(int maxAdvance) => new(Machine, new Vector2i(0, 0), m_terrain) { MaxAdvanceForwardTiles = maxAdvance };

    private static Bagger288 run(Bagger288 machine, int ticks)
    {
        for (int i = 0; i < ticks; i++)
        {
            machine.SimUpdate();
        }

        return machine;
    }

    private Bagger288 open(Bagger288 machine)
    {
        m_window.Open(machine);
        m_window.Update();
        return machine;
    }
}
