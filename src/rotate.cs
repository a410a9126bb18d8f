using UnityEngine;
//rotate — вращение
public class rotate : MonoBehaviour
{
    public Vector3 speed;
    // Use this for initialization
    void Start()
    {

    }
    // Update is called once per frame
    void Update()
    {
        // The rotation is applied per frame, not per second, so the spin speed depends on frame
        // rate.
        transform.Rotate(speed, Space.Self);
    }
}
