/*
 * Holds a numeric ID and a name, defaulting to zero and empty.
 */
using UnityEngine;

public class GenericSelectionInfo
{
    public long id = 0;
	public string name = string.Empty;
}
