/*
 * Displays one mailbox entry in a popup and turns the player's choices into mailbox packets.
 * RequestMailInfo must run first: it takes the mail list for an index from the MAIL_DLG form,
 * fills parallel mail-ID, item-ID and item arrays, and sends one info request per mail. SetData
 * then stores the item from each response, picks the admin, friend or regular panel by mail type,
 * wires the action buttons and shows the form. Claim, delete and clan replies send take requests
 * built from those arrays. A claim also shows the received panel, which Update hides after
 * m_receivedTime seconds and, if CloseAfterRewards asked, closes the form.
 */
using System;
using System.Collections.Generic;
using UnityForms;
using UnityEngine;
using UnityEngine.UI;
using PROTOCOL;
using PROTOCOL.GAME;

public class MailMessageDlg_UGUI : Form_UGUI
{
  /// <summary>
  /// Seconds the received panel stays up after a claim; Update counts m_receivedCountdown down from
  /// it, e.g. about 150 frames at 60 fps.
  /// </summary>
  private const float m_receivedTime = 2.5f;

  private MailMessageDlg_Controls m_controls;
  /// <summary>
  /// Parallel arrays indexed by position in the mail list from RequestMailInfo; slot i of each
  /// belongs to the same mail.
  /// </summary>
  private long[] m_mailIDArray;
  private long[] m_itemIDArray;
  private GAME.ITEM[] m_itemArray;
  /// <summary>
  /// Index into the MAIL_DLG list currently shown; -1 until RequestMailInfo runs, and the base the
  /// Prev and Next buttons step from.
  /// </summary>
  private int m_messageIdx = -1;
  /// <summary>
  /// Form that OnClose shows again; when it equals G_ID_UGUI.NONE nothing is reopened and no mail
  /// is marked read.
  /// </summary>
  private G_ID_UGUI m_showOnClose;
  /// <summary>
  /// Set by CloseAfterRewards so Update closes the form once the received countdown runs out.
  /// </summary>
  private bool m_bClose;
  /// <summary>
  /// Count of reward animations that EnableExit(true) must see before it re-enables the exit
  /// buttons.
  /// </summary>
  private int m_numOfRewards;
  private string m_senderName = string.Empty;
  private float m_receivedCountdown = m_receivedTime;
  private List<Button> m_buttons = new List<Button>();
  private List<Animator> m_spoilsAnimatorList = new List<Animator>();
  private Animator m_spoilRewardAnimator { get; set; }

  public MailMessageDlg_UGUI() { }

  /// <summary>
  /// Loads the message panel onto the main layer, keeps it hidden until SetData calls Show, and
  /// fills the fixed button captions from interface text.
  /// </summary>
  public override void InitializeComponent()
  {
    InstantiatePanel("Mobile/GUI/Social/Message", FormLayer_UGUI.MAIN);
    ShowSceneType = FormsManager.FORM_TYPE_POPUP;

    m_controls = Panel.GetComponent<MailMessageDlg_Controls>();

    Hide();

    m_controls.m_txtBtnAccept.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("10");
    m_controls.m_txtBtnDecline.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("202010");
    m_controls.m_txtBtnReplay.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("202012");
    m_controls.m_txtBtnDelete.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("202013");
    m_controls.m_txtBtnClaim.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("202014");
    m_controls.m_txtAdminAttachHeader.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("9");
    m_controls.m_txtAdminWarning.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("202003");
  }

  public override void SetComponent()
  {
    m_controls.m_goRegular.SetActive(true);
    m_controls.m_btnClose.onClick.AddListener(Close);
  }

  public override void Update()
  {
    base.Update();

    // The countdown only runs while the received panel is visible; OnMessageClaim resets it to
    // m_receivedTime when it shows the panel.
    if (m_controls.m_goReceived.activeInHierarchy)
    {
      m_receivedCountdown -= Time.deltaTime;

      if (m_receivedCountdown <= 0f)
      {
        // Hiding the panel stops further countdown; the form closes at this point only when
        // CloseAfterRewards set m_bClose.
        m_controls.m_goReceived.SetActive(false);

        if (m_bClose)
        {
          Close();
        }
      }
    }
  }

  #region SPOILS ANIMATIONS

