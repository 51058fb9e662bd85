// Namespaces that the clan, leaderboard and viewer screens name in a `using` but take no type from: the namespaces exist, nothing more.
namespace SBGameScene
{
	internal static class NamespaceHolder
	{
	}
}

namespace Games
{
	internal static class NamespaceHolder
	{
	}
}
