// Stand-in for the third-party Unity UI Extensions (namespace UnityEngine.UI.Extensions): imported by the game but none of its types are used.
namespace UnityEngine.UI.Extensions
{
	internal static class UIExtensionsNamespace
	{
	}
}
