/*
 * Debug panel, built from the character cheat prefab, for picking a battle map override.
 * SetComponent finds its controls by child name, hides the rank buttons and clones the "char_btn"
 * template into a "NONE" entry plus one entry per map from BASE_BATTLE_MAP_Manager, each labelled
 * with its bundle path. Clicks write the static Battle.OverrideMap and Battle.IsMapOverride, so
 * the choice stays in effect after the panel closes.
 */
using UnityEngine;
using UnityEngine.UI;

public class MapCheatDlg_UGUI : Form_UGUI
{
    private GameObject charObject;

    private Button btnClose;
    private Button btnRankUp;
    private Button btnRankDown;
    private Text txtRankLabel;
    private Text txtRank;

    public override void InitializeComponent()
    {
        InstantiatePanel("Mobile/GUI/Debug/CharacterCheat"
            , FormLayer_UGUI.MAIN);
    }

    int shardCount;
    public override void SetComponent()
    {
        // Passing true includes inactive children; if several children share a name, the last one
        // found wins.
        Transform[] componentsInChildren = this.Panel.GetComponentsInChildren<Transform>(true);
        for (int i = 0; i < componentsInChildren.Length; i++)
        {
            Transform transform = componentsInChildren[i];
            string name = transform.name;
            switch (name)
            {
            case "btn_close":
                this.btnClose = transform.GetComponent<Button>();
                break;
            case "char_btn":
                this.charObject = transform.gameObject;
                break;
            case "up_btn":
                this.btnRankUp = transform.GetComponent<Button>();
                break;
            case "down_btn":
                this.btnRankDown = transform.GetComponent<Button>();
                break;
            case "input_rank":
                this.txtRank = transform.GetComponent<Text>();
                break;
            case "txt_rank":
                this.txtRankLabel = transform.GetComponent<Text>();
                break;
            }
        }

        if (null != this.btnClose)
        {
            this.btnClose.onClick.AddListener(delegate
            {
                this.OnClose();
            });
        }

        if (null != this.btnRankUp)
        {
            this.btnRankUp.gameObject.SetActive(false);
        }

        if (this.btnRankDown != null)
        {
            this.btnRankDown.gameObject.SetActive(false);
        }

        // charObject must have been found, since every entry is cloned from it; the template
        // itself stays as it was and each clone is activated.
        GameObject cheatObj = GameObject.Instantiate(this.charObject);
        cheatObj.SetActive(true);
        cheatObj.transform.SetParent(this.charObject.transform.parent);

        cheatObj.transform.Find("char_name_txt").GetComponent<Text>().text = "NONE";
            // The NONE entry only clears the override flag and leaves OverrideMap unchanged.
            cheatObj.GetComponent<Button>().onClick.AddListener( () => {
               Battle.IsMapOverride = false;
            });


        // Null map entries are skipped; every other map gets a button labelled with its
        // BUNDLE_PATH.
        foreach (var map in BASE_BATTLE_MAP_Manager.GetInstance().GetBattleMapInfo().Values)
        {
            if (map == null)
            {
                continue;
            }

            GameObject newCheatBtn = GameObject.Instantiate(this.charObject);
            newCheatBtn.SetActive(true);
            newCheatBtn.transform.SetParent(this.charObject.transform.parent);

            string name = map.BUNDLE_PATH;

            // Name 설정
            newCheatBtn.transform.Find("char_name_txt").GetComponent<Text>().text = name;
            this.AddListener(newCheatBtn.GetComponent<Button>(), name);
        }


    }

    /// <summary>
    /// 리스너 추가 함수
    /// </summary>
    private void AddListener(Button b, string mapName)
    {
        // Passing the name through a parameter gives each button's lambda its own captured value.
        b.onClick.AddListener(() =>
        {
            this.CheatBattleMap(mapName);
        });
    }

    /// <summary>
    /// Sets the map name and then raises the override flag.
    /// </summary>
    void CheatBattleMap(string mapName){
        Battle.OverrideMap = mapName;
        Battle.IsMapOverride = true;
    }

    private void OnClose()
    {
        this.Close();
    }
}
