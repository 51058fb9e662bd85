// Stand-in for third-party libraries the code only names in a `using` (no type of theirs is used): the namespaces exist, nothing more.
namespace Holoville.HOTween
{
    internal static class HOTween
    {
    }
}

namespace Kino
{
    internal static class KinoEffects
    {
    }
}

namespace Soomla.Store
{
    internal static class SoomlaStore
    {
    }
}

namespace P31RestKit
{
    internal static class P31RestKitLib
    {
    }
}

namespace ProBuilder2.Common
{
    internal static class pb_Object
    {
    }
}

namespace ProBuilder2.MeshOperations
{
    internal static class pbMeshOps
    {
    }
}

namespace NxJSON
{
    internal static class NxJSONLib
    {
    }
}

namespace UnitySlots
{
    internal static class UnitySlotsLib
    {
    }
}

namespace uGUI_Sample03
{
    internal static class Sample
    {
    }
}

namespace OutputWindow
{
    internal static class OutputWindowLib
    {
    }
}
