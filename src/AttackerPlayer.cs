/*
 * Handles firing for the local player. Each frame it turns the tower, advances the reload timer,
 * drains the overheat timer and reads the shared shot button. While the button is down, the screen
 * point is cast as a ray through the game camera, and the hit point is fired at. The screen point
 * is the mouse in the editor and the button's first touch elsewhere. Each shot adds cooldownInc to
 * an overheat timer, and once that exceeds cooldownTime, firing is locked until the timer drains
 * back to zero.
 */
using UnityEngine;

public class AttackerPlayer : Attacker {

    public float cooldownTime;
    public float cooldownInc;
    private float cooldownTimer;
    private bool cooldown;

    private SmartButton shotButton;
    private Camera gameCamera;

    protected override void Awake()
    {
        base.Awake();
    }

    protected override void Start()
    {
        base.Start();
        SetPlayerControls();
    }

    protected override void Update()
    {
        base.Update();
        tankTower.UpdateTowerRotation();

        if (shotTimer < shotDelay)
        {
            shotTimer += ds.dTime;
        }

        if (cooldownTimer > 0)
        {
            cooldownTimer -= ds.dTime;
        }
        else if (cooldownTimer <= 0)
        {
            cooldown = false;
        }

        GetInputs();
    }
    private void SetPlayerControls()
    {
        // PlayerControls.Instance must exist by Start. The button and camera are cached here and
        // read every frame.
        shotButton = PlayerControls.Instance.shotButton;
        gameCamera = PlayerControls.Instance.GameCamera;
    }

    private void GetInputs()
    {
        if (shotButton.buttonState == SmartButton.ButtonState.Down)
        {
            Vector3 shotPoint;

            if (ds.isEditor)
            {
                shotPoint = Input.mousePosition;
            }
            else
            {
                Touch t = shotButton.GetTouch(0);
                shotPoint = new Vector3(t.position.x, t.position.y, 0);
            }

            Ray ray = gameCamera.ScreenPointToRay(shotPoint);
            RaycastHit hit;
            // If the ray hits no collider, nothing is fired.
            if (Physics.Raycast(ray, out hit))
            {
                Shoot(hit.point);
            }
        }
    }

    private void Shoot(Vector3 shotDirection)
    {
        // Example: with cooldownInc 0.5 and cooldownTime 2, and ignoring drain between shots, five
        // quick shots are allowed. The fifth pushes the timer to 2.5, which is above 2, and that
        // locks firing.
        if (!cooldown && (shotTimer >= shotDelay))
        {
            Shot(shotDirection);
            shotTimer = 0;
            cooldownTimer += cooldownInc;
        }

        // This check sits outside the fire branch, so the lock is also set on frames where no shot
        // was fired.
        if (cooldownTimer > cooldownTime)
        {
            cooldown = true;
        }
    }
}
