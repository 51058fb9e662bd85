// One effect a battle character is under, as its tooltip shows it (icon and texts of the effect's display row).
public class Buff
{
	public ABILITY_NOTIF m_abilityNotif;
}
