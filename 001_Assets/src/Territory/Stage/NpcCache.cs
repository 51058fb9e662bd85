/////////////////////////////////////////////////////////////////////////// class : NpcCache
// Whether the NPC models of the last scene are kept for the next one (the territory turns it off).
public static class NpcCache
{
    public static bool Enabled = true;
}
