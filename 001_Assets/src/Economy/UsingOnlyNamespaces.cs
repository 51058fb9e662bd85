// Names the economy screens take in a `using` (or an alias) but use nothing of: they exist, nothing more.
namespace NGUI_COMMON
{
	internal static class NamespaceHolder
	{
	}
}

namespace DataTable
{
	internal static class NamespaceHolder
	{
	}
}

namespace GetQPS
{
	// the alias target of the achievement pop-up's "QPSID"
	public enum ItemID
	{
	}
}

// the alias target of the shop pop-ups' "ENUM_UI_BUTTON_TYPE"
public static class NrTableUIButtonInfo
{
	public enum BUTTON_TYPE
	{
	}
}

namespace Soldiers
{
	internal static class NamespaceHolder
	{
	}
}

namespace inapp
{
	internal static class NamespaceHolder
	{
	}
}

namespace GameDataMessages
{
	internal static class NamespaceHolder
	{
	}
}
