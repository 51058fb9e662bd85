// Namespaces that the client's screens name in a `using` but take no type from: they exist, nothing more.
namespace SERVER
{
	internal static class NamespaceHolder
	{
	}
}

namespace NTemplate
{
	internal static class NamespaceHolder
	{
	}
}

namespace TsGameModel
{
	internal static class NamespaceHolder
	{
	}
}

namespace PublicDelegate
{
	internal static class NamespaceHolder
	{
	}
}

namespace SpriteSheetToken
{
	internal static class NamespaceHolder
	{
	}
}
