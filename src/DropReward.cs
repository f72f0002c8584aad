/*
 * When the Destroyable on this object dies, each drop variant is rolled on its own, and each one
 * that passes spawns its prefab near this object with the variant's value.
 */
using UnityEngine;

public class DropReward : MonoBehaviour {

    public DropVariant[] DropVariants;

    void Awake()
    {
        // A Destroyable must be on the same object, or Awake throws.
        GetComponent<Destroyable>().OnDead += Destroyable_OnDead;
    }

    void Destroyable_OnDead(PhotonPlayer attacker)
    {
        Drop();
    }

    void Drop()
    {
        foreach(var variant in DropVariants)
        {
            // With a chance of 30, a roll in [0, 100] passes above 70, so the odds are 30 in 100.
            // A chance of 0 never passes.
            float chance = Random.Range(0f, 100f);
            if (chance > 100 - variant.Chance)
            {

                // Each spawn is offset by up to one unit on X and Z around this object, at a fixed
                // height of 0.5.
                Vector3 position = new Vector3(transform.position.x + Random.Range(-1f, 1f), 0.5f, transform.position.z + Random.Range(-1f, 1f));
                GameObject temp = (GameObject)Instantiate(variant.Drop, position, variant.Drop.transform.rotation);
                // The spawned prefab must carry a DropController.
                temp.GetComponent<DropController>().value = variant.Value;
            }
        }
    }

    [System.Serializable]
    public struct DropVariant
    {
        public GameObject Drop;
        public int Value;
        public float Chance;
    }
}
