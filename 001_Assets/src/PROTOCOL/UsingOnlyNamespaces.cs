// Packet namespaces that files name in a `using` but take no type from: the namespaces exist, nothing more.
namespace PROTOCOL.BATTLE
{
    /// <summary>
    /// An empty internal static class whose only job is to make PROTOCOL.BATTLE exist, so a using
    /// of it compiles. It cannot be instantiated.
    /// </summary>
    internal static class NamespaceHolder
    {
    }
}

namespace PROTOCOL.GAME.ACHIEVEMENTS
{
    internal static class NamespaceHolder
    {
    }
}

namespace PROTOCOL.GAME.Bingo
{
    internal static class NamespaceHolder
    {
    }
}

namespace PROTOCOL.GAME.Fusion
{
    internal static class NamespaceHolder
    {
    }
}

namespace PROTOCOL.GAME.INAPPPURCHASE
{
    internal static class NamespaceHolder
    {
    }
}

namespace PROTOCOL.GAME.Unitask
{
    /// <summary>
    /// Same holder for PROTOCOL.GAME.Unitask. Each namespace here declares its own class of this
    /// name, and they do not clash.
    /// </summary>
    internal static class NamespaceHolder
    {
    }
}

namespace PROTOCOL.MESSENGER
{
    internal static class NamespaceHolder
    {
    }
}

namespace PROTOCOL.RELAY
{
    internal static class NamespaceHolder
    {
    }
}

namespace PROTOCOL.SERVICE
{
    internal static class NamespaceHolder
    {
    }
}

namespace PROTOCOL.WORLD.RANK
{
    internal static class NamespaceHolder
    {
    }
}
