/*
 * Moves a tagged object, found by climbing from whatever entered the trigger up through its
 * parents, to the target position.
 */
using UnityEngine;

public class MegaSuperTeleport : MonoBehaviour
{
    bool tagFound = false;
    public string Tag;
    public Transform target;
    private GameObject car;

    void OnTriggerEnter(Collider other)
    {
        CheckOnTag(other.transform);
        if (tagFound)
        {
            StartCoroutine(MoveCar());
        }
        // Reset after every entry so a later untagged collider cannot reuse an earlier match.
        tagFound = false;
    }

    void CheckOnTag(Transform current)
    {
        if (current.CompareTag(Tag))
        {
            tagFound = true;
            car = current.gameObject;
        }
        else if (current.parent != null)
        {
            CheckOnTag(current.parent);
        }
    }

    System.Collections.IEnumerator MoveCar()
    {
        car.SetActive(false);

        // Waiting one frame's length in real time keeps the move between the hide and the show.
        yield return new WaitForSecondsRealtime(Time.deltaTime);
        car.transform.position = target.position;
        yield return new WaitForSecondsRealtime(Time.deltaTime);
        car.SetActive(true);
    }
}
