using UnityEngine;

/** A MonoBehavior that directs all calls to the CurrencyAddedDlgManager instance. */
internal class CurrencyAddedDlgManagerUpdater : MonoBehaviour
{
	void Start()
	{
		// Survives scene loads so the manager keeps receiving per-frame updates.
		DontDestroyOnLoad(this);
	}

	void Update()
	{
		NrTSingleton<CurrencyAddedDlgManager>.Instance.Update();
	}
}
