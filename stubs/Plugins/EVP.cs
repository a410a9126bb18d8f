// Stand-in for the EVP vehicle physics plug-in: only the members the game's scripts call.
using UnityEngine;

namespace EVP
{
    public class VehicleController : MonoBehaviour
    {
        /// <summary>The signed forward speed of the vehicle's Rigidbody.</summary>
        public float speed
        {
            get { return Vector3.Dot(GetComponent<Rigidbody>().velocity, transform.forward); }
        }
    }

    public class VehicleCameraController : MonoBehaviour
    {
        /// <summary>Puts the camera back behind the vehicle, facing its way.</summary>
        public void ResetCamera()
        {
            transform.localRotation = Quaternion.identity;
        }
    }
}
