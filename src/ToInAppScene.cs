/*
 * Gives UI events two methods that hand off to GameControllers.instance to load the in-app scene
 * or the donors' in-app scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ToInAppScene : MonoBehaviour
{
    public void ToInAppSceneLoad()
    {
        GameControllers.instance.ToInAppSceneLoad();
    }
    public void ToInAppDonatersSceneLoad()
    {
        GameControllers.instance.ToDonaterInAppSceneLoad();
    }
}
