using UnityEngine;
//DamageManager2 разваливание на части объекта, если его здоровье меньше 0
public class DamageManager2 : MonoBehaviour
{
    public GameObject WHEELAdda;
    public float Timer;

    /// <summary>
    /// Spawns broken pieces whenever this object is destroyed, except in the start scene, where
    /// unloading would otherwise leave debris behind.
    /// </summary>
    private void OnDestroy()//если колесо уже уничтожили, то оно разваливается на куски
    {
        if (GameControllers.NextScene != "start")
        {
            Instantiate(WHEELAdda, transform.position, transform.rotation);
        }
    }
}
