using UnityEngine;

using PROTOCOL;

/// <summary>
/// Form that stays open until an item move ack arrives and optionally reports a successful move.
/// </summary>
public class ClickBlockerDlg_UGUI : Form_UGUI
{
    // Callback for when an item move is successful
    public delegate void OnItemMoveCallback(long _nItemID);
    private OnItemMoveCallback m_itemMoveCallback;
    private long m_nItemMoveCallbackID;

    public override void InitializeComponent()
    {
        ShowSceneType = UnityForms.FormsManager.FORM_TYPE_MAIN;
        InstantiatePanel("Mobile/DLG_UGUI/Main/CLICK_BLOCKER", FormLayer_UGUI.MAIN);
    }

    public override void SetComponent()
    {
    }

    public override void Update()
    {
    }

    /// <summary>
    /// The form closes on every ack; the callback fires only on success for the registered item ID.
    /// </summary>
    public void OnAck(GS_ITEM_MOVE_ACK _ACK)
    {
        // If item move successful, and we're looking for a callback, invoke the callback
        if (_ACK.m_nResult == (int)eRESULT.SUCC && _ACK.m_cDestItemInfo.m_nItemID == m_nItemMoveCallbackID && m_itemMoveCallback != null)
        {
            m_itemMoveCallback(_ACK.m_cDestItemInfo.m_nItemID);
        }

        Close();
    }

    /// <summary>
    /// Only one callback is held; a new call replaces the previous ID and callback.
    /// </summary>
    public void SetItemMoveCallback(long _itemID, OnItemMoveCallback _callback)
    {
        m_nItemMoveCallbackID = _itemID;
        m_itemMoveCallback = _callback;
    }
}
