/*
 * Builds a row of soldier portraits in a tooltip by cloning a hidden template once per distinct
 * soldier kind. Setup gathers valid soldiers from the user's soldier list, then from the
 * ready-soldier list (skipping kinds that carry the MASK_SELECT attribute). It removes repeated
 * kinds and hands each clone to SetupPortrait, which fills in the portrait texture and class
 * sprite.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityForms;
using SpriteSheetToken;


public class CampaignPromotionTooltipDlg_Control : MonoBehaviour 
{
    public Text m_lblLabel;
    public GameObject m_objDefaultSoldier;

    void Start()
    {
    }

    void Update()
    {
    }

    public void Setup(int nItemId)
    {
        m_lblLabel.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("196071");
        // The template stays hidden and serves only as the source for clones; each clone is
        // switched on in SetupPortrait.
        m_objDefaultSoldier.SetActive(false);

        List<NkSoldierInfo> soldierList = new List<NkSoldierInfo>();
        NrPersonInfoUser pServerCharInfo = NrTSingleton<NkCharManager>.Instance.GetCharPersonInfo(1);
        NrSoldierList SolList = pServerCharInfo.GetSoldierList();            

        foreach (NkSoldierInfo kCharinfo in SolList.m_kSolInfo)
        {               
            if (kCharinfo.IsValid())
            {
                soldierList.Add(kCharinfo);
            }
        }

        NkReadySolList m_kRSL = NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.GetReadySolList();
        foreach (NkSoldierInfo kCharinfo in m_kRSL.GetList().Values)
        {
            NrCharKindInfo kCharKind = kCharinfo.GetCharKindInfo();
            if (kCharKind != null)
            {
                if (kCharKind.IsATB(NkBasicInfo.MASK_SELECT))
                    continue;
            }

            if (kCharinfo.IsValid())
            {
                soldierList.Add(kCharinfo);
            }                             
        }

        int charKind = 0;

        // Keeps the first soldier of each kind and drops later ones; j-- re-checks the slot that
        // shifted down after a removal. Example: kinds [5,7,5,5] become [5,7] after the pass at
        // i=0.
        for (int i = 0; i < soldierList.Count; ++i)
        {
            charKind = soldierList[i].GetCharKind();
            for (int j = i + 1; j < soldierList.Count; ++j)
            {
                if (soldierList[j].GetCharKind() == charKind)
                {
                    soldierList.Remove(soldierList[j]);
                    j--;
                }
            }
        }

        for (int i = 0; i < soldierList.Count; ++i)
        {
            GameObject copy = GameObject.Instantiate(m_objDefaultSoldier) as GameObject;
            // Passing false keeps the template's local layout, so the parent's layout places each
            // clone beside the template.
            copy.transform.SetParent(m_objDefaultSoldier.transform.parent.transform, false);
            SetupPortrait(copy, soldierList[i]);
        }
    }

    /// <summary>
    /// Expects obj to have children named "portrait" and "class"; Find returns null for a missing
    /// child, so the next calls would throw.
    /// </summary>
    private void SetupPortrait( GameObject obj, NkSoldierInfo info )
    {
        obj.SetActive(true);

        GameObject tmpIcon = obj.transform.Find("portrait").gameObject;
        Image tmpImg = obj.transform.Find("class").GetComponent<Image>();

        // A component is added on every call, which works here because each call receives a fresh
        // clone.
        ItemTexture_UGUI iteminfo = tmpIcon.AddComponent<ItemTexture_UGUI>();

        iteminfo.SetSolImageTexture(eCharImageType.SMALL, info.m_kBase.CharKind, -1);           
        tmpImg.sprite = SpriteSheetCommon.GetClassSprite( info.GetClassInfo().CLASSCODE );
    }
}
