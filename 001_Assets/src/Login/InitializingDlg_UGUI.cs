/*
 * Drives the loading screen's two progress bars, each a Slider with a percentage text, plus a
 * label that can be set on the secondary bar. SetComponent finds the widgets by child name and
 * starts both bars at a maximum of 1. Callers then push values through the Set*ProgressValue
 * methods, which only move forward, and ResetProgress or ResetProgressBars start both bars over.
 */
using UnityEngine;
using UnityEngine.UI;

/////////////////////////////////////////////////////////////////////////// class : InitializingDlg_UGUI
public class InitializingDlg_UGUI : Form_UGUI
{
    Text m_secondaryProgressBarTxt;
    Text m_secondaryProgressBarLbl;
    Slider m_secondaryProgressBarSlider;

    Slider m_primaryProgressBarSlider;
    Text m_primaryProgressBarLbl;
    Text m_primaryProgressBarTxt;

    /// <summary>
    /// Each bar keeps its value, its maximum and 1 / maximum; the last is cached so the percentage
    /// text needs no division.
    /// </summary>
    float m_fPrimaryProgressBarValue, m_fPrimaryProgressBarMax = 1.0f, m_fPrimaryProgressBarInverseMax = 1.0f;
    float m_fSecondaryProgressBarValue, m_fSecondaryProgressBarMax = 1.0f, m_fSecondaryProgressBarInverseMax = 1.0f;

    // 컴포넌트 초기화
    public override void InitializeComponent()
    {
        InstantiatePanel("Mobile/GUI/Initializing", FormLayer_UGUI.LOADING);
		
    }

    public override void SetComponent()
    {
        // Includes inactive children, so widgets hidden in the prefab are still found; a name that
        // is not present leaves its field null.
        Transform[] pTrSprites = Panel.GetComponentsInChildren<Transform>(true);
        foreach (Transform pTr in pTrSprites)
        {
            switch (pTr.name)
            {
            case "loading_txt":
                m_secondaryProgressBarTxt = pTr.GetComponent<Text>();
                break;
            case "loading_lbl":
                m_secondaryProgressBarLbl = pTr.GetComponent<Text>();
                break;
            case "loading_slider":
                m_secondaryProgressBarSlider = pTr.GetComponent<Slider>();
                break;
            case "initializing_slider":
                m_primaryProgressBarSlider = pTr.GetComponent<Slider>();
                break;
            case "initializing_txt":
                m_primaryProgressBarTxt = pTr.GetComponent<Text>();
                break;
            case "initializing_lbl":
                m_primaryProgressBarLbl = pTr.GetComponent<Text>();
                break;
            }
        }

        
        // 초기화
        InitProgress(1.0f);
    }

    /// <summary>
    /// Empty and without base.Update, so neither camera tracking nor the pop-out close check runs
    /// for this dialog.
    /// </summary>
    public override void Update()
    {
    }

	public void SetShowHide(bool bShow)
    {
        // Toggles the panel directly, without the camera restore that Hide does.
        Panel.SetActive(bShow);
    }

    public void ResetProgress(float fMax)
    {
        this.InitProgress(fMax);
    }

    private void InitProgress(float fMax = 1.0f)
    {
        this.InitPrimaryProgressBar(fMax);
        this.InitSecondaryProgressBar(fMax);
    }

    private void InitPrimaryProgressBar(float fMax = 1.0f)
    {
        // A non-positive maximum is rejected before anything changes, so the bar keeps its
        // previous maximum and value.
        if (fMax <= 0.0f)
        {
            TsLog.LogError("Cannot have a max progress value <= 0.0f");
            return;
        }

        this.m_fPrimaryProgressBarMax = fMax;
        // The value is reset to 0 before SetPrimaryProgressValue(0), which would otherwise ignore
        // 0 as lower than the old value.
        this.m_fPrimaryProgressBarValue = 0.0f;
        this.m_primaryProgressBarSlider.maxValue = fMax;
        
        this.m_fPrimaryProgressBarInverseMax = 1.0f / fMax;
        
        this.m_primaryProgressBarSlider.value = 0.0f;
        
        SetPrimaryProgressValue(0.0f);
    }

    private void InitSecondaryProgressBar(float fMax = 1.0f)
    {
        if (fMax <= 0.0f)
        {
            TsLog.LogError("Cannot have a max progress value <= 0.0f");
            return;
        }

        this.m_fSecondaryProgressBarMax = fMax;
        this.m_fSecondaryProgressBarValue = 0.0f;
        this.m_secondaryProgressBarSlider.maxValue = fMax;

        this.m_fSecondaryProgressBarInverseMax = 1.0f / fMax;
        
        this.m_secondaryProgressBarSlider.value = 0.0f;
        
        SetSecondaryProgressValue(0.0f);
    }

    public void SetPrimaryProgressValue(float fValue)
    {
        // Progress only moves forward: a lower value is ignored, and a higher one is clamped to
        // the maximum.
        if (fValue < m_fPrimaryProgressBarValue)
        {
            return;
        }

        if (fValue > this.m_fPrimaryProgressBarMax)
        {
            fValue = this.m_fPrimaryProgressBarMax;
        }

        m_fPrimaryProgressBarValue = fValue;

        // With max 4 and value 3, 3 * 0.25 * 100 = 75, shown as 75%; the int cast truncates, so
        // 2.999 shows 74%.
        string primaryProgressText = ((int)(this.m_fPrimaryProgressBarValue * this.m_fPrimaryProgressBarInverseMax * 100)).ToString() + "%";
        
        m_primaryProgressBarTxt.text = primaryProgressText;
        
        // The slider's maxValue equals the bar maximum, so the raw value is passed.
        this.m_primaryProgressBarSlider.value = this.m_fPrimaryProgressBarValue;
    }

    public void SetSecondaryProgressValue(float fValue)
    {
        // Same forward-only and clamping rule as the primary bar, so ResetProgress is the only way
        // to move it back.
        if (fValue < m_fSecondaryProgressBarValue)
        {
            return;
        }

        if (fValue > this.m_fSecondaryProgressBarMax)
        {
            fValue = this.m_fSecondaryProgressBarMax;
        }

        m_fSecondaryProgressBarValue = fValue;


        // Same percentage rule as the primary bar, for example value 0.5 with max 1 shows 50%.
        string secondaryProgressText = ((int)(this.m_fSecondaryProgressBarValue * this.m_fSecondaryProgressBarInverseMax * 100)).ToString() + "%";

        m_secondaryProgressBarTxt.text = secondaryProgressText;

        this.m_secondaryProgressBarSlider.value = this.m_fSecondaryProgressBarValue;
    }

    public void ResetProgressBars()
    {
        InitProgress();
    }

    public void SetSecondaryProgressBarLbl(string lbl)
    {
        m_secondaryProgressBarLbl.text = lbl;
    }

}   // end of InitializingDlg_UGUI
