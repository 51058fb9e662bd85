/*
 * Builds a catalogue of tips grouped into categories from TIP_TRICK_INFO records, each of which
 * AddTipTrickInfo routes by its TYPE field to either the category path or the tip path.
 * GetCategory is the one place categories are created: it makes a category on first lookup and
 * files it both in a name dictionary and in a list that keeps first-seen order. Because of that, a
 * tip record may arrive before its category record. The tip creates the category with empty
 * display text, and the later category record fills that text in. Display strings are resolved
 * through NrTextMgr's tips-and-tricks text when each record is added.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class TIP_TRICK
{
    /// <summary>
    /// Identifier the owning category matches on, with a case-sensitive string ==, to find this tip
    /// and to reject a second tip with the same name.
    /// </summary>
    public string m_name = string.Empty;
    public string m_nameTxt = string.Empty;
    public string m_bodyTxt = string.Empty;

    public string m_imageBigPath = string.Empty;
    public string m_imageSmallPath = string.Empty;

    public TIP_TRICK () { Init(); }

    public void Init () 
    {
        m_name = string.Empty;
        m_nameTxt = string.Empty;
        m_bodyTxt = string.Empty;

        m_imageBigPath = string.Empty;
        m_imageSmallPath = string.Empty;
    }
}

public class TIP_TRICK_CATEGORY
{
    public string m_name = string.Empty;
    public string m_nameTxt = string.Empty;

    public List<TIP_TRICK> m_tips = new List<TIP_TRICK>();

    public TIP_TRICK_CATEGORY () { Init(); }

    /// <summary>
    /// Clears m_tips in place, so the category keeps the same list object it was constructed with.
    /// </summary>
    public void Init ()
    {
        m_name = string.Empty;
        m_nameTxt = string.Empty;
        m_tips.Clear();
    }

    /// <summary>
    /// Linear scan that returns the first position whose name matches, or -1 when no tip matches,
    /// including on an empty list.
    /// </summary>
    public int GetTipTrickIndex(string name)
    {
        for (int i = 0, max = m_tips.Count; i < max; ++i)
        {
            if (m_tips[i].m_name == name)
                return i;
        }

        return -1;
    }

    public TIP_TRICK GetTipTrick(string name)
    {
        int index = GetTipTrickIndex(name);

        if (index == -1)
            return null;

        return m_tips[index];
    }
}

/// <summary>
/// Singleton reached through NrTSingleton; the private constructor leaves that as the only way to
/// get an instance.
/// </summary>
public class TipTrickManager : NrTSingleton<TipTrickManager>
{
    /// <summary>
    /// Holds the same category objects as m_orderedCategories; GetCategory adds to both together
    /// and Clear empties both, so the two stay in step.
    /// </summary>
    private Dictionary<string, TIP_TRICK_CATEGORY> m_categoryDict = new Dictionary<string, TIP_TRICK_CATEGORY>();
    private List<TIP_TRICK_CATEGORY> m_orderedCategories = new List<TIP_TRICK_CATEGORY>();


    private TipTrickManager () { }

    private void Clear()
    {
        m_categoryDict.Clear();
        m_orderedCategories.Clear();
    }

    public void AddTipTrickInfo(TIP_TRICK_INFO info)
    {
        // Upper-casing lets "tip" or "Category" match; any other TYPE is logged by NAME and the
        // record is dropped.
        switch (info.TYPE.ToUpper())
        {
            case "CATEGORY":
                AddCategory(info);
                break;
            case "TIP":
                AddTipTrick(info);
                break;
            default:
                Debug.LogWarning("Tip/Trick with invalid type: " + info.NAME);
                break;
        }
    }

    /// <summary>
    /// Returns the internal list itself, in first-seen order, so callers see later additions.
    /// </summary>
    public List<TIP_TRICK_CATEGORY> GetOrderedCategories() { return m_orderedCategories; }

    public int GetCategoryIndex(string categoryName)
    {
        for (int i = 0, max = m_orderedCategories.Count; i < max; ++i)
        {
            if (categoryName == m_orderedCategories[i].m_name)
            {
                return i;
            }
        }
        return -1;
    }

    /// <summary>
    /// Get-or-create: an empty name returns null, and any new name creates a category with empty
    /// display text and appends it to the ordered list.
    /// </summary>
    public TIP_TRICK_CATEGORY GetCategory(string categoryName)
    {
        if (categoryName.Length == 0)
            return null;

        if (m_categoryDict.ContainsKey(categoryName))
        {
            return m_categoryDict[categoryName];
        }
        else 
        {
            TIP_TRICK_CATEGORY category = new TIP_TRICK_CATEGORY();
            category.m_name = categoryName;
            m_categoryDict[categoryName] = category;
            m_orderedCategories.Add(category);

            return category;
        }
    }

    private void AddTipTrick(TIP_TRICK_INFO info) 
    {
        // A tip with an empty CATEGORY gets null back here and is discarded.
        TIP_TRICK_CATEGORY category = GetCategory(info.CATEGORY);

        // 이미 있는 것이면 추가하지 않는다.
        if (category == null || category.GetTipTrick(info.NAME) != null)
            return;

        TIP_TRICK tipTrick = new TIP_TRICK();

        tipTrick.m_name = info.NAME;
        tipTrick.m_nameTxt = NrTSingleton<NrTextMgr>.Instance.GetTextFromTipsAndTricks(info.NAME_TEXT_KEY);
        tipTrick.m_bodyTxt = NrTSingleton<NrTextMgr>.Instance.GetTextFromTipsAndTricks(info.BODY_TEXT_KEY);
        tipTrick.m_imageBigPath = info.IMAGE_BIG_PATH;
        tipTrick.m_imageSmallPath = info.IMAGE_SMALL_PATH;

        category.m_tips.Add(tipTrick);
    }

    private void AddCategory(TIP_TRICK_INFO info)
    {
        // If tips for this name came first, this finds their category and only sets its display
        // text; a repeated category record overwrites the text with the later key.
        TIP_TRICK_CATEGORY category = GetCategory(info.NAME);

        if (category == null)
            return;

        category.m_nameTxt = NrTSingleton<NrTextMgr>.Instance.GetTextFromTipsAndTricks(info.NAME_TEXT_KEY);
    }
}
