using UnityEngine;

namespace GM.Vehicle.Offroad
{
    /// <summary>
    /// Root of a car prefab: the car's object and the floor marker used to stand the car on the
    /// ground.
    /// </summary>
    public class CarView : MonoBehaviour
    {
        private const string FloorName = "Floor";

        public GameObject CarGameObject
        {
            get { return gameObject; }
        }

        /// <summary>
        /// Set by SetFloor; null when the car has no floor marker.
        /// </summary>
        public Transform FloorTransform { get; private set; }

        /// <summary>
        /// Finds the floor marker, the direct child named "Floor" at the bottom of the car.
        /// </summary>
        public void SetFloor()
        {
            FloorTransform = transform.Find(FloorName);
        }
    }
}
