using UnityEngine;

/// <summary>
/// Standby camera of a level: on while there is no car camera, that is while respawn swaps the car.
/// </summary>
public class CameraShould : MonoBehaviour
{
    public void SetEnable(bool enable)
    {
        GetComponent<Camera>().enabled = enable;
    }
}
