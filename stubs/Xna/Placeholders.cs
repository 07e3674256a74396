// Stand-in for XNA Game Studio 3.1: the game imports these namespaces but uses none of their
// types, so each holds one empty type for the `using` to find.
namespace Microsoft.Xna.Framework.Net
{
    internal static class NetworkPlaceholder
    {
    }
}

namespace Microsoft.Xna.Framework.Input.Touch
{
    internal static class TouchPlaceholder
    {
    }
}
