/*
 * Holds quest definitions and classification definitions in memory and round-trips them through an
 * XML file. Load builds a fresh container, parses the file with external resolution turned off and
 * hands it to LoadXml. LoadXml reads a Document root holding VelocityInfo classifications and
 * AllQuests quests, and passes each quest's states to LoadStateXml and its filters to
 * LoadFilterXml. Save goes the other way: SaveXml builds the same tree from the container's
 * collections, calling SaveStateXml for each state, and the file is written only if that succeeds.
 * The list of classification names is cached and rebuilt lazily through a dirty flag that the
 * editing methods set.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

namespace QuestSystem
{
	public class QuestContainer
	{
		/// <summary>
		/// Quests keyed by their id. LoadXml fills this with Dictionary.Add, so two quests in one
		/// file with the same Id make loading throw ArgumentException.
		/// </summary>
		public Dictionary<long, QuestDefinition> m_questDefinitions = new Dictionary<long, QuestDefinition> ();
		/// <summary>
		/// Classifications keyed by name. ClassificationStrs reads names from this dictionary, and
		/// RemoveClassification removes from it by the entry's current m_name.
		/// </summary>
		public Dictionary<string, ClassificationDefinition> m_classificationDefintions = new Dictionary<string, ClassificationDefinition>();
		/// <summary>
		/// Classifications in order. SaveXml writes VelocityInfo from this list in its order, and
		/// AddClassification appends only here.
		/// </summary>
		public List<ClassificationDefinition> m_classificationDefintionsList = new List<ClassificationDefinition>();
		/// <summary>
		/// Cached result of ClassificationStrs. The same instance is cleared and refilled on each
		/// rebuild, so a caller holding it sees the new contents.
		/// </summary>
		List<string> classificationStrs = new List<string>();
		/// <summary>
		/// Starts true so the first read of ClassificationStrs builds the cache. This includes the
		/// read after Load, which fills the dictionary without marking it dirty.
		/// </summary>
		bool dirtyClassifications = true;

		public QuestContainer()
		{
		}

		/// <summary>
		/// Scans every quest linearly and compares m_name with ==. Returns the first match in
		/// dictionary enumeration order, or null when none matches, so duplicate names yield only
		/// one of them.
		/// </summary>
		public QuestDefinition GetQuestByName(string name)
		{
			foreach(KeyValuePair<long, QuestDefinition> kvp in m_questDefinitions)
			{
				if(kvp.Value.m_name==name)
				{
					return kvp.Value;
				}
			}

			return null;
		}

		/// <summary>
		/// Names of the dictionary's classifications, rebuilt only when dirty. For example, after
		/// RemoveClassification the next get clears the cache and re-adds one name for each
		/// remaining dictionary entry.
		/// </summary>
		public List<string> ClassificationStrs
		{
			get{
				if(dirtyClassifications)
				{
					dirtyClassifications = false;
					// Clearing first keeps names from a previous build from piling up.
					classificationStrs.Clear();
					foreach(KeyValuePair<string, ClassificationDefinition> kvp in m_classificationDefintions)
					{
						classificationStrs.Add(kvp.Value.m_name);
					}

				}
				return classificationStrs;
			}
		}

		/// <summary>
		/// Appends a default ClassificationDefinition to the list, not the dictionary, and marks
		/// the name cache dirty.
		/// </summary>
		public void AddClassification()
		{
			m_classificationDefintionsList.Add(new ClassificationDefinition());
			MarkClassificationDirty();
		}

		/// <summary>
		/// Removes the entry from the dictionary by its m_name and from the list by reference.
		/// Either removal does nothing if the entry is absent there.
		/// </summary>
		public void RemoveClassification(ClassificationDefinition classification)
		{
			m_classificationDefintions.Remove(classification.m_name);
			m_classificationDefintionsList.Remove(classification);
			MarkClassificationDirty();
		}

		/// <summary>
		/// Only sets the flag; the rebuild waits for the next read of ClassificationStrs.
		/// </summary>
		public void MarkClassificationDirty()
		{
			dirtyClassifications = true;
		}

		/// <summary>
		/// Builds a new XmlDocument and writes it to path only when SaveXml reports success.
		/// XmlDocument.Save overwrites an existing file and throws on I/O errors.
		/// </summary>
		public void Save(string path)
		{
			XmlDocument doc = new XmlDocument();
			if( SaveXml(ref doc) )
			{
				doc.Save(path);
			}
		}

		/// <summary>
		/// Fills doc with a declaration followed by a Document root holding VelocityInfo, then
		/// AllQuests. Returns false only when doc is null. LoadXml accepts the two sections in
		/// either order, but the child element names must match the ones it switches on.
		/// </summary>
		bool SaveXml(ref XmlDocument doc)
		{
			if (doc == null)
			{
				Debug.LogError("Failed! doc == null");
				return false;
			}

			// On the fresh document from Save, DocumentElement is null, so InsertBefore with a
			// null reference appends the declaration as the first node, ahead of the root added at
			// the end.
			XmlDeclaration header = doc.CreateXmlDeclaration("1.0", "UTF-8", null);
			XmlElement root = doc.DocumentElement;
			doc.InsertBefore(header, root);

			XmlElement Document = doc.CreateElement("Document");

			// Each classification becomes a Classification element with a name attribute and Max,
			// Probability and Ownership children. LoadXml reads Max and Probability back with
			// short.Parse, and reads Ownership by its enum name through Enum.Parse.
			XmlElement VelocityInfo = doc.CreateElement("VelocityInfo");
						foreach (ClassificationDefinition cls in m_classificationDefintionsList)
						{
							XmlElement Classification = doc.CreateElement("Classification");
							XmlAttribute nameA = doc.CreateAttribute("name");
							nameA.Value = cls.m_name;
							Classification.Attributes.Append(nameA);
			
							XmlElement Max = doc.CreateElement("Max");
							Max.InnerText = cls.m_max.ToString();
							Classification.AppendChild(Max);
			
							XmlElement Probability = doc.CreateElement("Probability");
							Probability.InnerText = cls.m_probability.ToString();
							Classification.AppendChild(Probability);
							
							XmlElement Ownership = doc.CreateElement("Ownership");
							Ownership.InnerText = cls.m_ownershipType.ToString();
							Classification.AppendChild(Ownership);
							
							VelocityInfo.AppendChild(Classification);
						}
						Document.AppendChild(VelocityInfo);

            // Save Quests
            XmlElement AllQuests = doc.CreateElement("AllQuests");
			// Writes one Quest element per dictionary entry, in dictionary enumeration order.
			foreach(KeyValuePair<long, QuestDefinition> quest_kvp in m_questDefinitions)
			{
				//Save quest
				QuestDefinition questDef = quest_kvp.Value;

				XmlElement Quest = doc.CreateElement("Quest");
				
				XmlElement questName = doc.CreateElement("Name");
				questName.InnerText = questDef.m_name;
				Quest.AppendChild(questName);

				XmlElement questId = doc.CreateElement("Id");
				questId.InnerText = questDef.m_id.ToString();
				Quest.AppendChild(questId);
				
				XmlElement questDesc = doc.CreateElement("Desc");
				questDesc.InnerText = questDef.m_description.ToString();
				Quest.AppendChild(questDesc);
				
				XmlElement questVirginLifetime = doc.CreateElement("VirginLifetime");
				questVirginLifetime.InnerText = questDef.m_virginLifetime.ToString();
				Quest.AppendChild(questVirginLifetime);
				
				XmlElement questCompleteLifetime = doc.CreateElement("CompletedLifetime");
				questCompleteLifetime.InnerText = questDef.m_completedLifetime.ToString();
				Quest.AppendChild(questCompleteLifetime);

				XmlElement questLingerLifetime = doc.CreateElement("LingerLifetime");
				questLingerLifetime.InnerText = questDef.m_lingerLifetime.ToString();
				Quest.AppendChild(questLingerLifetime);

				XmlElement questEnergyCost = doc.CreateElement("EnergyCost");
				questEnergyCost.InnerText = questDef.m_energyCost.ToString();
				Quest.AppendChild(questEnergyCost);

				// Each classification string becomes its own Classification child. A quest with
				// three classifications writes three sibling elements, which LoadXml appends back
				// in the same order.
				foreach(string cls in questDef.m_classificationsList)
				{
					XmlElement questClient = doc.CreateElement("Classification");
					questClient.InnerText = cls.ToString();
					Quest.AppendChild(questClient);
				}
				
				// The goods id goes in the element text and the loot table id in an attribute.
				// LoadXml reads lootTableId with int.Parse, so it must be a whole number within
				// int range.
				foreach(GoodsDefinition goods in questDef.m_goodsDefinitionsList)
				{
					XmlElement questGoods = doc.CreateElement("Good");
					questGoods.InnerText = goods.m_id.ToString();
					XmlAttribute lootTableId = doc.CreateAttribute("lootTableId");
					lootTableId.Value = goods.m_LootTableId.ToString();
					questGoods.Attributes.Append(lootTableId);
					Quest.AppendChild(questGoods);
				}
				
				// Quest-level filters write the id both as text and as an id attribute, and
				// LoadFilterXml reads only the attributes. The possess attributes are written as a
				// pair only when m_possess is not NONE, and the loader sets them only when both
				// are present.
				foreach(FilterDefinition filter in questDef.m_filterDefinitionsList)
				{
					XmlElement questFilter = doc.CreateElement("Filter");
					questFilter.InnerText = filter.m_id.ToString();
					XmlAttribute minLevel = doc.CreateAttribute("minLevel");
					minLevel.Value = filter.m_minLevel.ToString();
					questFilter.Attributes.Append(minLevel);
					XmlAttribute maxLevel = doc.CreateAttribute("maxLevel");
					maxLevel.Value = filter.m_maxLevel.ToString();
					questFilter.Attributes.Append(maxLevel);
					XmlAttribute amount = doc.CreateAttribute("amount");
					amount.Value = filter.m_amount.ToString();
					questFilter.Attributes.Append(amount);
					XmlAttribute id = doc.CreateAttribute("id");
					id.Value = filter.m_id.ToString();
					questFilter.Attributes.Append(id);
					if (filter.m_possess != PossessType.NONE)
					{
						XmlAttribute possessType = doc.CreateAttribute("possessType");
						possessType.Value = filter.m_possess.ToString();
						questFilter.Attributes.Append(possessType);
						XmlAttribute possessSubType = doc.CreateAttribute("possessSubType");
						possessSubType.Value = filter.m_possessSubType.ToString();
						questFilter.Attributes.Append(possessSubType);
					}
					Quest.AppendChild(questFilter);
				}
				
				// A State element is appended only when SaveStateXml returns true, which it does
				// for every state.
				foreach(StateDefinition state in questDef.m_stateDefinitionsList)
				{
					XmlElement State = doc.CreateElement("State");
					if( SaveStateXml(ref doc, state, State) )
					{
						Quest.AppendChild(State);
					}
				}
				AllQuests.AppendChild(Quest);
			}
			Document.AppendChild(AllQuests);
			// The Document element becomes the root only here, after both sections are built.
			doc.AppendChild(Document);

			return true;
		}
		
		/// <summary>
		/// Writes one state into stateEle in this order: id attribute, Desc, Duration, ScenarioId,
		/// Type with urgency, WorldIcon and optional Scoring. Then come a Dialog block for Dialog
		/// and Timer states or Filter children for Battle states, and finally the Transition
		/// children.
		/// </summary>
		bool SaveStateXml(ref XmlDocument doc, StateDefinition state, XmlElement stateEle)
		{
			XmlAttribute att = doc.CreateAttribute("id");
			// A state id of -49 is written as the text state_begin. LoadStateXml maps any id
			// ending in state_begin back to -49, so the two must change together.
			att.Value = (state.m_id == -49L) ? "state_begin" : state.m_id.ToString();
			stateEle.Attributes.Append(att);
			
			XmlElement Desc = doc.CreateElement("Desc");
			Desc.InnerText = state.m_desc.ToString();
			stateEle.AppendChild(Desc);
			
			XmlElement Duration = doc.CreateElement("Duration");
			Duration.InnerText = state.m_duration.ToString();
			stateEle.AppendChild(Duration);
			
			XmlElement ScenarioId = doc.CreateElement("ScenarioId");
			ScenarioId.InnerText = state.m_scenarioId.ToString();
			stateEle.AppendChild(ScenarioId);

			XmlElement Type = doc.CreateElement("Type");
			Type.InnerText = state.m_type.ToString();
			XmlAttribute urgently = doc.CreateAttribute("urgency");
			urgently.Value = state.m_urgency.ToString();
			Type.Attributes.Append(urgently);
			stateEle.AppendChild(Type);

			// WorldIcon is always written, but each attribute only when it differs from the
			// loader's default. Empty icon strings, an Unspecified attach point, panOnTrans true
			// and clickOnTrans false are all left out, and LoadStateXml restores them.
			XmlElement WorldIcon = doc.CreateElement("WorldIcon");
			if (state.m_worldIcon.Length > 0)
			{
				XmlAttribute assetId = doc.CreateAttribute("assetId");
				assetId.Value = state.m_worldIcon.ToString();
				WorldIcon.Attributes.Append(assetId);
			}
			if (state.m_worldIconBorder.Length > 0)
			{
				XmlAttribute borderAssetId = doc.CreateAttribute("borderAssetId");
				borderAssetId.Value = state.m_worldIconBorder.ToString();
				WorldIcon.Attributes.Append(borderAssetId);
			}
			if(state.m_attachPoint != AttachPointType.Unspecified)
			{
				XmlAttribute attachPoint = doc.CreateAttribute("attachPoint");
				attachPoint.Value = state.m_attachPoint.ToString();
				WorldIcon.Attributes.Append(attachPoint);
			}
			if(!state.m_panOnTrans)
			{
				XmlAttribute panOnTrans = doc.CreateAttribute("panOnTrans");
				panOnTrans.Value = "false";
				WorldIcon.Attributes.Append(panOnTrans);		
			}
			if(state.m_clickOnTrans)
			{
				XmlAttribute clickOnTrans = doc.CreateAttribute("clickOnTrans");
				clickOnTrans.Value = "true";
				WorldIcon.Attributes.Append(clickOnTrans);		
			}
			stateEle.AppendChild(WorldIcon);

            // Scoring is written only when enabled. LoadStateXml re-enables it only when type and
            // at least one of duration or target are non-empty, and writing all three here meets
            // that.
            if(state.m_scoringDef.m_enabled)
            {
                XmlElement Scoring = doc.CreateElement("Scoring");
				XmlAttribute scoringType = doc.CreateAttribute("type");
				scoringType.Value = state.m_scoringDef.m_type.ToString();
                Scoring.Attributes.Append(scoringType);
                XmlAttribute duration = doc.CreateAttribute("duration");
                duration.Value = state.m_scoringDef.m_duration.ToString();
                Scoring.Attributes.Append(duration);
                XmlAttribute target = doc.CreateAttribute("target");
                target.Value = state.m_scoringDef.m_target.ToString();
                Scoring.Attributes.Append(target);

                stateEle.AppendChild(Scoring);
            }

			// Dialog content is saved only for Dialog and Timer states. For any other type, dialog
			// texts, icons, buttons or a panel on the state are not written.
			if(state.m_type == StateType.Dialog || state.m_type == StateType.Timer)
			{
				XmlElement Dialog = doc.CreateElement("Dialog");

				XmlElement Panel = doc.CreateElement("Panel");
				XmlAttribute assetIdAtt = doc.CreateAttribute("assetId");
				assetIdAtt.Value = state.m_dialogPanel.ToString();
				Panel.Attributes.Append(assetIdAtt);
				Dialog.AppendChild(Panel);

				foreach(DialogDefinition dText in state.m_dialogTextDefs)
				{
					XmlElement Text = doc.CreateElement("Text");
					Text.InnerText = dText.m_value.ToString();
					XmlAttribute assetIdText = doc.CreateAttribute("assetId");
					assetIdText.Value = dText.m_assetId.ToString();
					Text.Attributes.Append(assetIdText);
					XmlAttribute goodsText = doc.CreateAttribute("goodsId");
					goodsText.Value = dText.m_goodsId.ToString();
					Text.Attributes.Append(goodsText);
					Dialog.AppendChild(Text);
				}

				foreach(DialogDefinition dIcon in state.m_dialogIconDefs)
				{
					XmlElement Icon = doc.CreateElement("Icon");
					Icon.InnerText = dIcon.m_value.ToString();
					XmlAttribute assetIconId = doc.CreateAttribute("assetId");
					assetIconId.Value = dIcon.m_assetId.ToString();
					Icon.Attributes.Append(assetIconId);
					XmlAttribute goodsId = doc.CreateAttribute("goodsId");
					goodsId.Value = dIcon.m_goodsId.ToString();
					Icon.Attributes.Append(goodsId);
					Dialog.AppendChild(Icon);
				}

				foreach(ButtonDefinition button in state.m_buttonDefs)
				{
					XmlElement Button = doc.CreateElement("Button");
					XmlAttribute eventAtt = doc.CreateAttribute("event");
					eventAtt.Value = button.m_event.ToString();
					Button.Attributes.Append(eventAtt);
					XmlAttribute assetIdAtt2 = doc.CreateAttribute("assetId");
					assetIdAtt2.Value = button.m_assetId.ToString();
					Button.Attributes.Append(assetIdAtt2);
					XmlAttribute goodAtt = doc.CreateAttribute("requiresGoodsId");
					goodAtt.Value =  button.m_goodsId.ToString();
					Button.Attributes.Append(goodAtt);
					Dialog.AppendChild(Button);
				}
				
				// The Animation element is left out when the event is None.
				if (state.m_animationEvent != TransitionEventType.None)
				{
					XmlElement Animation = doc.CreateElement("Animation");
					XmlAttribute animEventAtt = doc.CreateAttribute("event");
					animEventAtt.Value = state.m_animationEvent.ToString();
					Animation.Attributes.Append(animEventAtt);
					Dialog.AppendChild(Animation);
				}

				stateEle.AppendChild(Dialog);
			}
			else if (state.m_type == StateType.Battle)
			{
				// Battle filters leave out the text id that quest-level filters carry. Otherwise
				// they have the same attributes that LoadFilterXml reads.
				foreach(FilterDefinition filter in state.m_battleFilterDefs)
				{
					XmlElement questFilter = doc.CreateElement("Filter");
					XmlAttribute minLevel = doc.CreateAttribute("minLevel");
					minLevel.Value = filter.m_minLevel.ToString();
					questFilter.Attributes.Append(minLevel);
					XmlAttribute maxLevel = doc.CreateAttribute("maxLevel");
					maxLevel.Value = filter.m_maxLevel.ToString();
					questFilter.Attributes.Append(maxLevel);
					XmlAttribute amount = doc.CreateAttribute("amount");
					amount.Value = filter.m_amount.ToString();
					questFilter.Attributes.Append(amount);
					XmlAttribute id = doc.CreateAttribute("id");
					id.Value = filter.m_id.ToString();
					questFilter.Attributes.Append(id);
					if (filter.m_possess != PossessType.NONE)
					{
						XmlAttribute possessType = doc.CreateAttribute("possessType");
						possessType.Value = filter.m_possess.ToString();
						questFilter.Attributes.Append(possessType);
						XmlAttribute possessSubType = doc.CreateAttribute("possessSubType");
						possessSubType.Value = filter.m_possessSubType.ToString();
						questFilter.Attributes.Append(possessSubType);
					}
					stateEle.AppendChild(questFilter);
				}
			}
			
			// Transitions are written directly under State for every state type. The target state
			// id is the element text and the event is written as its enum name.
			foreach(TransitionDefinition td in state.m_transitionDefinitionsList)
			{
				XmlElement Transition = doc.CreateElement("Transition");
				Transition.InnerText = td.m_targetStateId.ToString();
				XmlAttribute rewardAtt = doc.CreateAttribute("rewardGoodsId");
				rewardAtt.Value = td.m_rewardGoodsId.ToString();
				Transition.Attributes.Append(rewardAtt);
				XmlAttribute paymentAtt = doc.CreateAttribute("paymentGoodsId");
				paymentAtt.Value =  td.m_paymentGoodsId.ToString();
				Transition.Attributes.Append(paymentAtt);
				XmlAttribute eventAtt = doc.CreateAttribute("event");
				eventAtt.Value =  td.m_eventType.ToString();
				Transition.Attributes.Append(eventAtt);
				stateEle.AppendChild(Transition);
			}
			
			return true;
		}

		/// <summary>
		/// Creates an empty container and fills it from the file at path. XmlDocument.Load throws
		/// on a missing file or malformed XML. A wrong or missing root only logs an error, and
		/// because LoadXml's result is ignored, an empty container is still returned.
		/// </summary>
		public static QuestContainer Load(string path)
		{
			QuestContainer scenarioPack = new QuestContainer();

			XmlDocument doc = new XmlDocument();
			// A null resolver stops the parser from fetching external DTDs or entities that the
			// file references.
			doc.XmlResolver = null;
			doc.Load(path);

			scenarioPack.LoadXml(ref doc);

			return scenarioPack;
		}

		/// <summary>
		/// Parses a long and treats null or empty as 0. For example, "" gives 0 and "15" gives 15,
		/// while non-numeric text still throws FormatException from long.Parse.
		/// </summary>
		long lexCastNullToo(string str)
		{
			if(string.IsNullOrEmpty(str))
			{
				return 0L;
			}
			return long.Parse(str);
		}

		/// <summary>
		/// Returns current when str is null or empty, and otherwise converts with
		/// Convert.ChangeType to T. For example, minLevel="" keeps the filter's default, and
		/// minLevel="7" becomes 7 in the field's type; text that can't be converted throws.
		/// </summary>
		static T ParseOrKeep<T>(string str, T current)
		{
			if(string.IsNullOrEmpty(str))
			{
				return current;
			}
			return (T)Convert.ChangeType(str, typeof(T));
		}

		/// <summary>
		/// Builds a FilterDefinition from attributes only, leaving any missing numeric attribute at
		/// its constructor default.
		/// </summary>
		FilterDefinition LoadFilterXml(XmlElement elem)
		{
			FilterDefinition filter = new FilterDefinition();
			filter.m_minLevel = ParseOrKeep(elem.GetAttribute("minLevel"), filter.m_minLevel);
			filter.m_maxLevel = ParseOrKeep(elem.GetAttribute("maxLevel"), filter.m_maxLevel);
			filter.m_amount = ParseOrKeep(elem.GetAttribute("amount"), filter.m_amount);
			filter.m_id = ParseOrKeep(elem.GetAttribute("id"), filter.m_id);
			// Possess data is read only as a pair: if either attribute is missing, both keep their
			// defaults. An unknown possessType name makes Enum.Parse throw.
			if(!string.IsNullOrEmpty(elem.GetAttribute("possessType"))
				&& !string.IsNullOrEmpty(elem.GetAttribute("possessSubType")))
			{
				filter.m_possess = (PossessType)Enum.Parse(typeof(PossessType), elem.GetAttribute("possessType"));
				filter.m_possessSubType = elem.GetAttribute("possessSubType");
			}
			return filter;
		}

		/// <summary>
		/// Checks the root, then walks its element children, reading AllQuests and VelocityInfo
		/// wherever they appear and skipping other elements, comments and text. Returns false only
		/// from the three root checks. Parse failures further in throw instead, leaving in the
		/// container whatever was added before the failure.
		/// </summary>
		bool LoadXml(ref XmlDocument doc)
		{
			if (doc == null)
			{
				Debug.LogError("Failed! doc == null");
				return false;
			}
			if (doc.DocumentElement == null)
			{
				Debug.LogError("Failed! doc.DocumentElement == null");
				return false;
			}
			if (!doc.DocumentElement.Name.Equals("Document"))
			{
				Debug.LogError("Failed! doc.DocumentElement.Name.Equals(\"Document\") == false");
				return false;
			}
			
			foreach (XmlNode node in doc.DocumentElement.ChildNodes)
			{
				var elem = node as XmlElement;
				if (elem == null)
				{
					continue;
				}

				if (elem.Name.Equals("AllQuests"))
				{
                    // Only Quest elements are read, and each one is built fully before it is added
                    // under its id.
                    foreach (XmlNode questNode in node.ChildNodes)
					{
                        var questElem = questNode as XmlElement;
                        if (questElem == null)
                            continue;
                        if (!questElem.Name.Equals("Quest"))
                        {
                            continue;
                        }

                        QuestDefinition qDef = new QuestDefinition();
                        // Children are matched by name in any order. Unknown child names are
                        // skipped silently here, unlike inside states.
                        foreach (XmlNode qNode in questNode.ChildNodes)
                        {
                            var qElem = qNode as XmlElement;
                            if (qElem == null)
                                continue;
                            if (qElem.Name.Equals("Id"))
                            {
                                // Empty Id text gives 0. VirginLifetime, CompletedLifetime,
                                // LingerLifetime and EnergyCost use plain Parse, so those elements
                                // must not be empty when present.
                                qDef.m_id = lexCastNullToo(qNode.InnerText);
                            }
                            else if (qElem.Name.Equals("Desc"))
                            {
                                qDef.m_description = qNode.InnerText;
                            }
                            else if (qElem.Name.Equals("VirginLifetime"))
                            {
                                qDef.m_virginLifetime = long.Parse(qNode.InnerText);
                            }
                            else if (qElem.Name.Equals("CompletedLifetime"))
                            {
                                qDef.m_completedLifetime = long.Parse(qNode.InnerText);
                            }
                            else if (qElem.Name.Equals("LingerLifetime"))
                            {
                                qDef.m_lingerLifetime = long.Parse(qNode.InnerText);
                            }
                            else if (qElem.Name.Equals("EnergyCost"))
                            {
                                qDef.m_energyCost = int.Parse(qNode.InnerText);
                            }
                            else if (qElem.Name.Equals("Classification"))
                            {
                                var cls = qNode.InnerText;
                                qDef.m_classificationsList.Add(cls);
                            }
                            else if (qElem.Name.Equals("Good") || qElem.Name.Equals("Goods"))
                            {
                                // Both Good and Goods are accepted. A missing lootTableId
                                // attribute comes back as an empty string, which int.Parse
                                // rejects.
                                GoodsDefinition goods = new GoodsDefinition();
                                goods.m_LootTableId = int.Parse(qElem.GetAttribute("lootTableId"));
                                goods.m_id = lexCastNullToo(qNode.InnerText);
                                qDef.m_goodsDefinitionsList.Add(goods);
                            }
                            else if (qElem.Name.Equals("State"))
                            {
                                // Each State element appends one StateDefinition to the quest, in
                                // file order.
                                LoadStateXml(ref qDef, qNode);
                            }
                            else if (qElem.Name.Equals("Filter"))
                            {
                                qDef.m_filterDefinitionsList.Add(LoadFilterXml(qElem));
                            }
                            else if(qElem.Name.Equals("Name"))
                            {
                                qDef.m_name = qNode.InnerText;
                            }
                        }
                        // Dictionary.Add throws if an earlier quest in the same file already used
                        // this id.
                        m_questDefinitions.Add(qDef.m_id, qDef);
                    }
                }
                else if (elem.Name.Equals("VelocityInfo"))
                {
					// Each classification is added to both the dictionary and the list in file
					// order, so a freshly loaded container has the two in step.
					foreach (XmlNode classificationNode in node.ChildNodes)
					{
						var classificationElem = classificationNode as XmlElement;
						if (classificationElem == null)
							continue;
						if (!classificationElem.Name.Equals("Classification"))
						{
							continue;
						}
						
						ClassificationDefinition classificationDef = new ClassificationDefinition();
						// The name attribute is taken only when it is non-empty; otherwise the
						// ClassificationDefinition default stays.
						if(!string.IsNullOrEmpty(classificationElem.GetAttribute("name")))
						{
							classificationDef.m_name = classificationElem.GetAttribute("name");
						}
						foreach (XmlNode cNode in classificationNode.ChildNodes)
						{
							var cElem = cNode as XmlElement;
							if (cElem == null)
								continue;
							if (cElem.Name.Equals("Max"))
							{
								// Max and Probability are parsed as short, so values outside
								// -32768 to 32767 throw OverflowException.
								classificationDef.m_max = short.Parse(cNode.InnerText);
							}
							else if (cElem.Name.Equals("Probability"))
							{
								classificationDef.m_probability = short.Parse(cNode.InnerText);
							}
							else if (cElem.Name.Equals("Ownership"))
							{
								classificationDef.m_ownershipType = (OwnershipType)Enum.Parse(typeof(OwnershipType), cNode.InnerText);
							}
						}
						// A repeated classification name makes Dictionary.Add throw. The list add
						// comes after it, so the duplicate is not added to the list either.
						m_classificationDefintions.Add(classificationDef.m_name, classificationDef);
						m_classificationDefintionsList.Add(classificationDef);
					}
				}
			}
			return true;
		}
		
		/// <summary>
		/// Parses one State element and appends it to qDef.m_stateDefinitionsList. Returns false
		/// without adding anything when the node is not an element; LoadXml passes only nodes named
		/// State.
		/// </summary>
		bool LoadStateXml(ref QuestDefinition qDef, XmlNode stateNode)
		{
			var stateElem = stateNode as XmlElement;
			if (stateElem == null)
			{
				return false;
			}

			StateDefinition state = new StateDefinition();
			string sId = stateElem.GetAttribute("id");
			// Any id ending in state_begin becomes -49. Any other id goes through long.Parse, so a
			// missing id attribute, read as an empty string, throws.
			if(sId.EndsWith("state_begin"))
			{
				state.m_id = -49L;
			}
			else
			{
				state.m_id = long.Parse(sId);
			}
			foreach (XmlNode node in stateNode.ChildNodes)
			{
				var elem = node as XmlElement;
				if (elem == null)
				{
					continue;
				}
				
				// Child elements can come in any order. If Type, Desc, Duration, ScenarioId or
				// WorldIcon is repeated, the last one wins, while Filter and Transition elements
				// accumulate.
				if (elem.Name.Equals("Type"))
				{
					state.m_type = (StateType)Enum.Parse(typeof(StateType), elem.InnerText);
					if(!string.IsNullOrEmpty(elem.GetAttribute("urgency")))
					{
						state.m_urgency  = (UrgencyLevelType)Enum.Parse(typeof(UrgencyLevelType), elem.GetAttribute("urgency"));
					}
				}
				else if (elem.Name.Equals("Filter"))
				{
					state.m_battleFilterDefs.Add(LoadFilterXml(elem));
				}
                else if(elem.Name.Equals("Scoring"))
                {
                    // Scoring is replaced with a fresh enabled definition only when type and at
                    // least one of duration or target are present; otherwise the state keeps its
                    // default scoring. The type text is parsed as an AttachPointType name.
                    if(!string.IsNullOrEmpty(elem.GetAttribute("type")))
                    {
                        if(!string.IsNullOrEmpty(elem.GetAttribute("duration")) ||
                            !string.IsNullOrEmpty(elem.GetAttribute("target")))
                        {
                            state.m_scoringDef = new ScoringDefinition();
                            state.m_scoringDef.m_enabled = true;
                            state.m_scoringDef.m_type = (AttachPointType)Enum.Parse(typeof(AttachPointType), elem.GetAttribute("type"));
                            if(!string.IsNullOrEmpty(elem.GetAttribute("duration")))
                            {
                                state.m_scoringDef.m_duration = int.Parse(elem.GetAttribute("duration"));
                            }
                            if (!string.IsNullOrEmpty(elem.GetAttribute("target")))
                            {
                                state.m_scoringDef.m_target = int.Parse(elem.GetAttribute("target"));
                            }
                        }
                    }
                }
				else if (elem.Name.Equals("Desc"))
				{
					state.m_desc = elem.InnerText;
				} 
				else if (elem.Name.Equals("Dialog"))
				{
					// Within Dialog, Panel sets the panel asset, Text and Icon append
					// DialogDefinitions, Button appends a ButtonDefinition and Animation sets the
					// event. Transition is accepted here as well as directly under State, and
					// unknown children are skipped without a warning.
					foreach (XmlNode node2 in node.ChildNodes)
					{
						var elem2 = node2 as XmlElement;
						if (elem2 == null)
						{
							continue;
						}

						if(elem2.Name.Equals("Panel"))
						{
							state.m_dialogPanel = elem2.GetAttribute("assetId");
						}
						else if(elem2.Name.Equals("Text"))
						{
							DialogDefinition dd = new DialogDefinition();
							dd.m_value = elem2.InnerText;
							dd.m_assetId = elem2.GetAttribute("assetId");
							dd.m_goodsId = lexCastNullToo(elem2.GetAttribute("goodsId"));
							state.m_dialogTextDefs.Add(dd);
						}
						else if(elem2.Name.Equals("Icon"))
						{
							DialogDefinition dd = new DialogDefinition();
							dd.m_value = elem2.InnerText;
							dd.m_assetId = elem2.GetAttribute("assetId");
							dd.m_goodsId = lexCastNullToo(elem2.GetAttribute("goodsId"));
							state.m_dialogIconDefs.Add(dd);
						}
						else if(elem2.Name.Equals("Button"))
						{
							ButtonDefinition bd = new ButtonDefinition();
							bd.m_event = (elem2.GetAttribute("event"));
							bd.m_assetId = elem2.GetAttribute("assetId");
							bd.m_goodsId = lexCastNullToo(elem2.GetAttribute("requiresGoodsId"));
							state.m_buttonDefs.Add(bd);
						}
						else if(elem2.Name.Equals("Animation"))
						{
							// Enum.Parse throws if the event attribute is missing or is not a
							// TransitionEventType name.
							state.m_animationEvent = (TransitionEventType)Enum.Parse(typeof(TransitionEventType), elem2.GetAttribute("event"));
						}
						else if(elem2.Name.Equals("Transition"))
						{
							TransitionDefinition td = new TransitionDefinition();
							td.m_rewardGoodsId = lexCastNullToo(elem2.GetAttribute("rewardGoodsId"));
							td.m_paymentGoodsId = lexCastNullToo(elem2.GetAttribute("paymentGoodsId"));
							td.m_eventType = (TransitionEventType)Enum.Parse(typeof(TransitionEventType), elem2.GetAttribute("event"));
							td.m_targetStateId = lexCastNullToo(elem2.InnerText);
							state.m_transitionDefinitionsList.Add(td);
						}
					}
				}
				else if(elem.Name.Equals("WorldIcon"))
				{
					// GetAttribute returns absent attributes as empty strings, which matches the
					// empty values that SaveStateXml leaves out.
					state.m_worldIcon = elem.GetAttribute("assetId");
					state.m_worldIconBorder = elem.GetAttribute("borderAssetId");
					string attachStr = elem.GetAttribute("attachPoint");
					state.m_attachPoint = AttachPointType.Unspecified;
					if(!string.IsNullOrEmpty(attachStr))
					{
						state.m_attachPoint = (AttachPointType)Enum.Parse(typeof(AttachPointType), attachStr);
					}
					string panOnTrans = elem.GetAttribute("panOnTrans");
					// panOnTrans defaults to true and turns false only on the exact text false.
					// clickOnTrans defaults to false and turns true only on the exact text true,
					// so "True" leaves both at their defaults.
					state.m_panOnTrans = true;
					if(!string.IsNullOrEmpty(panOnTrans) && panOnTrans.Equals("false"))
					{
						state.m_panOnTrans = false;
					}
					
					string clickOnTrans = elem.GetAttribute("clickOnTrans");
					state.m_clickOnTrans = false;
					if(!string.IsNullOrEmpty(clickOnTrans) && clickOnTrans.Equals("true"))
					{
						state.m_clickOnTrans = true;
					}
				}
                else if (elem.Name.Equals("Transition"))
                {
                    TransitionDefinition td = new TransitionDefinition();
                    td.m_rewardGoodsId = lexCastNullToo(elem.GetAttribute("rewardGoodsId"));
                    td.m_paymentGoodsId = lexCastNullToo(elem.GetAttribute("paymentGoodsId"));
                    td.m_eventType = (TransitionEventType)Enum.Parse(typeof(TransitionEventType), elem.GetAttribute("event"));
                    td.m_targetStateId = lexCastNullToo(elem.InnerText);
                    state.m_transitionDefinitionsList.Add(td);
                }
				else if (elem.Name.Equals("Duration"))
				{
					state.m_duration = long.Parse(elem.InnerText);
				}
                else if (elem.Name.Equals("ScenarioId"))
                {
                    state.m_scenarioId = elem.InnerText;
                }
                else
				{
					// Any other element logs a warning and is otherwise ignored, so reading the
					// rest of the state goes on.
					Debug.LogWarning("Found XML tags that were not expected");
				}
			}

			// The state is appended even if it had no children, carrying only its id.
			qDef.m_stateDefinitionsList.Add(state);

			return true;
		}
	}
}
