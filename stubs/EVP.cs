// Stand-in for the vehicle physics asset (namespace EVP): a plain stand-in with only the members the game
// calls. It simulates nothing; the car is moved by the engine stand-in's Rigidbody.
using UnityEngine;

namespace EVP
{
    /// <summary>The car's driving aids.</summary>
    public class VehicleController : MonoBehaviour
    {
        /// <summary>Stability control</summary>
        public bool espEnabled;
        /// <summary>Anti-lock brakes</summary>
        public bool absEnabled;
        /// <summary>Traction control</summary>
        public bool tcEnabled;

        public override string ToString()
        {
            return "ESP " + espEnabled + ", ABS " + absEnabled + ", TC " + tcEnabled;
        }
    }

    /// <summary>The camera that follows the car.</summary>
    public class VehicleCameraController : MonoBehaviour
    {
        /// <summary>The camera views</summary>
        public enum Mode
        {
            SmoothFollow,
            Fixed
        }

        /// <summary>The followed car</summary>
        public Transform target;
        /// <summary>Where the fixed driver view sits</summary>
        public Transform targetFixedPosition;
        /// <summary>Set to switch to the other view on the next frame</summary>
        public bool changeCamera;
        /// <summary>The current view</summary>
        public Mode mode;

        void Update()
        {
            if (changeCamera)
            {
                mode = mode == Mode.SmoothFollow ? Mode.Fixed : Mode.SmoothFollow;
                changeCamera = false;
            }
        }

        public override string ToString()
        {
            return "Camera " + mode;
        }
    }

    /// <summary>The car's damage.</summary>
    public class VehicleDamage : MonoBehaviour
    {
        /// <summary>Repairs the car</summary>
        public void Repair()
        {
            Debug.Log("Vehicle repaired");
        }
    }
}
