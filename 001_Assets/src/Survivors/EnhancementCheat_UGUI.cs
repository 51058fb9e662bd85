/*
 * Debug panel that grants promotion materials through a chat command, built on the same prefab as
 * the shard cheat. SetComponent clones 'char_btn' once for each item in ItemManager's promotion
 * material list, labels it with the item's icon file name and binds it to the item's unique ID.
 * Clicking sends '/genhancement 0 <itemUnique> <count>' on the general chat channel, using the
 * count set by the up and down buttons.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class EnhancementCheat_UGUI : Form_UGUI
{
  private GameObject charObject;
  private Button btnClose;
  private Button btnRankUp;
  private Button btnRankDown;
  private Text txtRankLabel;
  private Text txtRank;
  /// <summary>
  /// Read when a material button is clicked, not when it is created. It has no bound and can go
  /// below zero.
  /// </summary>
  private int count = 0;
  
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
    txtRank.text = count.ToString();
    txtRankLabel.text = "COUNT:";
    
    List<ITEMINFO> promotionMaterials = NrTSingleton<ItemManager>.Instance.GetPromotionMaterials();

    foreach (ITEMINFO itemInfo in promotionMaterials)
    {
        GameObject go = Object.Instantiate(charObject);
        go.SetActive(true);
        go.transform.SetParent(charObject.transform.parent);
        go.transform.Find("char_name_txt").GetComponent<Text>().text = itemInfo.m_strIconFile;
        AddListener(go.GetComponent<Button>(), itemInfo.m_nItemUnique);
    }
  }
  
  private void AddListener(Button b, int itemUnique)
	{
		// The separate method gives each listener its own captured itemUnique.
		b.onClick.AddListener(() => CheatEnhancement(itemUnique));
	}
  
	private void CheatEnhancement(int itemUnique)
  {
    NrTSingleton<ChatManager>.Instance.SendMessage(CHAT_TYPE.GENERAL, "/genhancement 0 " + itemUnique + " " + count);
  }
	
	private void OnClose()
  {
    Close();
  }
  
  public void OnClickRankUp()
	{
	   count++;
	   txtRank.text = count.ToString();
	}
	
	public void OnClickRankDown()
	{
	   count--;
	   txtRank.text = count.ToString();
	}
}
