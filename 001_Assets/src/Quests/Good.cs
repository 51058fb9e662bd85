/*
 * Stores a good's id and loot table id for Unity and XML serialization, with a shared color and
 * table kinds.
 */
using System;
using UnityEngine;
using System.Xml.Serialization; 

[Serializable]
public class Good
{
    /// <summary>
    /// XmlText makes the id the element's inner text, while lootTableId is written as an attribute.
    /// </summary>
    [SerializeField, XmlText]
    public string   m_id;    
	[SerializeField, XmlAttribute("lootTableId")]
    public string   m_lootTableId;

    public static Color NODE_COLOR = new Color(0.68f, 1f, 0.0f);
    public enum Table
    {
        Loot,
        People,
        CurrencyCost,
    }


}
