// A small stand-in for the outside weapon system package: a controller that counts the launches of
// each weapon, and the pool that spawns short-lived objects such as blood.
using System.Collections.Generic;
using UnityEngine;

namespace HWRWeaponSystem
{
    public class WeaponController : MonoBehaviour
    {
        readonly Dictionary<int, int> launches = new Dictionary<int, int>();

        public void LaunchWeapon(int index) => launches[index] = Launches(index) + 1;

        public int Launches(int index) => launches.TryGetValue(index, out var count) ? count : 0;
    }

    public class WeaponSystem : MonoBehaviour
    {
        public static WeaponSystem Pool;

        void Awake() => Pool = this;

        /// <summary>Spawns the prefab at the given place and destroys it after lifeTime seconds.</summary>
        public GameObject Instantiate(GameObject prefab, Vector3 position, Quaternion rotation, float lifeTime)
        {
            var spawned = Instantiate(prefab, position, rotation);
            Destroy(spawned, lifeTime);
            return spawned;
        }
    }
}
