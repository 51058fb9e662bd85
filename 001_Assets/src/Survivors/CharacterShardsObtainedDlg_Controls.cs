using UnityEngine;
using UnityEngine.UI;

public class CharacterShardsObtainedDlg_Controls : MonoBehaviour 
{
	public Text	m_txtCharacterName;
	public Text	m_txtShardsOwned;
	public Text	m_txtShardsRequired;
  public Slider m_sldShards;
  public GameObject m_goPortrait;
	
	// Use this for initialization
	private void Start() 
  {
	}
	
	// Update is called once per frame
	private void Update() 
  {
	}

    /// <summary>
    /// Finish the shard trigger.
    /// i.e. stating the notification has finished so clean up and move onto the next one.
    /// </summary>
  void FinishSoldierShardTrigger()
  {
    // Dequeues this notification, then shows the next one or closes the popup.
    NrTSingleton<CharacterShardNotificationManager>.Instance.FinishDisplayingShardNotification();
  }
}
