// Stand-in for the Boomlagoon.JSON namespace: ArModeManager names it and uses nothing in it.
namespace Boomlagoon.JSON
{
    internal static class JSONNamespace
    {
    }
}
