// Namespaces the soldier model names only in a using (no type of theirs is used).
namespace Protocol
{
}

namespace Room_Barrack
{
}

namespace Symbols
{
}
