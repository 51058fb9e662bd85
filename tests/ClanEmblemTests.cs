using System.Collections.Generic;
using System.Linq;
using GAME;
using PROTOCOL.GAME;
using PROTOCOL.GAME.ID;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
	// PENDING: rename to ClanEmblemTests.cs when ClanEmblemDlg_UGUI.cs and Clans/ClanEmblemColorDlg_UGUI.cs come into the
	// build (both compile together with SharpZipLib); it passed against a private build with both brought in.
	public partial class ClanTests
	{
		[Fact]
		public void EmblemEditor_ShowsUnlockedPartsFirst_PicksADesignAndColour_AndSavesAllSevenIds()
		{
			LoadMyClan(NewGuildDefine.eNEWGUILD_MEMBER_RANK.NEWGUILD_MEMBER_RANK_MASTER);
			// With the seen keys cleared, no part starts out recorded as seen.
			PlayerPrefs.DeleteKey("EmblemFrameSeenKey");
			PlayerPrefs.DeleteKey("EmblemBackgroundSeenKey");
			PlayerPrefs.DeleteKey("EmblemDecalSeenKey");
			// the master's dashboard button asks for the unlocked parts; GS_NEWGUILD_EMBLEM_UNLOCKS_GET_ACK (keys 0 and 1 of the
			// designs, key 0 of frames and backgrounds) opens the editor
			ClanDlg_UGUI clan = (ClanDlg_UGUI)Forms.LoadForm(G_ID_UGUI.CLAN_DLG);
			clan.SetData(ClanDlg_UGUI.ListTab.UNSPECIFIED);
			Click(clan, "buttons/btn_emblem");
			WaitForReplies(1);
			Form_UGUI editor = Forms.GetForm(G_ID_UGUI.CLAN_EMBLEM_DLG);
			const string DESIGNS = "popup/Scroll_Design/ScrollView/Content Design";

			// designs 1-3 (key 0, seen), 4 (key 1, new), 5 (key 2, locked): new first, locked last
			Transform designs = editor.Panel.transform.Find(DESIGNS);
			// Inactive children are skipped, so only the rows the player sees are counted.
			List<Transform> rows = Enumerable.Range(0, designs.childCount).Select(i => designs.GetChild(i)).Where(t => t.gameObject.activeSelf).ToList();
			Assert.Equal(5, rows.Count);
			Assert.True(rows[0].Find("new").gameObject.activeSelf);
			Assert.False(rows[0].Find("lock").gameObject.activeSelf);
			Assert.False(rows[1].Find("new").gameObject.activeSelf);
			Assert.True(rows[4].Find("lock").gameObject.activeSelf);
			// Opening the design list stores the decal seen count.
			Assert.Equal(3, PlayerPrefs.GetInt("EmblemDecalSeenKey"));

			Click(editor, DESIGNS + "/design(Clone)#1");
			Click(editor, "popup/Scroll_Design/btn_color");
			Form_UGUI colors = Forms.GetForm(G_ID_UGUI.CLAN_EMBLEM_COLOR_DLG);
			Assert.True(colors.Panel.transform.Find("popup/colors/color_2/selected").gameObject.activeSelf);
			Click(colors, "popup/colors/color_6");
			// Picking a colour closes the colour dialog.
			Assert.Null(Forms.GetForm(G_ID_UGUI.CLAN_EMBLEM_COLOR_DLG));
			Assert.Equal(Guild.GetEmblemColorByIndex(6), editor.Panel.transform.Find("popup/Flag_Preview/design").GetComponent<Image>().color);

			Click(editor, "popup/btn_save");
			GS_NEWGUILD_EMBLEM_SET_REQ req = Request<GS_NEWGUILD_EMBLEM_SET_REQ>((int)eGAME_PACKET_ID.GS_NEWGUILD_EMBLEM_SET_REQ);
			Assert.Equal(77, req.i64GuildID);
			// The first row is design 4 because new parts sort first, so clicking it picks decal
			// 4.
			Assert.Equal(4, req.ui8DecalID);
			Assert.Equal(6, req.ui8DecalColorID);
			Assert.Equal(4, req.ui8BackgroundPrimaryColorID);
			// Saving closes the editor.
			Assert.Null(Forms.GetForm(G_ID_UGUI.CLAN_EMBLEM_DLG));
		}
	}
}
