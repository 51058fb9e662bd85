// Namespaces that the packet handlers, quests and map files name in a `using` but take no type from: they exist, nothing more.
namespace Blaze
{
    /// <summary>
    /// Each holder is empty and static, so it has no members and can't be created; it exists only
    /// so that the compiler knows the namespace and a `using` of it compiles. Being internal, it is
    /// not visible outside its own assembly.
    /// </summary>
    internal static class ReceiveNamespaceHolder
    {
    }
}

namespace GameChatManager
{
    internal static class ReceiveNamespaceHolder
    {
    }
}

namespace Mail
{
    internal static class ReceiveNamespaceHolder
    {
    }
}

namespace NKC
{
    internal static class ReceiveNamespaceHolder
    {
    }
}

namespace OngoEnums
{
    internal static class ReceiveNamespaceHolder
    {
    }
}

namespace ResourceExtract
{
    internal static class ReceiveNamespaceHolder
    {
    }
}

namespace WebCommon
{
    internal static class ReceiveNamespaceHolder
    {
    }
}

namespace define
{
    internal static class ReceiveNamespaceHolder
    {
    }
}

namespace GameData
{
    internal static class ReceiveNamespaceHolder
    {
    }
}

namespace ConstVariable
{
    internal static class ReceiveNamespaceHolder
    {
    }
}

namespace Teldetec.Framework.Logging
{
    /// <summary>
    /// A dotted name declares each of its outer namespaces too, so a `using` of any of them
    /// compiles without a holder of its own.
    /// </summary>
    internal static class ReceiveNamespaceHolder
    {
    }
}

namespace NDefine
{
    internal static class ReceiveNamespaceHolder
    {
    }
}

namespace ActivityManagerDefine
{
    internal static class ReceiveNamespaceHolder
    {
    }
}

namespace BattleCharacterManager
{
    internal static class ReceiveNamespaceHolder
    {
    }
}

namespace Instro
{
    internal static class ReceiveNamespaceHolder
    {
    }
}

namespace ProjectTitan.QuestSystemUX
{
    internal static class ReceiveNamespaceHolder
    {
    }
}

namespace StageBuildingManager
{
    internal static class ReceiveNamespaceHolder
    {
    }
}

namespace T3Module.Mission
{
    internal static class ReceiveNamespaceHolder
    {
    }
}

namespace ClientCommon_Mobile
{
    internal static class ReceiveNamespaceHolder
    {
    }
}

namespace NrCharUtil
{
    internal static class ReceiveNamespaceHolder
    {
    }
}

namespace Theme
{
    internal static class ReceiveNamespaceHolder
    {
    }
}

namespace NSGameGlobal
{
    internal static class ReceiveNamespaceHolder
    {
    }
}


namespace Sim
{
    /// <summary>
    /// Sim also gets declared by Sim.ResourceSim below; its own holder keeps it declared even if
    /// that block is moved.
    /// </summary>
    internal static class ReceiveNamespaceHolder
    {
    }
}

namespace Sim.ResourceSim
{
    /// <summary>
    /// The holders here are named ReceiveNamespaceHolder, so they cannot clash with another
    /// internal holder of the same name placed in the same namespace.
    /// </summary>
    internal static class ReceiveNamespaceHolder
    {
    }
}
