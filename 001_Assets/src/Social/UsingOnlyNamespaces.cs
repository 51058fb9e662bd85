// Namespaces that the social screens name in a `using` but take no type from: the namespaces exist, nothing more.
namespace Nanostray2.Zone
{
	internal static class NamespaceHolder
	{
	}
}

namespace NanoStray3
{
	internal static class NamespaceHolder
	{
	}
}

namespace TPSystem
{
	internal static class NamespaceHolder
	{
	}
}

namespace PACKET.Zone
{
	internal static class NamespaceHolder
	{
	}
}

namespace SERVICE
{
	internal static class NamespaceHolder
	{
	}
}

namespace MYWEBPROTOCOL
{
	internal static class NamespaceHolder
	{
	}
}

namespace NewIo
{
	internal static class NamespaceHolder
	{
	}
}

namespace ResData
{
	internal static class NamespaceHolder
	{
	}
}
