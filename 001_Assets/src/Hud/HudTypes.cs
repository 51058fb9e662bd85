// The person whose info the Main HUD shows: the player's own character.
public enum PERSON_TYPE
{
    WITHOUT_INVENTORY = NkCharManager.SELF,
}

// A namespace the Main HUD names in a `using` but takes no type from.
namespace NL.CombatRating
{
    internal static class NamespaceHolder
    {
    }
}
