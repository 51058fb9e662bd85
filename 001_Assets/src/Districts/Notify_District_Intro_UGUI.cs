/*
 * Plays a flyout with a district's name, level range, population, owner and optional clan member
 * count. SetComponent caches the Animator and labels, then hides the panel. BeginFlyout fills the
 * labels and shows the panel. Update hides it again once the layer-0 animation state has reached
 * its end. The owner and name are upper-cased, and the clan badge appears only when the clan
 * member count is positive.
 */
using UnityEngine;
using UnityEngine.UI;

public class Notify_District_Intro_UGUI : Form_UGUI {

    private Text m_txtDistrictName;
    private Text m_txtDistrictLevel;
    private Text m_txtDistrictPopulation;
    private Text m_txtDistrictOwner;
    private GameObject m_Clan;
    private Text m_txtClanText;
    private Animator m_currAnim;

	public Notify_District_Intro_UGUI()
    {
    }

    public override void InitializeComponent()
    {
        InstantiatePanel("Mobile/GUI/Main/District_Intro", FormLayer_UGUI.MAIN);
        ShowSceneType = UnityForms.FormsManager.FORM_TYPE_MAIN;
    }

    public override void SetComponent()
    {
        // May be null. IsAnimFinished treats a missing Animator as finished, so the panel would
        // hide on the first frame it is active.
        m_currAnim = Panel.GetComponent<Animator>();

        Transform[] ts = Panel.GetComponentsInChildren<Transform>(true);
        for (int i = 0; i < ts.Length; ++i)
        {
            switch (ts[i].name)
            {
                case "territory_name_txt":
                    {
                        m_txtDistrictName = ts[i].GetComponent<Text>();
                    }
                    break;
                case "txt_level":
                    {
                        m_txtDistrictLevel = ts[i].GetComponent<Text>();
                    }
                    break;
                case "population_txt":
                    {
                        m_txtDistrictPopulation = ts[i].GetComponent<Text>();
                    }
                    break;
                case "owner_txt":
                    {
                        m_txtDistrictOwner = ts[i].GetComponent<Text>();
                    }
                    break;
                case "clan":
                    {
                        m_Clan = ts[i].gameObject;
                        // Expects a child named "txt" under the "clan" object; without it,
                        // FindChild returns null and GetComponent throws.
                        m_txtClanText = ts[i].FindChild("txt").GetComponent<Text>();
                    }
                    break;
            }
        }

        // Stays hidden until BeginFlyout. Update only acts while the panel is active.
        Panel.SetActive(false);
    }

    public override void Update()
    {
        if (Panel.activeSelf == true && IsAnimFinished() == true)
        {
            Panel.SetActive(false);
        }
    }

    public void BeginFlyout(string districtName, int level, int population, int clanMembers, string owner)
    {
        m_txtDistrictName.text = districtName.ToUpper();
        // Upper bound of the range. Level 0 uses WAR_ZONE_LEVEL_MAX - 1; any other level adds 4,
        // so level 10 shows "Level 10-14". The "Level" word is a literal, not text from the text
        // manager.
        int nextLevel = level == 0 ? COMMON_CONSTANT_Manager.GetInstance().GetValue(GAME.eCOMMON_CONSTANT.WAR_ZONE_LEVEL_MAX) - 1 : level + 4;
        m_txtDistrictLevel.text = string.Format("Level {0}-{1}", level, nextLevel);
        m_txtDistrictPopulation.text = population.ToString();
        m_txtDistrictOwner.text = owner.ToUpper();

        if (clanMembers > 0)
        {
            m_txtClanText.text = clanMembers.ToString();
            m_Clan.SetActive(true);
        }
        else
        {
            m_Clan.SetActive(false);
        }

        Panel.SetActive(true);
    }

    public bool IsAnimFinished()
    {
        if (m_currAnim == null)
            return true;

        // normalizedTime reaches 1.0 at the end of one pass of the current state on layer 0, so a
        // state that loops also counts as finished after its first pass.
        return m_currAnim.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1.0f;
    }

}
