/*
 * Builds a prototype database with the mod loaded and prints the research node it adds. Lays out a
 * strip of terrain three tiles wide, places the excavator at the origin and opens its inspector.
 * It then alternates simulation ticks with button, toggle and picker actions, printing the
 * window's labels, enabled buttons, buffer rows and port picks after each step.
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

var game = new ProtoRegistrator();
new Bagger288ModEntry().RegisterPrototypes(game);
var db = game.PrototypesDb;
var node = db.GetOrThrow<ResearchNodeProto>(Bagger288Ids.Research.UnlockBagger288);
Console.WriteLine($"{node.Name.Value}, {node.ResearchDuration.Months} months, at {node.GridPosition}");
var terrain = new TerrainManager();
for (int i = 0; i < 30; i++)
{
    // x = i % 3 - 1 gives columns -1..1 and y = i / 3 gives rows 0..9, so i = 16 sets (0, 5); the
    // first 15 tiles (rows 0..4) are Dirt and the rest Rock, each one unit thick.
    terrain.SetTile(new Vector2i(i % 3 - 1, i / 3), db.GetOrThrow<ProductProto>(i < 15 ? Ids.Products.Dirt : Ids.Products.Rock), 1);
}

var machine = new Bagger288(db.GetOrThrow<Bagger288Proto>(Bagger288Ids.Machines.Bagger288), new Vector2i(0, 0), terrain);
var window = new Bagger288Inspector(new UiContext());
window.Open(machine);
show(10, "10 ticks");
// All walks the window tree with each child listed before its own descendants, so this is the
// first button in that order; Click does nothing while the button is disabled.
window.All<ButtonText>().First().Click();
show(0, "clicked -10");
// Single throws unless the window holds exactly one Toggle.
window.All<Toggle>().Single().Switch();
show(0, "switched reverse on");
window.All<MultipleProductsPickerUi>().First().Pick(machine.AllSupportedProducts[0]);
show(30, "picked Dirt for port A, 30 ticks");

// Zero ticks only refreshes the window without advancing the machine.
void show(int ticks, string what)
{
    for (int i = 0; i < ticks; i++)
    {
        machine.SimUpdate();
    }

    // Controls get new values only when their syncers run here, so without this call the printout
    // would show the state from the previous refresh.
    window.Update();
    Console.WriteLine($"\n{what}: {string.Join(" | ", window.All<Label>().Select(l => l.Text))}\nenabled: {string.Join(" ", window.All<ButtonText>().Where(b => b.IsEnabled).Select(b => b.Text))}");
    Console.WriteLine(string.Join("\n", window.All<ProductBufferUi>().Select(row => $"{row.Product.Strings.Name.Value} {row.Quantity.Value}/{row.Capacity.Value} {row.DisplayedState}: {row.Icon.TooltipText}")));
    Console.WriteLine($"ports: {string.Join(" / ", window.All<MultipleProductsPickerUi>().Select(port => string.Join(", ", port.Picked().Select(p => p.Strings.Name.Value))))}");
}
