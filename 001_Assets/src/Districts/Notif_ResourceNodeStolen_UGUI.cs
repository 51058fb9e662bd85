/*
 * Shows a side notice that a resource node changed: it was taken from the local player, it was
 * updated in some other way, or it was removed. SetComponent finds child widgets by name, hooks
 * the button to Close, sets the fixed texts and hides the body. InitializeUpdate or
 * InitializeDelete then shows the body with the matching message.
 */
using UnityEngine;
using UnityEngine.UI;

public class Notif_ResourceNodeStolen_UGUI : Form_UGUI {

    private Button m_btn;
    private Text m_txtBody;

	public Notif_ResourceNodeStolen_UGUI()
    {
    }

    public override void InitializeComponent()
    {
        InstantiatePanel("Mobile/DLG_UGUI_NEW/Messages/Side Resource Node", FormLayer_UGUI.MAIN);
    }

    public override void SetComponent()
    {
        Text txtHeader = null;
        Text txtJustButAlso = null;

        // Passing true includes inactive children. Names must match exactly, and if two children
        // share a name, the later one in the array wins.
        Transform[] ts = Panel.GetComponentsInChildren<Transform>(true);
        for (int i = 0; i < ts.Length; ++i)
        {
            switch (ts[i].name)
            {
                case "txt_header":
                    {
                        txtHeader = ts[i].GetComponent<Text>();
                    }
                    break;
                case "txt_body":
                    {
                        m_txtBody = ts[i].GetComponent<Text>();
                    }
                    break;
                case "txt":
                    {
                        txtJustButAlso = ts[i].GetComponent<Text>();
                    }
                    break;
                case "BTN_auto":
                    {
                        m_btn = ts[i].GetComponent<Button>();
                    }
                    break;
            }
        }

        // The button is optional, but the header and "txt" labels are used below without a null
        // check, so the prefab needs both.
        if (m_btn != null)
        {
            m_btn.onClick.AddListener(Close);
        }

        txtHeader.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32131");
        txtJustButAlso.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32135");
        m_txtBody.enabled = false;
    }

    public void InitializeUpdate(PROTOCOL.GAME.GS_WORLDMAP_TERRITORY_RESOURCE_UPDATE_NFY nfy, GAME.WORLDMAP_TERRITORY_RESOURCE_INFO node)
    {
        m_txtBody.enabled = true;
        long myPersonId = NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.m_PersonID;

        // The taken message is chosen only when the node was not abandoned and some slot 1–3 now
        // has a positive owner other than the player, while that same slot's previous owner was
        // the player. Example: my id 10, lPerson2ID 55, i64PrevOwner2 10 gives the taken text. A
        // nonzero i8Abandon always gives the other text.
        if ((nfy.i8Abandon == 0) &&
            ((node.lPerson1ID > 0 && node.lPerson1ID != myPersonId && nfy.i64PrevOwner1 == myPersonId) ||
            (node.lPerson2ID > 0 && node.lPerson2ID != myPersonId && nfy.i64PrevOwner2 == myPersonId) ||
            (node.lPerson3ID > 0 && node.lPerson3ID != myPersonId && nfy.i64PrevOwner3 == myPersonId)))
        {
            m_txtBody.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32132");
        }
        else
        {
            m_txtBody.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32134");
        }
    }

    public void InitializeDelete(PROTOCOL.GAME.GS_WORLDMAP_TERRITORY_RESOURCE_DELETE_NFY nfy)
    {
        m_txtBody.enabled = true;
        m_txtBody.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32133");
    }
}
