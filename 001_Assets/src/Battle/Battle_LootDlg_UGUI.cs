/*
 * Shows reward cards as loot drops during a battle. SetComponent binds five card images, hides
 * them and the panel and shows the battle_rewards object; each ShowLootAcquired call then reveals
 * the next card with a sprite for its rank, showing the panel on the first drop.
 */
using UnityEngine;
using UnityEngine.UI;


public class Battle_LootDlg_UGUI : Form_UGUI
{
    private const int CARD_COUNT_MAX = 5;

    /// <summary>
    /// Cards revealed so far; it also picks the next card to fill and caps the total at
    /// CARD_COUNT_MAX.
    /// </summary>
    private int currLootCount;

    private Image[] imgCards = new Image[CARD_COUNT_MAX];
    private GameObject objNoneText;
    private Animator animTemplate;

    public override void InitializeComponent()
    {
        InstantiatePanel("Mobile/DLG_UGUI/Battle/BATTLE_LOOT_DLG", FormLayer_UGUI.MAIN);

        AlwaysUpdate = true;
        ShowSceneType = UnityForms.FormsManager.FORM_TYPE_MAIN;
    }

    public override void SetComponent()
    {
        foreach (Transform obj in Panel.GetComponentsInChildren<Transform>(true))
        {
            switch (obj.name)
            {
                case "Card Obj 1": imgCards[0] = obj.GetComponent<Image>(); break;
                case "Card Obj 2": imgCards[1] = obj.GetComponent<Image>(); break;
                case "Card Obj 3": imgCards[2] = obj.GetComponent<Image>(); break;
                case "Card Obj 4": imgCards[3] = obj.GetComponent<Image>(); break;
                case "Card Obj 5": imgCards[4] = obj.GetComponent<Image>(); break;
                case "battle_rewards": objNoneText = obj.gameObject; break;
                case "Template": animTemplate = obj.GetComponent<Animator>(); break;
            }
        }

        for (int i = 0; i < CARD_COUNT_MAX; i++)
        {
            imgCards[i].gameObject.SetActive(false);
        }

        if (objNoneText != null)
        {
            objNoneText.SetActive(true);
        }

        Hide();
    }

    public void ShowLootAcquired(int lootRank)
    {
        // Only the first drop shows the panel and enables the template animator.
        if (currLootCount <= 0)
        {
            Show();
            if (animTemplate != null)
            {
                animTemplate.enabled = true;
            }
        }

        if (objNoneText != null)
        {
            objNoneText.SetActive(false);
        }

        // A sixth drop logs an error and reveals nothing, though the panel and text changes above
        // still apply.
        if (currLootCount >= CARD_COUNT_MAX)
        {
            Debug.LogError("Battle_LootDlg_UGUI: Number of loot drops has exceeded displayable amount");
            return;
        }

        // Cards fill from the end: the first drop uses imgCards[4] (Card Obj 5), the second
        // imgCards[3], down to imgCards[0].
        Image card_image = imgCards[CARD_COUNT_MAX - 1 - currLootCount];
        // Ranks 0 to 3 pick a sprite; any other rank leaves the card's current sprite but still
        // shows and counts it.
        switch (lootRank)
        {
            case 0: card_image.sprite = NrTSingleton<SpriteSheetManager>.Instance.GetSprite("GZ_reward_common", SpriteSheetManager.SourceFile.GZ_Texture02_2048_mobile); break;
            case 1: card_image.sprite = NrTSingleton<SpriteSheetManager>.Instance.GetSprite("GZ_reward_silver", SpriteSheetManager.SourceFile.GZ_Texture02_2048_mobile); break;
            case 2: card_image.sprite = NrTSingleton<SpriteSheetManager>.Instance.GetSprite("GZ_reward_Gold", SpriteSheetManager.SourceFile.GZ_Texture02_2048_mobile); break;
            case 3: card_image.sprite = NrTSingleton<SpriteSheetManager>.Instance.GetSprite("GZ_reward_rare", SpriteSheetManager.SourceFile.GZ_Texture02_2048_mobile); break;
        }
        card_image.gameObject.SetActive(true);

        currLootCount++;
    }
}
