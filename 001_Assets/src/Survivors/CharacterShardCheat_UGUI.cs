/*
 * Debug panel that grants character shards through a chat command. SetComponent clones the
 * 'char_btn' template once for each valid character kind that has pairing info, labels the clone
 * with the character's name and binds it to that kind's pairing ID. The up and down buttons change
 * shardCount, and a clicked clone sends '/gshard 0 <pairingID> <shardCount>' on the general chat
 * channel.
 */
using UnityEngine;
using UnityEngine.UI;

public class CharacterShardCheat_UGUI : Form_UGUI
{
  private GameObject charObject;
  private Button btnClose;
  private Button btnRankUp;
  private Button btnRankDown;
  private Text txtRankLabel;
  private Text txtRank;
  /// <summary>
  /// Read when a character button is clicked, so a change after the buttons exist affects the next
  /// command. It has no bound and can go negative.
  /// </summary>
  private int shardCount = 0;
  
  public override void InitializeComponent()
  {
    InstantiatePanel("Mobile/GUI/Debug/CharacterCheat", FormLayer_UGUI.MAIN);
  }
  
  public override void SetComponent()
  {
    foreach (Transform t in Panel.GetComponentsInChildren<Transform>(true))
    {
      switch (t.name)
			{
				case "btn_close": btnClose = t.GetComponent<Button>(); break;
        case "char_btn": charObject = t.gameObject; break;
				case "up_btn": btnRankUp = t.GetComponent<Button>(); break;
				case "down_btn": btnRankDown = t.GetComponent<Button>(); break;
				case "input_rank": txtRank = t.GetComponent<Text>(); break;
				case "txt_rank": txtRankLabel = t.GetComponent<Text>(); break;
			}
    }
    
    if (btnClose != null){btnClose.onClick.AddListener(OnClose);}
		if (btnRankUp != null){btnRankUp.onClick.AddListener(OnClickRankUp);}
		if (btnRankDown != null){btnRankDown.onClick.AddListener(OnClickRankDown);}
    txtRank.text = shardCount.ToString();
    txtRankLabel.text = "COUNT:";
    
    NrCharKindInfo[] charKindInfoArray = NrTSingleton<NrCharKindInfoManager>.Instance.GetCharKindInfoArray();
    
    foreach (NrCharKindInfo info in charKindInfoArray)
    {
      if (info!=null && 
          info.IsValid() &&
          info.GetCHARKIND_PAIRINGINFO() != null)
      {
        GameObject go = Object.Instantiate(charObject);
        go.SetActive(true);
        go.transform.SetParent(charObject.transform.parent);
        go.transform.Find("char_name_txt").GetComponent<Text>().text = info.GetName();
        AddListener(go.GetComponent<Button>(), info.GetCHARKIND_PAIRINGINFO().PAIRING_ID);
      }
    }
  }
  
  private void AddListener(Button b, int pairingID)
	{
		// Routing through this method gives each lambda its own pairingID parameter to capture.
		b.onClick.AddListener(() => CheatCharacterShard(pairingID));
	}
  
	private void CheatCharacterShard(int pairingID)
  {
    NrTSingleton<ChatManager>.Instance.SendMessage(CHAT_TYPE.GENERAL, "/gshard 0 " + pairingID + " " + shardCount);
  }
	
	private void OnClose()
  {
    Close();
  }
  
  public void OnClickRankUp()
	{
	   shardCount++;
	   txtRank.text = shardCount.ToString();
	}
	
	public void OnClickRankDown()
	{
	   shardCount--;
	   txtRank.text = shardCount.ToString();
	}
}