  /// <summary>
  /// Pauses or resumes by toggling the main animator and setting every spoil animator's speed to 0
  /// or 1; nothing happens while m_spoilRewardAnimator is null, not even for the spoil list.
  /// </summary>
  public void ResumeRewardAnimation(bool resume)
  {
    if (m_spoilRewardAnimator != null)
    {
      if (resume)
      {
        m_spoilRewardAnimator.enabled = true;
        m_spoilRewardAnimator.speed = 1.0f;

        foreach (Animator a in m_spoilsAnimatorList)
        {
          a.speed = 1.0f;
        }
      }
      else
      {
        m_spoilRewardAnimator.enabled = false;
        m_spoilRewardAnimator.speed = 0;

        foreach (Animator a in m_spoilsAnimatorList)
        {
          a.speed = 0;
        }
      }
    }
  }

  /// <summary>
  /// Disabling takes effect at once, but each enable call counts m_numOfRewards down and only the
  /// one that brings it to zero or below re-enables the buttons; e.g. with 3 rewards the third
  /// EnableExit(true) unlocks them. Nothing happens while m_spoilRewardAnimator is null.
  /// </summary>
  public void EnableExit(bool enable)
  {
    if (m_spoilRewardAnimator != null)
    {
      if (enable == false)
      {
        foreach (Button b in m_buttons)
        {
          b.enabled = enable;
        }
      }
      else
      {
        --m_numOfRewards;

        if (m_numOfRewards <= 0)
        {
          foreach (Button b in m_buttons)
          {
            b.enabled = enable;
          }
        }
      }
    }
  }
  #endregion

  /// <summary>
  /// Fills the dialog from a mail-info response; RequestMailInfo must have sized the arrays first,
  /// or the item loop dereferences null.
  /// </summary>
  public void SetData(GS_MAILBOX_MAILINFO_ACK ack)
  {
    // Every action button starts hidden and each case below turns on only those it needs.
    // Listeners are stripped so repeated calls don't stack handlers; a second SetData would
    // otherwise make Delete open two confirmations.
    m_controls.m_btnAccept.gameObject.SetActive(false);
    m_controls.m_btnDecline.gameObject.SetActive(false);
    m_controls.m_btnReply.gameObject.SetActive(false);
    m_controls.m_btnDelete.gameObject.SetActive(false);
    m_controls.m_btnClaim.gameObject.SetActive(false);

    m_controls.m_btnAccept.onClick.RemoveAllListeners();
    m_controls.m_btnDecline.onClick.RemoveAllListeners();
    m_controls.m_btnReply.onClick.RemoveAllListeners();
    m_controls.m_btnDelete.onClick.RemoveAllListeners();

    string message = TKString.NEWString(ack.szMsg);

    // Stores the response's item in every slot whose item ID matches, so later take requests send
    // that item back.
    for (int i = 0; i < m_itemIDArray.Length; ++i)
    {
      if (m_itemIDArray[i] == ack.UserItem.m_nItemID)
      {
        m_itemArray[i] = ack.UserItem;
      }
    }

    long prevMessage = -1;
    long nextMessage = -1;

    // Without the mail list form both neighbors stay -1 and both navigation buttons are hidden.
    MailDlg_UGUI parent = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.MAIL_DLG) as MailDlg_UGUI;

    if (parent != null)
    {
      parent.GetNeighbors(m_messageIdx, out prevMessage, out nextMessage);
    }

    if (prevMessage >= 0)
    {
      m_controls.m_btnPrev.gameObject.SetActive(true);

      // Prev steps to the higher index and Next to the lower: from index 4, Prev requests 5 and
      // Next requests 3. The local copy makes the listener keep this value after m_messageIdx
      // changes.
      int message2idx = m_messageIdx + 1;
      m_controls.m_btnPrev.onClick.RemoveAllListeners();
      m_controls.m_btnPrev.onClick.AddListener(
        () => { RequestMailInfo(message2idx); }
        );
    }
    else
    {
      m_controls.m_btnPrev.gameObject.SetActive(false);
    }

    if (nextMessage >= 0)
    {
      m_controls.m_btnNext.gameObject.SetActive(true);

      int message2idx = m_messageIdx - 1;
      m_controls.m_btnNext.onClick.RemoveAllListeners();
      m_controls.m_btnNext.onClick.AddListener(
        () => { RequestMailInfo(message2idx); }
        );
    }
    else
    {
      m_controls.m_btnNext.gameObject.SetActive(false);
    }

