/*
 * Wanders an AI unit around its move area. Every few seconds it picks a random point inside the
 * area's bounds at height 0, turns and pushes toward it, and stops once close. The bounds are read
 * once in Start from the area MAController finds for the unit's starting position.
 */
using UnityEngine;

public class MovingAI : Moving
{
	public float startNavTime;
	
	private float navTime;
	private float navTimer;

	public MoveArea moveArea;
	
    float minX;
	float maxX;
	float minZ;
	float maxZ;
	
	private TankTower tankTower;

	
	public Vector3 destination;
    bool isMoving;

    protected override void Start()
	{
		base.Start();

        moveArea = MAController.instance.FindMoveArea(tform.position);

		Attacker attacker = GetComponent<Attacker>();
		if (attacker != null)
		{
			tankTower = attacker.tankTower;
		}

		minX = moveArea.minX;
	    maxX = moveArea.maxX;
		minZ = moveArea.minZ;
	    maxZ = moveArea.maxZ;
	}
	
	// Update is called once per frame
	protected override void Update ()
	{
		base.Update();

	    AttemptMove();
	}
	
	void AttemptMove()
	{
        Vector3 distance = this.destination - tform.position;

		// A sqrMagnitude below 0.1 means the unit is within about 0.32 units of the destination.
		if ((isMoving) && (distance.sqrMagnitude < 0.1f))
		{
			this.SetMovement(Vector3.zero);
			isMoving = false;
		}
		
		if (navTimer > navTime)
		{
			SetDestination();
			// For example, startNavTime 5 gives the next pick after 4 to 6 seconds. navTime starts
			// at 0, so the first pick comes on the second frame.
			navTime = startNavTime+Random.Range(-1f, 1f);
			navTimer = 0;
		}
		else
		{
			navTimer += ds.dTime;
		}
	}
	
	void SetDestination()
	{
	    isMoving = true;
		
        destination = new Vector3(Random.Range(minX, maxX), 0, Random.Range(minZ, maxZ));
		rbody.velocity = (destination - tform.position).normalized * maxSpeed * ds.dTime * 0.05f;

        Vector3 direction = this.destination - tform.position;
		this.SetMovement(direction.normalized);

		if (tankTower != null)
		{
			tankTower.UpdateTowerRotation();
		}
	}
}
