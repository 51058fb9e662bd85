using UnityEngine.Events;
using Teldetec.Framework.Stage;

/////////////////////////////////////////////////////////////////////////// class : Main
public static class Main
{
    public class SceneChangeEvent : UnityEvent<Scene.Type> { }

    // fired with the new scene each time the scene changes
    public static SceneChangeEvent s_sceneChangeEvent = new SceneChangeEvent();
}
