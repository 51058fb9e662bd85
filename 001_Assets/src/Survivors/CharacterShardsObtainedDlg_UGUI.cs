/*
 * Popup that shows a character's shard progress and animates the slider from the old count to the
 * new one. SetCharacterInfo fills in the name and portrait, picks the rank whose shard requirement
 * becomes the slider's maximum, and starts the animation. Update then interpolates the slider and
 * the owned-count text over m_shardsAnimDuration seconds.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityForms;
public class CharacterShardsObtainedDlg_UGUI : Form_UGUI
{
  private CharacterShardsObtainedDlg_Controls m_controls;

  /// <summary>
  /// Time.time when the slider animation began; 0 means no animation is running.
  /// </summary>
  private float m_shardsAnimStartTime = 0f;
  private float m_prevShards = 0f;
  private float m_newShards = 0;
  private float m_shardsAnimDuration = 0.6f;
  
  public override void InitializeComponent()
  {
    ShowSceneType = FormsManager.FORM_TYPE_MAIN;
    InstantiatePanel("Mobile/GUI/Shop/Soldier_Shard_Obtained", FormLayer_UGUI.MAIN2);
		m_controls = Panel.GetComponent<CharacterShardsObtainedDlg_Controls>();
  }
  
  public override void SetComponent()
  {
    Panel.GetComponent<Animator>().Play("soldier_shard_obtained", -1, 0);
  }
  
  
  public override void Update()
  {
    UpdateShardsAnimation();
  }
  
  /// <summary>
  /// Update the animation of the shards slider and text if we have one.
  /// </summary>
  void UpdateShardsAnimation()
  {
    float currShards = 0;
    float t = 0;

    if (m_shardsAnimStartTime != 0)
    {
      if (Time.time > m_shardsAnimStartTime + m_shardsAnimDuration)
      {
        m_shardsAnimStartTime = 0;
        m_controls.m_sldShards.value = m_newShards;
        m_controls.m_txtShardsOwned.text = TextHelper.Display((long)m_newShards);
      }
      else
      {
        // Linear progress: with 10 old shards, 20 new and a 0.6 s duration, at 0.3 s t is 0.5 and
        // the shown value is 15.
        t = (Time.time - m_shardsAnimStartTime) / m_shardsAnimDuration;
        currShards = Mathf.Lerp(m_prevShards, m_newShards, t);
        m_controls.m_sldShards.value = currShards;
        m_controls.m_txtShardsOwned.text = TextHelper.Display((long)currShards);
      }
    }
  }

  /// <summary>
  /// Begin animation of the shards slider.
  /// </summary>
  void StartShardsAnimation()
  {
    m_shardsAnimStartTime = Time.time;
  }

  /// <summary>
  /// Set the character information for the notification.
  /// </summary>
  /// <param name="charKind"></param>
  /// <param name="oldShards"></param>
  /// <param name="newShards"></param>
  public void SetCharacterInfo(int charKind, int oldShards, int newShards)
  {
    NrCharKindInfo info = NrTSingleton<NrCharKindInfoManager>.Instance.GetCharKindInfo(charKind);
    
    //Put the right character portrait in.
    m_controls.m_txtCharacterName.text = info.GetName();
    ItemTexture_UGUI textureObject = m_controls.m_goPortrait.GetComponent<ItemTexture_UGUI>();
    if(textureObject == null)
		{		
			textureObject = m_controls.m_goPortrait.AddComponent<ItemTexture_UGUI>();
		}    
    // Locked or unowned characters show the kind's minimum rank; an unlocked soldier shows its own
    // rank.
    int portraitRank = info.GetCHARKIND_RANKINFO().GetMinimumRank();
    bool bLocked = true;
    NkSoldierInfo solInfo = NrTSingleton<NkCharManager>.Instance.GetSolInfoByCharKind(charKind);
    if (solInfo!= null)
    {
      bLocked = solInfo.IsLocked();

      if (!bLocked)
      {
        portraitRank = solInfo.GetRank();
      }
    }
    textureObject.SetSolImageTexture(eCharImageType.FULL, charKind, portraitRank, false);

    int currentrank = portraitRank;
    if (!bLocked)
    {
      currentrank = currentrank + 1;
    }

    // An unlocked soldier reads the next rank's requirement, capped at 5: owned rank 3 reads rank
    // 4, and owned rank 5 stays on rank 5. A locked one reads its minimum rank.
    int _nextRank = 5 < currentrank ? 5 : currentrank;
    BASE_RANKINFO rankInfo = info.GetCHARKIND_RANKINFO(_nextRank);

    //Set the shard owned and shard requirement.
    m_controls.m_txtShardsOwned.text = TextHelper.Display(newShards);
    m_controls.m_txtShardsRequired.text = "/" + TextHelper.Display(rankInfo.nShardRequirement);
    
    //Pop in the previous progress bar.
    m_prevShards = oldShards;
    m_newShards = newShards;
    // The slider starts at the old count. The first Update frame then replaces the owned text, set
    // to the new count above, with the interpolated value.
    m_controls.m_sldShards.value = m_prevShards;
    m_controls.m_sldShards.maxValue = rankInfo.nShardRequirement;
    
    //Trigger animation of the slider...
    StartShardsAnimation();
  }
}
