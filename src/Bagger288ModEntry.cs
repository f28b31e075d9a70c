/*
 * Mod entry point that registers the machine data first, then the research data.
 */
using Mafi.Core.Mods;

namespace Bagger288Mod;

public class Bagger288ModEntry : IMod
{
    public void RegisterPrototypes(ProtoRegistrator registrator)
    {
        registrator.RegisterData<Bagger288Data>();
        registrator.RegisterData<Bagger288ResearchData>();
    }
}
