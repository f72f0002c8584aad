/*
 * Holds one world position, which is the origin by default or is given as three coordinates or a
 * vector.
 */
using UnityEngine;

[System.Serializable]
public class Destination : MonoBehaviour
{
    public Vector3 position;

    public Destination()
    {
        position = new Vector3(0, 0, 0);
    }

    public Destination(float x, float y, float z)
    {
        position = new Vector3(x, y, z);
    }

    public Destination(Vector3 vector3)
    {
        position = vector3;
    }
}
