/*
 * Singleton holding a pending dialog choice and a battlefield number, both public.
 */
using System;

public class Globals : NrTSingleton<Globals>
{
	public enum eDlg
	{
		None = 0,
		Battlefield,
		BaronControlTab,
	}

	public eDlg sceneChange;
	public Int32 battlefield;

	private Globals()
	{
		sceneChange = eDlg.None;
		battlefield = 0;
	}
};
