/*
 * Component that tags its GameObject with a string id.
 */
using UnityEngine;

namespace RENLEZA
{
    public class ItemID : MonoBehaviour
    {

        public string id;
            
    }
}
