/*
 * Declares the mod's localized strings, each pairing a translation key with its English text
 * through Loc.Str. They are built once as static readonly fields. The tests compare ResearchName
 * and ResearchDesc with the research node, and AssignProductToOutputPort with a buffer row's
 * tooltip.
 */
using Mafi.Localization;

namespace Bagger288Mod;

public static class Tr
{
    public static readonly LocStr
        ResearchName = Loc.Str("Bagger288ResearchName", "Unlock Bagger288"),
        ResearchDesc = Loc.Str("Bagger288ResearchDesc", "Unlocks the Bagger288 bucket-wheel excavator."),
        Planner = Loc.Str("Bagger288Planner", "Planner"),
        TraveledForward = Loc.Str("Bagger288TraveledForward", "Traveled forward"),
        TravelDistance = Loc.Str("Bagger288TravelDistance", "Travel distance"),
        ReverseWhenDistanceReached = Loc.Str("Bagger288ReverseWhenDistanceReached", "Reverse when distance reached"),
        MinedProducts = Loc.Str("Bagger288MinedProducts", "Mined products"),
        OutputPorts = Loc.Str("Bagger288OutputPorts", "Output ports"),
        AssignProductToOutputPort = Loc.Str("Bagger288AssignProductToOutputPort", "Assign this product to an output port.");
}
