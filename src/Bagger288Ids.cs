/*
 * Holds the prototype IDs the mod registers and looks up: its research node and its machine.
 */
using Mafi;

namespace Bagger288Mod;

public static class Bagger288Ids
{
    public static class Research
    {
        public static readonly Proto.ID UnlockBagger288 = new("Bagger288Unlock");
    }

    public static class Machines
    {
        public static readonly Proto.ID Bagger288 = new("Bagger288");
    }
}
