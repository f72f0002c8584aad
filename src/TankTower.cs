using UnityEngine;
using RENLEZA;

/// <summary>
/// Turret. It aims at the shot point and spawns a bullet per ShotPoint, all at once or one per
/// shotsDelay. It then slides back and forth for recoil, and after towerTime without shooting it
/// swings back to the hull heading.
/// </summary>
public class TankTower : MonoBehaviour
{
	public delegate void shot(GameObject bullet);
	public event shot OnShot;

	// различные префабы выстрелов
	public GameObject bulletPrefab;

	// точки стрельбы
	public ShotPoint[] shotPoints;

	// длина отдачи
	public float recoil;

	// состояния
	bool isShooting,
		 isRecoil;

	// для корректировки отдачи
	Vector3 startPosition, recPosition;

	// ссылки
	Transform tank;				// родительский танк
	TankPowerUps tankPowerUps;	// проверка на бонус

	Quaternion towerRotation;		// для корректировки приколоченной башни
	public float towerTime = 5f;	// время остановки башни
	float towerTimer;

	// задержки выстрелов
	public float shotsDelay;

	// состояния
	bool shotsIsDelayed;
	bool allShotsDone;

	// таймер
	float shotsTimer;

	// текущий индекс точки
	int currentShotPoint;

	// ссылки
	Transform tform;		// локальная трансформа
	protected DynamicSettings ds;	// динамические настройки

	// отдача в квадрате
	float recoilK;

	protected virtual   void  Awake ()
	{
		// инициализация трансоформы записи
		tform = transform;

		// инициализация ссылок
		tank = tform.root;

		// проверка выстрелов
		tankPowerUps = tank.GetComponent<TankPowerUps>();

		// записали позицию башни
		startPosition = tform.localPosition;

		// сохраняем начальные данные для башни АИ
		towerRotation = tform.rotation;
	}
	/// <summary>
	/// shotsDelay of zero or less fires every point in the same frame. recoilK is a squared snap
	/// distance: recoil 2 gives 0.2² = 0.04, so each slide stops within 0.2 units.
	/// </summary>
	protected virtual	void	Start () 
	{
		// получение ссылки динамических настроек
		ds = DynamicSettings.instance;

		// задержки выстрелов
		shotsIsDelayed = shotsDelay > 0f;

		// состояния
		allShotsDone = true;

		// константы
		recoilK = Mathf.Pow(recoil * 0.1f, 2f);
	}

	/// <summary>
	/// Delayed shots only advance while isShooting. isShooting clears only after the turret is back
	/// at startPosition and all shots are out. Once towerTimer passes towerTime, the turret eases
	/// toward the hull rotation.
	/// </summary>
	protected virtual   void  Update () 
	{
		// двигаем и возвращаем башню
		if (isShooting)
		{
			if (isRecoil)
			{
				// Slide back to recPosition first; the else branch then returns it to
				// startPosition.
				if ((recPosition - tform.localPosition).sqrMagnitude > recoilK)
					tform.localPosition = Vector3.Lerp(tform.localPosition, recPosition, ds.dTime * 15f);
				else isRecoil = false;
			}
			else
			{
				// корректировка позиции башни
				if ((startPosition - tform.localPosition).sqrMagnitude > recoilK)
					tform.localPosition = Vector3.Lerp(tform.localPosition, startPosition, ds.dTime * 15f);
				else
					if (allShotsDone) isShooting = false;
			}

			// корректировка отложенного спавна снарядов
			if (shotsIsDelayed && !allShotsDone)
			{
				if (shotsTimer > shotsDelay)
				{
					// выстрелить
					MakeShot();

					// обнулить таймер
					shotsTimer = 0f;
					// перевести указатель
					currentShotPoint++;

					// проверка к окончанию
                    if (currentShotPoint >= shotPoints.Length) {
                        allShotsDone = true;
                        currentShotPoint = 0;
                    }
				}
				else
					shotsTimer += ds.dTime;		// тикаем таймер
			}
		}

		// башня отключена
		if (towerTimer > towerTime)
			tform.rotation = Quaternion.Lerp(tform.rotation, tank.rotation, ds.dTime);
		else
			towerTimer += ds.dTime;
	}