    m_controls.m_txtFriendMsgLevel.text = ack.i16Level.ToString();
    m_controls.m_txtRegularMsgLevel.text = ack.i16Level.ToString();

    switch ((GAME.eMAIL_TYPE)ack.i32MailType)
    {
      // Clan invite: Accept and Decline each open a confirmation before anything is sent.
      case GAME.eMAIL_TYPE.GUILD:
        m_controls.m_txtMsgType.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("1853").ToUpper();
        m_controls.m_btnAccept.gameObject.SetActive(true);
        m_controls.m_btnDecline.gameObject.SetActive(true);
        m_controls.m_btnReply.gameObject.SetActive(false);
        m_controls.m_btnDelete.gameObject.SetActive(false);
        m_controls.m_btnClaim.gameObject.SetActive(false);
        m_controls.m_goAdmin.SetActive(false);
        m_controls.m_goFriend.SetActive(false);
        m_controls.m_goRegular.SetActive(true);

        m_controls.m_txtBtnAccept.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("317").ToUpper();

        m_controls.m_btnAccept.onClick.AddListener(AcceptClanRequest);
        m_controls.m_btnDecline.onClick.AddListener(DeclineClanRequest);

        string message2 = "";
        // The body is interface text 2020 with its targetname parameter replaced by the message
        // text.
        NrTSingleton<CTextParser>.Instance.ReplaceParam(ref message2, NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("2020"), "targetname", TKString.NEWString(ack.szMsg));
        m_controls.m_txtRegularMsgBody.text = message2;
        m_controls.m_txtRegularMsgHeader.text = TKString.NEWString(ack.szSendName).ToUpper();
        break;
      // Shows the friend panel with Accept and Delete visible; Delete opens the delete
      // confirmation.
      case GAME.eMAIL_TYPE.MANAGER:
        m_controls.m_btnAccept.gameObject.SetActive(true);
        m_controls.m_btnDelete.gameObject.SetActive(true);
        m_controls.m_goAdmin.SetActive(false);
        m_controls.m_goFriend.SetActive(true);
        m_controls.m_goRegular.SetActive(false);

        m_controls.m_btnDelete.onClick.AddListener(DeleteMsg);
        break;
      // Admin mails share one layout: a Claim button plus spoil icons for the attached item.
      case GAME.eMAIL_TYPE.NORMALADMIN:
      case GAME.eMAIL_TYPE.NORMALADMIN_VITALUP:
      case GAME.eMAIL_TYPE.NORMALADMIN_ITEMMALL:
      case GAME.eMAIL_TYPE.NORMALADMIN_PRODUCTION:
      case GAME.eMAIL_TYPE.QUEST_ADMIN:
        m_controls.m_btnClaim.gameObject.SetActive(true);
        m_controls.m_goAdmin.SetActive(true);
        m_controls.m_goFriend.SetActive(false);
        m_controls.m_goRegular.SetActive(false);

        // Re-enabled because ClaimMsg disables it after a claim; its listeners are cleared here
        // since the reset above leaves Claim's alone.
        m_controls.m_btnClaim.enabled = true;
        m_controls.m_btnClaim.onClick.RemoveAllListeners();
        m_controls.m_btnClaim.onClick.AddListener(ClaimMsg);
        m_controls.m_txtAdminMsgBody.text = message;
        m_controls.m_txtAdminMsgHeader.text = TKString.NEWString(ack.szSendName);
        if (ack.i32MailType == (int)GAME.eMAIL_TYPE.QUEST_ADMIN)
        {
          m_controls.m_txtMsgType.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("202019");
        }
        else
        {
          m_controls.m_txtMsgType.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("202018");
        }

        for (int i = 0; i < m_itemIDArray.Length; ++i)
        {
          if (m_itemIDArray[i] == ack.UserItem.m_nItemID)
          {
            m_itemArray[i] = ack.UserItem;

            // The item's unique picks the renderer: 6535897 draws a soldier shard, 1000 to 2999
            // inclusive a patch, 70003 expands a loot list, and the final else draws a plain item
            // icon.
            if (ack.UserItem.m_nItemUnique == 8284590)
            {
            }
            else if (ack.UserItem.m_nItemUnique == 6535897)
            {
              int kind = 0;
              // The pairing-ID lookup can give a negative kind; then the raw seal info is used as
              // the kind instead.
              NrTSingleton<NrCharKindInfoManager>.Instance.GetCharKindFromPairingId(ack.UserItem.m_nSealInfo, out kind);

              if (kind < 0)
              {
                kind = ack.UserItem.m_nSealInfo;
              }

              SpriteSheetCommon.SetSoldierShard(m_controls.m_goAdminMsgSpoils[i], kind, ack.UserItem.m_nItemNum,
                    "text/amount_txt", "img", "img/gear", "raw_img", "patch", "soldier_shard", "soldier_shard/msk/portrait", true, 0);
            }
            else if (ack.UserItem.m_nItemUnique >= 1000 && ack.UserItem.m_nItemUnique <= 2999)
            {
              SpriteSheetCommon.SetSpoilPatch(m_controls.m_goAdminMsgSpoils[i], ack.UserItem.m_nItemUnique,
                "text/amount_txt", "img", "raw_img", "soldier_shard", "patch");
            }
            else if (ack.UserItem.m_nItemUnique == 70003)
            {
              // Expands the loot amount list keyed by the item's seal info into both the reward
              // and admin spoil slots, starting at slot 0.
              AddRewardsFromLootUnique(NrTSingleton<ItemMallItemManager>.Instance.m_ItemMallAmounts[m_itemArray[i].m_nSealInfo]);
            }
            else
            {
              SpriteSheetCommon.SetSpoilItemIcon(m_controls.m_goAdminMsgSpoils[i], ack.UserItem.m_nItemUnique, ack.UserItem.m_nItemNum,
                "img", "img/gear", "raw_img", "soldier_shard", "patch", "text/amount_txt", true);
            }

            // The spoil slot at the mail's position is used, so m_goAdminMsgSpoils needs at least
            // as many entries as the mail list.
            m_controls.m_goAdminMsgSpoils[i].SetActive(true);
          }
        }
        break;
      // Player letter: Accept closes, Reply opens the send dialog and Delete asks for
      // confirmation; the level text is hidden.
      case GAME.eMAIL_TYPE.NORMALLETTER:
        m_controls.m_txtMsgType.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("202018");
        m_controls.m_btnAccept.gameObject.SetActive(true);
        m_controls.m_btnReply.gameObject.SetActive(true);
        m_controls.m_btnDelete.gameObject.SetActive(true);
        m_controls.m_goAdmin.SetActive(false);
        m_controls.m_goFriend.SetActive(false);
        m_controls.m_goRegular.SetActive(true);

        m_controls.m_btnAccept.onClick.AddListener(Close);
        m_controls.m_btnReply.onClick.AddListener(Reply);
        m_controls.m_btnDelete.onClick.AddListener(DeleteMsg);
        m_controls.m_txtRegularMsgBody.text = message;
        m_controls.m_txtRegularMsgHeader.text = TKString.NEWString(ack.szSendName);
        m_controls.m_txtRegularMsgLevel.gameObject.SetActive(false);
        break;
      // Same buttons as a letter, but the info/exp image gets the mail sprite from the 2048 atlas
      // in white and its lvl child is hidden; both Find paths must exist under the regular panel
      // or this throws.
      case GAME.eMAIL_TYPE.HQRETIRE:
        m_controls.m_txtMsgType.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("202020");
        m_controls.m_btnAccept.gameObject.SetActive(true);
        m_controls.m_btnDelete.gameObject.SetActive(true);
        m_controls.m_goAdmin.SetActive(false);
        m_controls.m_goFriend.SetActive(false);
        m_controls.m_goRegular.SetActive(true);

        m_controls.m_btnAccept.onClick.AddListener(Close);
        m_controls.m_btnReply.onClick.AddListener(Reply);
        m_controls.m_btnDelete.onClick.AddListener(DeleteMsg);
        m_controls.m_txtRegularMsgBody.text = message;
        m_controls.m_txtRegularMsgHeader.text = TKString.NEWString(ack.szSendName);
        m_controls.m_txtRegularMsgLevel.gameObject.SetActive(false);
        var spriteSheets = NrTSingleton<SpriteSheetManager>.Instance.GetEnum("Mobile/Texture/SoC_Texture_Atlas_2048");

        Image image = m_controls.m_goRegular.transform.Find("info/exp").gameObject.GetComponent<Image>();
        image.sprite = NrTSingleton<SpriteSheetManager>.Instance.GetSprite("SoC_Menu_Mail", spriteSheets);
        image.color = Color.white;

        // turn off HQ level text component
        Transform hqLevel = image.transform.Find("lvl");
        hqLevel.gameObject.SetActive(false);
        break;
      // Any other type gets the letter layout but keeps the level text visible.
      default:
        m_controls.m_txtMsgType.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("202020");
        m_controls.m_btnAccept.gameObject.SetActive(true);
        m_controls.m_btnDelete.gameObject.SetActive(true);
        m_controls.m_goAdmin.SetActive(false);
        m_controls.m_goFriend.SetActive(false);
        m_controls.m_goRegular.SetActive(true);

        m_controls.m_btnAccept.onClick.AddListener(Close);
        m_controls.m_btnReply.onClick.AddListener(Reply);
        m_controls.m_btnDelete.onClick.AddListener(DeleteMsg);
        m_controls.m_txtRegularMsgBody.text = message;
        m_controls.m_txtRegularMsgHeader.text = TKString.NEWString(ack.szSendName);
        break;
    }

