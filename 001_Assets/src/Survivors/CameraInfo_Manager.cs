/*
 * Looks up where the viewer camera stands for a char kind. CAMERA_INFO.SetData reads a row,
 * turning each position and rotation text into a Vector3, and keys the row by CHARKIND as a
 * string. Each getter of CameraInfo_Manager goes through GetInfo, which tries the kind's own key
 * first and then "0". A getter returns Vector3.zero or 0 only when neither row exists.
 */
using TsLibs;
using UnityEngine;

// Where the survivor viewer's camera stands for a char kind (profile and fusion views), from TableData/CAMERA_INFO;
// CHARKIND 0 is the row of every kind that has none of its own.
public class CAMERA_INFO : NrTableData
{
	public int CHARKIND;
	public Vector3 PROFILE_POS;
	public Vector3 PROFILE_ROT;
	public byte PROFILE_TRANSITION;
	public Vector3 FUSION_POS;
	public Vector3 FUSION_ROT;
	public byte FUSION_TRANSITION;

	public override void SetData(TsDataReader.Row row)
	{
		CHARKIND = row.getInt("CHARKIND");
		PROFILE_POS = ParseVector(row.getString("PROFILE_POS"));
		PROFILE_ROT = ParseVector(row.getString("PROFILE_ROT"));
		PROFILE_TRANSITION = (byte)row.getInt("PROFILE_TRANSITION");
		FUSION_POS = ParseVector(row.getString("FUSION_POS"));
		FUSION_ROT = ParseVector(row.getString("FUSION_ROT"));
		FUSION_TRANSITION = (byte)row.getInt("FUSION_TRANSITION");
	}

	public override string GetKey()
	{
		return CHARKIND.ToString();
	}

	/// <summary>
	/// Splits on commas and reads at most three parts with the invariant culture, so '.' is always
	/// the decimal point; a missing or unreadable part stays 0, e.g. "1.5, 2" gives (1.5, 2, 0) and
	/// "1,2,3,4" drops the 4.
	/// </summary>
	private static Vector3 ParseVector(string text)
	{
		float[] v = new float[3];
		string[] parts = text.Split(',');
		for (int i = 0; i < parts.Length && i < 3; i++)
		{
			float.TryParse(parts[i].Trim(), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out v[i]);
		}
		return new Vector3(v[0], v[1], v[2]);
	}
}

public class CameraInfo_Manager
{
	private CameraInfo_Manager()
	{
	}

	/// <summary>
	/// Returns null only when the table has neither the kind's row nor row "0".
	/// </summary>
	private CAMERA_INFO GetInfo(int charKind)
	{
		CAMERA_INFO info = NrTSingleton<NrBaseTableManager>.Instance.GetData<CAMERA_INFO>(charKind.ToString());
		if (info == null)
		{
			info = NrTSingleton<NrBaseTableManager>.Instance.GetData<CAMERA_INFO>("0");
		}
		return info;
	}

	public Vector3 GetProfilePos(int charKind)
	{
		CAMERA_INFO info = GetInfo(charKind);
		// E.g. with no row 7 and no row "0", GetProfilePos(7) is (0, 0, 0).
		return info == null ? Vector3.zero : info.PROFILE_POS;
	}

	public Vector3 GetProfileRot(int charKind)
	{
		CAMERA_INFO info = GetInfo(charKind);
		return info == null ? Vector3.zero : info.PROFILE_ROT;
	}

	public byte GetProfileTransitionType(int charKind)
	{
		CAMERA_INFO info = GetInfo(charKind);
		return info == null ? (byte)0 : info.PROFILE_TRANSITION;
	}

	public Vector3 GetFusionPos(int charKind)
	{
		CAMERA_INFO info = GetInfo(charKind);
		return info == null ? Vector3.zero : info.FUSION_POS;
	}

	public Vector3 GetFusionRot(int charKind)
	{
		CAMERA_INFO info = GetInfo(charKind);
		return info == null ? Vector3.zero : info.FUSION_ROT;
	}

	public byte GetFusionTransitionType(int charKind)
	{
		CAMERA_INFO info = GetInfo(charKind);
		return info == null ? (byte)0 : info.FUSION_TRANSITION;
	}
}
