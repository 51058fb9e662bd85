// In-house namespaces that the survivor screens name in a `using` but take no type from.
namespace ClientCommon
{
}

namespace StageTemplate
{
}

namespace GameDataConstant
{
}

namespace NewResourceSolution
{
}

namespace SQUAD
{
}

namespace BASE
{
}

namespace ClassElements
{
}

namespace NTNetWork.ProtocolGoogle
{
}

namespace Teldetec.UI_UGUI
{
}
