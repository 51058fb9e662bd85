using UnityEngine;

/////////////////////////////////////////////////////////////////////////// class : GUICamera
public static class GUICamera
{
    // screen point -> GUI point (origin at the screen centre, y down)
    public static Vector3 ScreenToGUIPoint(Vector2 screenPos)
    {
        return new Vector3(screenPos.x - Screen.width * 0.5f, Screen.height * 0.5f - screenPos.y, 0.0f);
    }

    // world point (seen by the main camera) -> GUI point
    public static Vector3 WorldToEZ(Vector3 worldPos)
    {
        return ScreenToGUIPoint(Camera.main.WorldToScreenPoint(worldPos));
    }
}

/////////////////////////////////////////////////////////////////////////// class : UIPanelManager
public static class UIPanelManager
{
    public const float EFFECT_UI_DEPTH = -10.0f;
}
