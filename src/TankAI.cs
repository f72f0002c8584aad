/*
 * Drives an enemy tank that wanders between random points inside a MoveArea, choosing a new point
 * on a jittered timer. It fires at the player when a flat raycast reaches them, or sometimes at
 * random ground near itself. It registers with CTController in Start and reports its death there.
 */
using UnityEngine;

public class TankAI : Tank
{
	/// <summary>
	/// Each new navigation interval is startNavTime plus a random offset between -1 and 1.
	/// </summary>
	public float startNavTime;
	float navTime;
	float navTimer;

	// границы зоны хождения
	public MoveArea moveArea;
	float minX, maxX, minZ, maxZ;

	// цель
	Transform target;

	// разброс обстрела
	public float shotSpread;

	// позиция назначения
	Vector3 destination;

	// награда
	public int gold;

	// ссылки
	CTController ctc;
	RaycastHit hit;

	protected override void Start()
	{
		base.Start();

		// navTime is still 0 here, so the first destination is chosen one frame after the timer
		// passes zero.
		navTimer = navTime;

		// Without a CTController, target stays null and the bounds stay zero, so the tank never
		// shoots and its destinations fall at the origin.
		if (CTController.Instance)
		{
			ctc = CTController.Instance;

			target = ctc.player.transform;
			ctc.AISpawned(this);

			// обнуляем родителяьскую трансформу
			tform.parent = null;

			// The bounds are copied once; later changes to moveArea are not seen.
			minX = moveArea.minX;	maxX = moveArea.maxX;
			minZ = moveArea.minZ;	maxZ = moveArea.maxZ;
		}
	}

	protected override void Update()
	{
		// Movement stops within about 0.32 units of the destination; this check runs before
		// base.Update.
		if ((destination - tform.position).sqrMagnitude < 0.1f)
			SetMovement(Vector3.zero);
		
		base.Update();

		// коррекция перемещения
		if (navTimer > navTime)
		{
			SetDestination();

			navTime = startNavTime + Random.Range(-1f, 1f);
			navTimer = 0f;
		}
		else navTimer += ds.dTime;

		// выстрел
		if (shotTimer > shotDelay)
		{
			// When rt is 0.1 or less, no shot is taken. When the target is visible, any higher rt
			// fires at the player; when it is not, only rt above 0.7 fires near itself. Each
			// skipped attempt pulls shotTimer back by 1, so with shotDelay 2 a timer of 2.05
			// becomes 1.05.
			float rt = Random.Range(0f, 1f);				// вероятность выстрела
			if (rt > 0.1f)
			{
				if (target)
				{
					if (Raycast(target))
					{
						// прямой обстрел для случая видимости
						Shot(target.position + 
							new Vector3(Random.Range(-1f, 1f),
										0f,
										Random.Range(-1f, 1f)) * shotSpread);
					}
					else if (rt > 0.7f)
						// произвольный выстрел
						Shot(tform.position +
							new Vector3(Random.Range(-1f, 1f),
										0f,
										Random.Range(-1f, 1f)) * shotSpread);
					else shotTimer -= 1;
				}
				else shotTimer -= 1;
			}
			else shotTimer -= 1;
		}
	}

	/**
	 * Проверка прямой видимости
	 */ 
	bool Raycast(Transform raycastTarget)
	{
		Vector3 origin = tform.position;
		Vector3 dir = raycastTarget.position - tform.position ;

		// корректировка точек
		origin.y = 0.2f;
		dir.y = 0f;

		return Physics.Raycast(origin, dir, out hit) && (hit.transform.root == raycastTarget);
	}

	/// <summary>
	/// Same test from a given origin; the origin's height is kept and only the direction is
	/// flattened.
	/// </summary>
	bool Raycast(Transform raycastTarget, Vector3 origin)
	{
		Vector3 dir = raycastTarget.position - origin;

		// corection
		dir.y = 0;

		return Physics.Raycast(origin, dir, out hit) && (hit.transform.root == raycastTarget);
	}

	public override void TakeDamage(float damage)
	{
		base.TakeDamage(damage);

		// The check follows base.TakeDamage so it sees the reduced hpCur, and it needs the
		// CTController found in Start.
		if (hpCur <= 0 && ctc)
			ctc.AIKilled(this);
	}

	void SetDestination()
	{
		// позиция назначения
		destination = new Vector3(Random.Range(minX, maxX), 0f, Random.Range(minZ, maxZ));

		// установка скорости
		rbody.velocity = (destination - tform.position).normalized * maxSpeed * ds.dTime * 0.05f;

		// управление
		Vector3 delta = destination - tform.position;
		// Steering is skipped when the point is already within the stop distance.
		if (delta.sqrMagnitude > 0.1f) SetMovement(delta.normalized);

		// коррекция приколоченной башни
		tankTower.UpdateTowerRotation();
	}
}
