/*
 * Runs the name entry step. On entry it subscribes to the server's name-set event and makes sure
 * the search dialog is open, reopening it every frame if it closes. Submitting text sends a rename
 * request for the main character, blocks exclusive objects and shows an overlay. The server reply
 * clears both, then either closes the dialog and fires confirmEvent or shows an error inside the
 * dialog. Leaving the state unsubscribes and lifts the block.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using DalvovioUtility;

namespace Dalvovio.Ftue.Actions
{
    [HutongGames.PlayMaker.ActionCategory("Dalvovio Functions")]
    [HutongGames.PlayMaker.Tooltip("Brings up the enter name dialog")]
    public class EnterPlayerName : HutongGames.PlayMaker.FsmStateAction
    {
        public HutongGames.PlayMaker.FsmEvent confirmEvent;
        public UnityEngine.GameObject selectionOverlayPrefab;
        GameObject selectionOverlay;

        public override void OnEnter()
        {
            base.OnEnter();

            PROTOCOL.NrReceiveGame.s_nameSetEvent.AddListener(OnEnterName);
            ValidateNameDialog();
        }

        public override void OnExit()
        {
            // Cleared here too, so an exit while a request is pending does not leave input
            // blocked.
            ExclusiveObjectManager.BlockAll = false;
            PROTOCOL.NrReceiveGame.s_nameSetEvent.RemoveListener(OnEnterName);
            base.OnExit();
        }

        public override void OnUpdate()
        {
            // Polling each frame brings the dialog back if it is closed while this state is still
            // active.
            ValidateNameDialog();
        }

        /// <summary>
        /// Submit handler given to the dialog; obj should be the typed name, and anything other
        /// than a string gives null.
        /// </summary>
        void RequestNameChange(object obj)
        {
            string newName = obj as string;
            PROTOCOL.WORLD.WS_CHANGE_CHAR_NAME_REQ wsCharName = new PROTOCOL.WORLD.WS_CHANGE_CHAR_NAME_REQ();
            
            NrPersonInfoUser charInfo = NrTSingleton<NkCharManager>.Instance.GetCharPersonInfo( 1 );// main character is at 1
            // The request carries both the current name and the new one, copied into the packet's
            // fields by TKString.StringChar.
            TKString.StringChar(charInfo.GetCharName(), ref wsCharName.szCharName);
            TKString.StringChar(newName, ref wsCharName.szChangeName);

            wsCharName.nPersonID = charInfo.GetPersonID();
	        PROTOCOL.SendPacket.GetInstance().SendObject( (int)PROTOCOL.WORLD.ID.WORLD_ID.eWORLD_CHANGE_CHAR_NAME_REQ, wsCharName );

           // The block and the overlay stay in place until OnEnterName or OnExit clears them.
           ExclusiveObjectManager.BlockAll = true;
           selectionOverlay = InstantiatePrefab.AddInstantiatedPrefab(selectionOverlayPrefab);
        }

        void OnEnterName(int errorCode)
        {
            ExclusiveObjectManager.BlockAll = false;
            InstantiatePrefab.RemoveInstantiatedPrefab(selectionOverlayPrefab, true);

            // Zero is success, and every code other than 0, -1 and 1 is treated as an invalid
            // name, which gets the third message.
            switch (errorCode)
            {
                case 0: //Success
                    Confirm();
                    break;
                case -1: //Request failed
                    Deny(NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("203090"));
                    break;
                case 1: //Name already in use
                    Deny(NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("203094"));
                    break;
                default: //Invalid name
                    Deny(NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("203093"));
                    break;
            }
        }

        void Confirm()
        {
            // The dialog is closed only if it is still loaded; confirmEvent then fires when it is
            // set.
            GenericSearchDlg_UGUI searchDlg = (GenericSearchDlg_UGUI)FormsManager_UGUI.Instance.GetForm(G_ID_UGUI.GENERIC_SEARCH_DLG);
            if (searchDlg != null)
            {
                FormsManager_UGUI.Instance.CloseForm(G_ID_UGUI.GENERIC_SEARCH_DLG);
            }
            if(null != confirmEvent)
            {
                Fsm.Event(confirmEvent);
            }
        }

        void Deny( string errorText )
        {
            // The dialog stays open with the error shown, so the player can submit another name.
            GenericSearchDlg_UGUI searchDlg = (GenericSearchDlg_UGUI)FormsManager_UGUI.Instance.GetForm(G_ID_UGUI.GENERIC_SEARCH_DLG);
            if (searchDlg != null)
            {
                searchDlg.SetError(errorText);
            }
        }

        void ValidateNameDialog()
        {
            GenericSearchDlg_UGUI searchDlg = (GenericSearchDlg_UGUI)FormsManager_UGUI.Instance.GetForm(G_ID_UGUI.GENERIC_SEARCH_DLG);
            // Returning early when the dialog exists keeps the per-frame poll from loading a
            // second copy or resetting its data.
            if( null != searchDlg )
            {
                return;
            }

            searchDlg = (GenericSearchDlg_UGUI)FormsManager_UGUI.Instance.LoadForm(G_ID_UGUI.GENERIC_SEARCH_DLG);
            if (searchDlg != null)
            {
                // RequestNameChange becomes the callback for the submitted text.
                searchDlg.SetData(RequestNameChange,
                                    NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("203089"),
                                    G_ID_UGUI.NONE );
            }
        }
    }
}
