/*
 * Controls the player tank with the shared joystick and shot button. Each frame it reads movement,
 * and on the button's Down frame it fires at the point a camera ray hits. Each shot raises an
 * overheat timer that blocks firing once it passes cooldownTime. Power-ups from TankPowerUps
 * adjust health, speed, the cooldown limit and reflection.
 */
using UnityEngine;

public class TankPlayer : Tank
{
	// задержка
	public float cooldownTime;

	// увеличение задержки
	public float cooldownInc;

	// таймер
	float cooldownTimer;

	// задержка после выстрела
	bool cooldown;

	// праверка бонусов
	public TankPowerUps tankPowerUps;

	// ссылки
	JoystickControl joystick;
	SmartButton shotButton;
	Camera gameCamera;

	// ввод
	Vector2 moveInput;

	/// <summary>
	/// Bonuses apply only if this subscription is in place when TankPowerUps raises
	/// OnPowerUpsInited.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();

		// подписка для бонусов
		tankPowerUps.OnPowerUpsInited += tankPowerUps_OnPowerUpsInited;
	}

	void tankPowerUps_OnPowerUpsInited()
	{
		// The bonuses are +3 hp, speed times 1.3 (10 becomes 13), a cooldownTime of exactly 2
		// replacing the inspector value, and +0.5 reflection.
		if (tankPowerUps.PU_Health) hpCur += 3;
		if (tankPowerUps.PU_Speed) maxSpeed *= 1.3f;
		if (tankPowerUps.PU_Fire) cooldownTime = 2f;
		if (tankPowerUps.PU_Reflection) reflection += 0.5f;
	}

	protected override void Start()
	{
		base.Start();

		SetPlayerControls();
	}

	protected virtual	void SetPlayerControls()
	{
		// PlayerControls.Instance must exist by Start.
		joystick = PlayerControls.Instance.joystick;
		shotButton = PlayerControls.Instance.shotButton;
		gameCamera = PlayerControls.Instance.GameCamera;
	}

	protected override void Update()
	{
		// The tower is held at its last aim after base.Update; the cooldown flag clears once the
		// timer decays to 0 or below.
		base.Update();

		// коррекция приколоченной башни
		tankTower.UpdateTowerRotation();

		// перезарядка
		if (cooldownTimer > 0)
			cooldownTimer -= ds.dTime;

		else if (cooldownTimer <= 0)
			cooldown = false;

		// обработка ввода
		GetInputs();

		// управление танком игрока
		SetMovement(new Vector3(moveInput.x, 0, moveInput.y));
	}

	/// <summary>
	/// The joystick is doubled and clamped, so half deflection already gives full input: 0.3
	/// becomes 0.6 and 0.5 becomes 1.
	/// </summary>
	void GetInputs()
	{
		// чтение ввода
		if (Application.isEditor)
			moveInput = new Vector2(Input.GetAxis("Horizontal"), Input.GetAxis("Vertical"));
		else
			moveInput = new Vector2(
				Mathf.Clamp(joystick.joyPosition.x * 2, -1f, 1f),
				Mathf.Clamp(joystick.joyPosition.y * 2, -1f, 1f));

		// стрельба
		if (shotButton.buttonState == SmartButton.ButtonState.Down)
		{
			Vector3 repos;

			// расстрельное место для стрельбы
			if (Application.isEditor)
				repos = Input.mousePosition;
			else
			{
				// Touch positions use the same bottom-origin pixels as Input.mousePosition, so
				// both feed ScreenPointToRay.
				Touch touch = shotButton.GetTouch(0);
				repos = new Vector3(touch.position.x, touch.position.y, 0f);
			}

			// просчет стрельбы
			Ray ray = gameCamera.ScreenPointToRay(repos);
			RaycastHit hit;
			// A ray that hits nothing fires no shot.
			if (Physics.Raycast(ray, out hit))
				Shot(hit.point);
		}
	}

	public override void TakeDamage(float damage)
	{
		// Vibration runs on every hit, including the fatal one.
		base.TakeDamage(damage);

		// проигрыш игрока
		if (hpCur <= 0)
			CTController.Instance.PlayerKilled();

		// вибрация
        if (VibrationManager.HasVibrator())
		    VibrationManager.Vibrate(100);
	}

	// перегрузка выстрела
	public override void Shot (Vector3 shotDirection) 
	{
		// A shot fires only when not overheated and when shotTimer has reached shotDelay. With
		// cooldownInc 1 and cooldownTime 2, a third quick shot pushes the timer to about 3 and
		// locks firing until it decays to 0. The lock check runs even when the shot is refused.
		if (!cooldown && shotTimer >= shotDelay)
		{
			base.Shot(shotDirection);

			// увеличиваем кулдаун
			cooldownTimer += cooldownInc;
		}
		
		// последний выстрел перегрузка
		if (cooldownTimer > cooldownTime)
			cooldown = true;
	}
}