    m_senderName = TKString.NEWString(ack.szSendName);

    // Shown only after every field is set.
    Show();
  }

  /// <summary>
  /// Writes the received time into both the regular and admin panels, since SetData leaves only one
  /// of them active.
  /// </summary>
  public void SetTimeData(string received, string expires)
  {
    m_controls.m_txtRegularMsgSent.text = received;
    m_controls.m_txtAdminMsgSent.text = received;
  }

  /// <summary>
  /// When a return form was recorded it is shown again and the entry's first mail is marked read;
  /// this reads m_mailIDArray[0], so RequestMailInfo must have filled it.
  /// </summary>
  public override void OnClose()
  {
    if (m_showOnClose != G_ID_UGUI.NONE)
    {
      NrTSingleton<FormsManager_UGUI>.Instance.Show(m_showOnClose);

      MailDlg_UGUI parent = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.MAIL_DLG) as MailDlg_UGUI;

      if (parent != null)
      {
        parent.MarkRead(m_mailIDArray[0]);
      }
    }

    base.OnClose();
  }

  public void ShowOnClose(G_ID_UGUI id)
  {
    m_showOnClose = id;
  }

  /// <summary>
  /// Returns null when the mail list form is not loaded; RequestMailInfo reads Count from the
  /// result, so it needs that form loaded.
  /// </summary>
  public List<GS_MAILBOX_INFO> GetInfoList(int mailIndex)
  {
    MailDlg_UGUI parent = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.MAIL_DLG) as MailDlg_UGUI;

    if (parent != null)
    {
      return parent.GetInfoList(mailIndex);
    }

    return null;
  }

  /// <summary>
  /// One index can map to several mails: a list of 3 gives 3-slot arrays and sends 3 info requests,
  /// one per mail ID. Item slots keep their default until SetData matches a response's item ID.
  /// </summary>
  public void RequestMailInfo(int messageIdx)
  {
    List<GS_MAILBOX_INFO> mailList = GetInfoList(messageIdx);

    m_messageIdx = messageIdx;
    m_mailIDArray = new long[mailList.Count];
    m_itemIDArray = new long[mailList.Count];
    m_itemArray = new GAME.ITEM[mailList.Count];

    for (int i = 0; i < mailList.Count; ++i)
    {
      m_mailIDArray[i] = mailList[i].i64MailID;
      m_itemIDArray[i] = mailList[i].i64ItemID;

      GS_MAILBOX_MAILINFO_REQ req = new GS_MAILBOX_MAILINFO_REQ();
      req.nMailBoxIdx = m_mailIDArray[i];
      SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.eGAME_PACKET_ID.GAME_MAILBOX_MAILINFO_REQ, req);
    }
  }

  /// <summary>
  /// Closes now unless the received panel is still counting down; then m_bClose lets Update close
  /// the form when the countdown ends.
  /// </summary>
  public void CloseAfterRewards()
  {
    m_bClose = true;

    if (m_controls.m_goReceived.activeInHierarchy)
    {
      if (m_receivedCountdown <= 0f)
      {
        Close();
      }
    }
    else
    {
      Close();
    }
  }

  /// <summary>
  /// Confirmation callback for Delete: after StateTracker caches resources and shards, sends one
  /// take request per mail with no money, the stored item and i8Accept 0.
  /// </summary>
  private void OnMessageDelete(object obj)
  {
    NrTSingleton<StateTracker>.Instance.CacheResources();
    NrTSingleton<StateTracker>.Instance.CacheShards();

    for (int i = 0; i < m_mailIDArray.Length; ++i)
    {
      GS_MAILBOX_TAKE_REQ req = new GS_MAILBOX_TAKE_REQ();
      req.nIdx = m_mailIDArray[i];
      req.nMoney = 0;
      req.nItem = m_itemArray[i];
      req.i64SolID_Trade = 0;
      req.i8Accept = 0;
      SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.eGAME_PACKET_ID.GAME_MAILBOX_TAKE_REQ, req);
    }
  }

  private void OnMessageClaim()
  {
    NrTSingleton<StateTracker>.Instance.CacheResources();
    NrTSingleton<StateTracker>.Instance.CacheShards();

    for (int i = 0; i < m_mailIDArray.Length; ++i)
    {
      GS_MAILBOX_TAKE_REQ req = new GS_MAILBOX_TAKE_REQ();
      req.nIdx = m_mailIDArray[i];
      req.nMoney = 0;
      req.nItem = m_itemArray[i];
      req.i64SolID_Trade = 0;
      req.i8Accept = 0;
      SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.eGAME_PACKET_ID.GAME_MAILBOX_TAKE_REQ, req);

      // Only positions that have a reward slot are drawn; take requests for later mails are still
      // sent.
      if (i < m_controls.m_goRewards.Length)
      {
        if (m_itemArray[i].m_nItemUnique == 6535897)
        {
          int kind = 0;
          NrTSingleton<NrCharKindInfoManager>.Instance.GetCharKindFromPairingId(m_itemArray[i].m_nSealInfo, out kind);

          if (kind < 0)
          {
            kind = m_itemArray[i].m_nSealInfo;
          }

          SpriteSheetCommon.SetSoldierShard(m_controls.m_goRewards[i], kind, m_itemArray[i].m_nItemNum,
                "text/amount_txt", "img", "img/gear", "raw_img", "patch", "soldier_shard", "soldier_shard/msk/portrait", true, 0);

          // Each SpoilItem_Controls under the slot gets the shard kind and count, with the
          // previous and new counts at -1 and no animation callback.
          SpoilItem_Controls[] c = m_controls.m_goRewards[i].GetComponentsInChildren<SpoilItem_Controls>(true);
          foreach (SpoilItem_Controls s in c)
          {
            s.m_characterShardId = kind;
            s.m_characterShardCount = m_itemArray[i].m_nItemNum;
            s.m_prevCharacterShardCount = -1;
            s.m_newCharacterShardCount = -1;

            s.m_rewardAnimationCallback = null;
          }
        }
        else if (m_itemArray[i].m_nItemUnique >= 1000 && m_itemArray[i].m_nItemUnique <= 2999)
        {
          SpriteSheetCommon.SetSpoilPatch(m_controls.m_goRewards[i], m_itemArray[i].m_nItemUnique,
            "text/amount_txt", "img", "raw_img", "soldier_shard", "patch");

          SpoilItem_Controls[] c = m_controls.m_goRewards[i].GetComponentsInChildren<SpoilItem_Controls>(true);
          foreach (SpoilItem_Controls s in c)
          {
            s.m_characterShardId = -1;
            s.m_characterShardCount = -1;
            s.m_prevCharacterShardCount = -1;
            s.m_newCharacterShardCount = -1;

            s.m_rewardAnimationCallback = null;
          }
        }
        else if (m_itemArray[i].m_nItemUnique == 70003)
        {
        }
        else
        {
          SpriteSheetCommon.SetSpoilItemIcon(m_controls.m_goRewards[i], m_itemArray[i].m_nItemUnique, m_itemArray[i].m_nItemNum,
            "img", "img/gear", "raw_img", "soldier_shard", "patch", "text/amount_txt", true);

          SpoilItem_Controls[] c = m_controls.m_goRewards[i].GetComponentsInChildren<SpoilItem_Controls>(true);
          foreach (SpoilItem_Controls s in c)
          {
            s.m_characterShardId = -1;
            s.m_characterShardCount = -1;
            s.m_prevCharacterShardCount = -1;
            s.m_newCharacterShardCount = -1;

            s.m_rewardAnimationCallback = null;
          }
        }

        // The slot is activated for every mail in range, including 70003 items, whose slots
        // AddRewardsFromLootUnique filled during SetData.
        m_controls.m_goRewards[i].SetActive(true);
      }
    }

    // Shows the received panel and restarts the countdown that Update runs; skipped when there
    // were no mails.
    if (m_mailIDArray.Length > 0)
    {
      m_receivedCountdown = m_receivedTime;
      m_controls.m_goReceived.SetActive(true);
    }
  }

  /// <summary>
  /// The payload is cast with as, so any other object type leaves request null; the friend response
  /// is sent before the mail take request.
  /// </summary>
  private void OnFriendRequest(object obj)
  {
    FriendRequestResponse request = obj as FriendRequestResponse;

    SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.eGAME_PACKET_ID.GAME_FRIEND_REQUEST_RESPONSE_REQ, request.pFriendPacket);
    SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.eGAME_PACKET_ID.GAME_MAILBOX_TAKE_REQ, request.pMailPacket);
  }

  /// <summary>
  /// Disabling the claim button stops repeat sends until SetData re-enables it for the next admin
  /// mail.
  /// </summary>
  public void ClaimMsg()
  {
    OnMessageClaim();
    m_controls.m_btnClaim.enabled = false;
  }

  /// <summary>
  /// OnMessageDelete runs only if the player confirms the OK/Cancel box.
  /// </summary>
  public void DeleteMsg()
  {
    MsgBoxDlg_UGUI dlg = NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.MSGBOX_DLG) as MsgBoxDlg_UGUI;
    dlg.SetMsg(new YesDelegate(OnMessageDelete), null, NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("4"), NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("19920"), eMsgType.MB_OK_CANCEL);
  }

  /// <summary>
  /// Opens an OK/Cancel box that calls SendClanAccept on confirm.
  /// </summary>
  private void AcceptClanRequest()
  {
    MsgBoxDlg_UGUI dlg = NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.MSGBOX_DLG) as MsgBoxDlg_UGUI;
    dlg.SetMsg(new YesDelegate(SendClanAccept), null, null, null, NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("317").ToUpper(), NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("19921"), eMsgType.MB_OK_CANCEL);
  }

  /// <summary>
  /// Accept and decline act on the first mail only and differ just in i8Accept: 1 accepts, 0
  /// declines.
  /// </summary>
  private void SendClanAccept(object obj)
  {
    GS_MAILBOX_TAKE_REQ req = new GS_MAILBOX_TAKE_REQ();
    req.nIdx = m_mailIDArray[0];
    req.i8Accept = 1;
    SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.eGAME_PACKET_ID.GAME_MAILBOX_TAKE_REQ, req);
  }

  private void DeclineClanRequest()
  {
    MsgBoxDlg_UGUI dlg = NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.MSGBOX_DLG) as MsgBoxDlg_UGUI;
    dlg.SetMsg(new YesDelegate(SendClanDecline), null, null, null, NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("202010"), NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("19922"), eMsgType.MB_OK_CANCEL);
  }

  private void SendClanDecline(object obj)
  {
    GS_MAILBOX_TAKE_REQ req = new GS_MAILBOX_TAKE_REQ();
    req.nIdx = m_mailIDArray[0];
    req.i8Accept = 0;
    SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.eGAME_PACKET_ID.GAME_MAILBOX_TAKE_REQ, req);
  }

  private void AcceptFriendRequest()
  {
  }

  private void DeclineFriendRequest()
  {
  }

  /// <summary>
  /// Opens the send dialog in reply mode, addressed to the header text, and has it reopen this
  /// dialog when it closes.
  /// </summary>
  public void Reply()
  {
    MailSendDlg_UGUI dlg = (MailSendDlg_UGUI)NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.MAIL_SEND_DLG);

    if (dlg != null)
    {
      dlg.SetMode(MailSendDlg_UGUI.eMAILSEND_MODE.REPLY);
      dlg.ShowOnClose(G_ID_UGUI.MAIL_MESSAGE_DLG);
      dlg.SetRecipient(m_controls.m_txtRegularMsgHeader.text);
    }
  }

  /// <summary>
  /// Fills reward and admin spoil slots in list order; once index reaches the length of either
  /// array, the remaining entries are skipped, e.g. 5 entries with 3 slots draw entries 0 to 2.
  /// </summary>
  public void AddRewardsFromLootUnique(List<GAME.LOOT_TABLE_AMOUNT_INFO> items)
  {
    int index = 0;

    foreach (GAME.LOOT_TABLE_AMOUNT_INFO info in items)
    {
      if (index >= m_controls.m_goRewards.Length)
        continue;

      if (index >= m_controls.m_goAdminMsgSpoils.Length)
        continue;

      if (info.i8ItemType == (byte)NrPropertyType.ITEM)
      {
        SpriteSheetCommon.SetSpoilItemIcon(m_controls.m_goRewards[index], (int)info.i64ItemId, info.i32Amount,
          "img", "img/gear", "raw_img", "soldier_shard", "patch", "text/amount_txt", true);
        SpriteSheetCommon.SetSpoilItemIcon(m_controls.m_goAdminMsgSpoils[index], (int)info.i64ItemId, info.i32Amount,
          "img", "img/gear", "raw_img", "soldier_shard", "patch", "text/amount_txt", true);
      }
      else if (info.i8ItemType == (byte)NrPropertyType.CHAR)
      {
        int kind = 0;
        NrTSingleton<NrCharKindInfoManager>.Instance.GetCharKindFromPairingId((int)info.i64ItemId, out kind);

        if (kind < 0)
        {
          kind = (int)info.i64ItemId;
        }

        SpriteSheetCommon.SetSoldierShard(m_controls.m_goRewards[index], kind, info.i32Amount,
          "text/amount_txt", "img", "img/gear", "raw_img", "patch/", "soldier_shard", "soldier_shard/msk/portrait", true, 0);
        SpriteSheetCommon.SetSoldierShard(m_controls.m_goAdminMsgSpoils[index], kind, info.i32Amount,
          "text/amount_txt", "img", "img/gear", "raw_img", "patch/", "soldier_shard", "soldier_shard/msk/portrait", true, 0);
      }
      else if (info.i8ItemType == (byte)NrPropertyType.CARD)
      {
        // Handled exactly like CHAR, including the negative-kind fallback.
        int kind = 0;
        NrTSingleton<NrCharKindInfoManager>.Instance.GetCharKindFromPairingId((int)info.i64ItemId, out kind);

        if (kind < 0)
        {
          kind = (int)info.i64ItemId;
        }

        SpriteSheetCommon.SetSoldierShard(m_controls.m_goRewards[index], kind, info.i32Amount,
          "text/amount_txt", "img", "img/gear", "raw_img", "patch/", "soldier_shard", "soldier_shard/msk/portrait", true, 0);
        SpriteSheetCommon.SetSoldierShard(m_controls.m_goAdminMsgSpoils[index], kind, info.i32Amount,
          "text/amount_txt", "img", "img/gear", "raw_img", "patch/", "soldier_shard", "soldier_shard/msk/portrait", true, 0);
      }
      else if (info.i8ItemType == (byte)NrPropertyType.PATCH)
      {
        SpriteSheetCommon.SetSpoilPatch(m_controls.m_goRewards[index], (int)info.i64ItemId,
          "text/amount_txt", "img", "raw_img", "soldier_shard", "patch");
        SpriteSheetCommon.SetSpoilPatch(m_controls.m_goAdminMsgSpoils[index], (int)info.i64ItemId,
          "text/amount_txt", "img", "raw_img", "soldier_shard", "patch");
      }

      // Slots are activated and index advanced for every entry in range, even one whose type
      // matched none of the branches.
      m_controls.m_goRewards[index].SetActive(true);
      m_controls.m_goAdminMsgSpoils[index].SetActive(true);

      ++index;
    }
  }
}
