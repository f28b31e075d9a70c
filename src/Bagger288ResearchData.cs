/*
 * Registers a research node that unlocks the Bagger288 layout entity as a child of the Vehicle
 * Assembly 3 node.
 */
using Mafi;
using Mafi.Core.Mods;
using Mafi.Core.Research;
using Mafi.Base;

namespace Bagger288Mod
{
    internal class Bagger288ResearchData : IResearchNodesData, IModData
    {
        public void RegisterData(ProtoRegistrator registrator)
        {
            ResearchNodeProto parentNode = registrator.PrototypesDb.GetOrThrow<ResearchNodeProto>(Ids.Research.VehicleAssembly3);
            // Sets the duration to 1.5 times the parent's months, rounded; a 4-month parent gives
            // 6.
            int researchMonths = (parentNode.ResearchDuration.Months * 1.5f.ToFix32()).ToIntRounded();
            ResearchNodeProto unlockNode = registrator.ResearchNodeProtoBuilder.Start(
                Tr.ResearchName.AsFormatted,
                Bagger288Ids.Research.UnlockBagger288,
                researchMonths)
                .Description(Tr.ResearchDesc)
                .AddLayoutEntityToUnlock(Bagger288Ids.Machines.Bagger288, false)
                .BuildAndAdd();
            // Places the node four grid columns to the right of the parent and links it as a
            // child.
            unlockNode.GridPosition = parentNode.GridPosition + new Vector2i(4, 0);
            unlockNode.AddParent(parentNode);
        }
    }
}
