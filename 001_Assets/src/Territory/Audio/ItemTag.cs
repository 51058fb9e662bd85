// A sound of the audio banks: its name within its category (UI, BATTLE, BGM ...).
public class ItemTag
{
	private string m_name;
	private string m_category;

	public ItemTag(string name, string category)
	{
		m_name = name;
		m_category = category;
	}

	public string Name
	{
		get { return m_name; }
	}

	public string Category
	{
		get { return m_category; }
	}
}