	/// <summary>
	/// Holds the turret at its last aimed world rotation while towerTimer &lt; towerTime, so hull
	/// turning does not drag it along.
	/// </summary>
	public	void UpdateTowerRotation()
	{
		// коррекция поворота башни
		if (towerTimer < towerTime)
			tform.rotation = towerRotation;
	}

	/// <summary>
	/// The target height is replaced with the turret's own, so LookAt only yaws.
	/// </summary>
	public	void Shot(Vector3 shotDirection)
	{		
		// корректировка вектора
		shotDirection = new Vector3(shotDirection.x, tform.position.y, shotDirection.z);

		// разворот
		tform.LookAt(shotDirection);

		// записать данные
		towerRotation = tform.rotation;
		towerTimer = 0;

		isShooting = true;
		// A Shot during a delayed sequence carries on from the current shot point rather than
		// restarting.
		allShotsDone = false;

		// немедленный выстрел снарядов
		if (!shotsIsDelayed) MakeAllShots();
	}

	void MakeShot()
	{
		Vector3 spawnPos = shotPoints[currentShotPoint].transform.position;
		// Bullets always spawn at height 0.5, whatever the shot point height.
		spawnPos.y = 0.5f;

		GameObject bulletObj;
		// Power-up flags are applied only when the root object has TankPowerUps.
		if (tankPowerUps != null)
		{
			// выстрелить
			bulletObj = (GameObject)Instantiate(
				bulletPrefab, 
				spawnPos,
				shotPoints[currentShotPoint].transform.rotation);
			
			SetBulletPowerUps(bulletObj.GetComponent<Bullet>());
		}
		else
			bulletObj = (GameObject)Instantiate(
				bulletPrefab, 
				spawnPos,
				shotPoints[currentShotPoint].transform.rotation);
		
		Spawned(bulletObj);
		shotPoints[currentShotPoint].Shot();

		// The recoil target is recoil units behind startPosition, opposite the turret's forward in
		// the tank's local space.
		recPosition = startPosition - tank.InverseTransformDirection(tform.forward) * recoil;
		isRecoil = true;
	}

	void MakeAllShots()
	{
		foreach (ShotPoint point in shotPoints)
		{
			Vector3 spawnPos = point.transform.position;
			spawnPos.y = 0.5f;

			GameObject bulletObj;
			if (tankPowerUps != null)
			{
				// выстрелить
				bulletObj = (GameObject)Instantiate(
					bulletPrefab, 
					spawnPos,
					point.transform.rotation);

				SetBulletPowerUps(bulletObj.GetComponent<Bullet>());
			}
			else
				bulletObj = (GameObject)Instantiate(
					bulletPrefab, 
					spawnPos,
					point.transform.rotation);

			Spawned(bulletObj);
			point.Shot();
		}

		recPosition = startPosition - tank.InverseTransformDirection(tform.forward) * recoil;
		isRecoil = true;

        allShotsDone = true;
	}

	// The power-up setup keeps its bullet template inactive, so each spawned bullet is switched on here.
	void Spawned(GameObject bulletObj)
	{
		bulletObj.SetActive(true);
		if (OnShot != null)
			OnShot(bulletObj);
	}

	// установка усилителей
	void SetBulletPowerUps(Bullet bullet) 
	{
		// The order passed is bouncy, heavy, sniper, cluster. Keep it in step with
		// Bullet.SetPowerUps' parameters.
		bullet.SetPowerUps(	tankPowerUps.PU_BouncyBullets,
							tankPowerUps.PU_HeavyBullets,
							tankPowerUps.PU_SniperBullets,
							tankPowerUps.PU_ClusterBullets	);
	}
}
