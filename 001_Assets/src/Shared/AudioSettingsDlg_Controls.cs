/*
 * Inspector-assigned references to the audio settings dialog's buttons, toggles and volume slider.
 */
using UnityEngine;
using UnityEngine.UI;

public class AudioSettingsDlg_Controls : MonoBehaviour
{
	public Button CloseButton;

	public Toggle SFXToggle;

	public Toggle MusicToggle;

	public Slider VolumeSlider;

	public Button DalvovioCarePackageButton;
}
