/*
 * Places a tank copy at a marker, destroying the copy from the previous Spawn first so one display
 * tank stays at a time.
 */
using UnityEngine;

namespace RENLEZA.Shop
{
    public class TankSpawner : MonoBehaviour
    {
        public Transform tankPosition;
        
        GameObject spawnedTank;

        public void Spawn( GameObject tank)
        {
            if(spawnedTank != null)
            {
                Destroy(spawnedTank);
            }

            spawnedTank = Instantiate(tank, tankPosition.position, tankPosition.rotation) as GameObject;
        }
    }
}
