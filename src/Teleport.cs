/*
 * On entering this trigger, a collider tagged Tag or Tag2 is moved to target's position. The
 * teleported flag blocks further teleports until a matching collider leaves the trigger.
 */
using UnityEngine;
//Teleport - телепортация
public class Teleport : MonoBehaviour
{
    public bool teleported;
    public string Tag;
    public string Tag2;
    public Transform target;

    void OnTriggerEnter(Collider other)//телепортация
    {
        if ((other.CompareTag(Tag)) || (other.CompareTag(Tag2)))
        {
            if (!teleported)
            {
                teleported = true;
                other.transform.position = target.position;
            }
        }
    }

    void OnTriggerExit(Collider other)
    {
        if ((other.CompareTag(Tag)) || (other.CompareTag(Tag2)))
            teleported = false;
    }
}
