using UnityEngine;

// A dialog that shows a 3D model the player rotates by dragging inside a touch area (ObjectRotationDlg_Input).
public interface ObjectRotationDlg_Interface
{
	RectTransform GetRectTouch();

	Transform GetSelectedTransform();
}
