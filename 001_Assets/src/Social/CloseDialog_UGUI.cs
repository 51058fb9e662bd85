/*
 * Lets a UI element close whichever form was given to SetDialog; it does nothing if no form was
 * given.
 */
using UnityEngine;

public class CloseDialog_UGUI : MonoBehaviour
{
    Form_UGUI m_dialog;

	void Start ()
    {
	
	}
	
	void Update ()
    {
	
	}

    public void SetDialog(Form_UGUI dialog)
    {
        m_dialog = dialog;
    }

    public void CloseDialog()
    {
        if (m_dialog != null)
            m_dialog.Close();
    }
}
