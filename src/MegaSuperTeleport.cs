using UnityEngine;

public class MegaSuperTeleport : MonoBehaviour
{
    bool cTag = false;
    public string Tag;
    public Transform target;
    private GameObject car;

    void OnTriggerEnter(Collider other)
    {
        // Parents are checked too, so a child collider of the tagged vehicle triggers the move.
        CheckOnTag(other.transform);
        if (cTag)
        {
            StartCoroutine(MoveCar());
        }
        cTag = false;
    }

    void CheckOnTag(Transform trObj)
    {
        if (trObj.CompareTag(Tag))
        {
            cTag = true;
            car = trObj.gameObject;
        }
        else if (trObj.parent != null)
        {
            CheckOnTag(trObj.parent);
        }
    }

    System.Collections.IEnumerator MoveCar()
    {
        // Hidden while moved; each step waits about one frame of real time.
        car.SetActive(false);

        yield return new WaitForSecondsRealtime(Time.deltaTime);
        car.transform.position = target.position;
        yield return new WaitForSecondsRealtime(Time.deltaTime);
        car.SetActive(true);
    }
}
