namespace AudioItemTags
{
	// A sound an animation event may play, set on the character's prefab: off unless enabled, then the named sound.
	public class AudioItemTagLookupOptional
	{
		public bool enabled;
		public string category = string.Empty;
		public string itemName = string.Empty;

		public AudioItemTagLookupOptional(bool bEnabled)
		{
			enabled = bEnabled;
		}

		public ItemTag GetItemTag()
		{
			return new ItemTag(itemName, category);
		}
	}
}
