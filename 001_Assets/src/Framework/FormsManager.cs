using System;

namespace UnityForms
{
    // The old form manager: its forms are the UGUI forms of the same id name (FormsManager_UGUI);
    // an old id without a UGUI form has no form here (never shown, nothing to close).
    public class FormsManager
    {
        public const int FORM_TYPE_MAIN = 0;
        public const int FORM_TYPE_POPUP = 1;

        /// <summary>
        /// Maps an old id to the UGUI id by enum member name, not by numeric value. It returns
        /// false, with uguiID left as NONE, when the value has no G_ID name or G_ID_UGUI has no
        /// member of that name.
        /// </summary>
        private static bool GetUGUIID(G_ID id, out G_ID_UGUI uguiID)
        {
            uguiID = G_ID_UGUI.NONE;
            string name = Enum.GetName(typeof(G_ID), id);
            if (name == null || !Enum.IsDefined(typeof(G_ID_UGUI), name))
            {
                return false;
            }
            uguiID = (G_ID_UGUI)Enum.Parse(typeof(G_ID_UGUI), name);
            return true;
        }

        // The loaded form; the message box comes as the old MsgBoxUI.
        public object LoadForm(G_ID id)
        {
            G_ID_UGUI uguiID;
            if (!GetUGUIID(id, out uguiID))
            {
                return null;
            }
            // This is null when the id is blocked or its form could not be created; `as` then
            // gives null, so null is returned.
            Form_UGUI form = NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(uguiID);
            MsgBoxDlg_UGUI msgBox = form as MsgBoxDlg_UGUI;
            if (msgBox != null)
            {
                return new MsgBoxUI(msgBox);
            }
            return form;
        }

        public void ShowForm(G_ID id)
        {
            G_ID_UGUI uguiID;
            if (GetUGUIID(id, out uguiID))
            {
                // ShowHide loads and shows the form only if it is not loaded yet. Show then covers
                // a form that was already loaded, so the pair shows the form either way.
                NrTSingleton<FormsManager_UGUI>.Instance.ShowHide(uguiID);
                NrTSingleton<FormsManager_UGUI>.Instance.Show(uguiID);
            }
        }

        public bool IsShow(G_ID id)
        {
            G_ID_UGUI uguiID;
            // An id with no UGUI form counts as not shown.
            return GetUGUIID(id, out uguiID) && NrTSingleton<FormsManager_UGUI>.Instance.IsShow(uguiID);
        }

        public void CloseForm(G_ID id)
        {
            G_ID_UGUI uguiID;
            if (GetUGUIID(id, out uguiID))
            {
                NrTSingleton<FormsManager_UGUI>.Instance.CloseForm(uguiID);
            }
        }

        public void ShowMessageBox(string title, string message, eMsgType type, YesDelegate deYes, object oObject = null)
        {
            // Nothing is shown when MSGBOX_DLG has no UGUI form, or when the loaded form is not a
            // MsgBoxDlg_UGUI.
            MsgBoxUI msgBox = LoadForm(G_ID.MSGBOX_DLG) as MsgBoxUI;
            if (msgBox != null)
            {
                msgBox.SetMsg(deYes, oObject, title, message, type);
            }
        }

        // Leaving a stage: the forms loaded but waiting to be shown are not shown any more.
        public void ClearShowHideForms()
        {
            // This only empties the list. The waiting forms stay loaded with their panels as they
            // are.
            NrTSingleton<FormsManager_UGUI>.Instance.reserveShowForm.Clear();
        }
    }
}
