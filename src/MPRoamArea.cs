using UnityEngine;

public class MPRoamArea : MovementPattern
{
    public MoveArea MoveArea;
    float minX, maxX; //Coordinates can be set later.
    float minZ, maxZ;

    [ExecuteInEditMode]
    protected override void OnValidate()
    {
        base.OnValidate();

        if (MoveArea == null)
        {
            MoveArea = GetComponent<MoveArea>();
        }

        
    }
    void Awake()
    {
        // Awake reads the area bounds once, so later changes to MoveArea are not picked up. An
        // area set in the inspector is kept; else the one on this object is taken.
        if (MoveArea == null)
            MoveArea = GetComponent<MoveArea>();
        minX = MoveArea.minX;
        maxX = MoveArea.maxX;
        minZ = MoveArea.minZ;
        maxZ = MoveArea.maxZ;
    }

    public override bool CanProvideDestination(MovingByPatterns requester)
    {
        return true;
    }

    public override Vector3 GetNextDestination(MovingByPatterns moving)
    {
        // Picks a uniform point inside the area bounds at height zero; Random.Range on floats
        // includes both ends.
        Vector3 result = new Vector3(Random.Range(minX, maxX), 0, Random.Range(minZ,maxZ));
        return result;
    }
}
