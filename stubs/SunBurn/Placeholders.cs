// Stand-in for the SunBurn lighting engine: the game imports these namespaces but uses none of
// their types, so each holds one empty type for the `using` to find.
namespace SynapseGaming.LightingSystem.Effects
{
    internal static class EffectsPlaceholder
    {
    }
}

namespace SynapseGaming.LightingSystem.Geometry
{
    internal static class GeometryPlaceholder
    {
    }
}

namespace SynapseGaming.LightingSystem.Subsystems
{
    internal static class SubsystemsPlaceholder
    {
    }
}

namespace SunBurn
{
    internal static class SunBurnPlaceholder
    {
    }
}

namespace SunBurn.Content
{
    internal static class ContentPlaceholder
    {
    }
}
