/*
 * Shows a banner announcing that one character finished off another: BeginExecution writes both
 * names in upper case around a random verb and shows the panel, and EndExecution hides it again.
 */
using UnityEngine;
using UnityEngine.UI;


public class Battle_Execution_UGUI : Form_UGUI
{
    private Text m_txtExecution;

    private string[] m_strVerbs = new string[] { " EXECUTES ", " DESTROYS ", " DECIMATES ", " PUMMELS ", " SILENCES " };

    public override void InitializeComponent()
    {
        InstantiatePanel("Mobile/GUI/Battle/Execution", FormLayer_UGUI.MAIN);

        ShowSceneType = UnityForms.FormsManager.FORM_TYPE_MAIN;
    }

    public override void SetComponent()
    {
        foreach (Transform obj in Panel.GetComponentsInChildren<Transform>(true))
        {
            switch (obj.name)
            {
                case "Text": m_txtExecution = obj.GetComponent<Text>(); break;
            }
        }

        Panel.SetActive(false);
    }

    public override void Update()
    {
    }

    public void BeginExecution(string executor, string victim)
    {
        // The int overload of Random.Range excludes 5, so r always indexes one of the five verbs.
        int r = Random.Range(0, 5);
        m_txtExecution.text = executor.ToUpper() + m_strVerbs[r] + victim.ToUpper();

        Panel.SetActive(true);
    }

    public void EndExecution()
    {
        Panel.SetActive(false);
    }
}
