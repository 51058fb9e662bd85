/*
 * Shows a clan dashboard entry in two cases. Masters, sub-masters and officers see it while the
 * clan has applicants. Other members see it once their clan ID differs from the one last recorded.
 * Opening the clan dialog, through this item's action or any other route caught by the form-loaded
 * listener, hides the entry and records the current clan ID.
 */
using UnityEngine;
using PROTOCOL;

public class DashItemClanRequest : DashboardItem
{
	/// <summary>
	/// Clan ID last acknowledged. It is -1 only until OnStartItem stores the current ID, so already
	/// being in a clan at start does not count as joining a new one.
	/// </summary>
	long m_MyClanId = -1;

	protected override void OnStartItem()
	{
		base.OnStartItem();

		Disable();
		m_MyClanId = NrTSingleton<NewGuildManager>.Instance.GetGuildID();
		NrTSingleton<FormsManager_UGUI>.Instance.AddFormLoadedEventListener(G_ID_UGUI.CLAN_DLG, OnClanDashboardOpened);
	}

	protected override void OnTakeToAction()
	{
		ClanDlg_UGUI dlg = NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.CLAN_DLG) as ClanDlg_UGUI;
		dlg.SetData(ClanDlg_UGUI.ListTab.CLAN_PENDING_REQUESTS);
		Disable();
		m_MyClanId = NrTSingleton<NewGuildManager>.Instance.GetGuildID();
	}

	protected override void UpdatePriority()
	{
		// A clan ID of 0 or less means no clan, and the entry is disabled.
		if (NrTSingleton<NewGuildManager>.Instance.GetGuildID() > 0)
		{
			bool isMaster = NrTSingleton<NewGuildManager>.Instance.IsMaster(NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.m_PersonID);
			bool isSubMaster = NrTSingleton<NewGuildManager>.Instance.IsSubMaster(NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.m_PersonID);
			bool isOfficer = NrTSingleton<NewGuildManager>.Instance.IsOfficer(NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.m_PersonID);

			if (isMaster || isSubMaster || isOfficer)
			{
				if (NrTSingleton<NewGuildManager>.Instance.GetApplicantCount() > 0)
				{
					Enable();
				}
				else
				{
					Disable();
				}
			}
			else if (NrTSingleton<NewGuildManager>.Instance.GetGuildID() != m_MyClanId)
			{
				// Ordinary members have no Disable branch, so once shown the entry stays until the
				// clan dialog opens or the player leaves the clan.
				Enable();
				m_MyClanId = NrTSingleton<NewGuildManager>.Instance.GetGuildID();
			}
		}
		else
		{
			Disable();
		}
	}


	private void OnClanDashboardOpened()
	{
		Disable();
		m_MyClanId = NrTSingleton<NewGuildManager>.Instance.GetGuildID();
	}
}
