/*
 * Exercises the game's touch controls and battle effects. Components are built inside Build so
 * they wake together as a scene's do. Touches, drags, mouse state or axis values are then fed
 * through Host, whole frames are stepped, and the component's state is read. Control<T> makes a
 * lone GameObject carrying one control with its screen rectangle; the joystick tests leave that
 * rectangle empty and place the stick with fractions instead. Input is set before the Frames call
 * meant to read it, and a field changed after Build is seen on the next frame.
 */
using System.Collections.Generic;
using System.Linq;
using RENLEZA;
using UnityEngine;
using UnityStandardAssets.ImageEffects;
using Xunit;
using Object = UnityEngine.Object;

// The on-screen controls (touches at pixels, origin bottom left, on a 1280x720 screen) and the
// effects of the battle.
public class ControlTests : BattleTest
{
	/// <summary>
	/// The rectangle is set inside the build callback, before the control wakes; the control
	/// captured by the lambda is returned once Build has run it.
	/// </summary>
	static T Control<T>(Rect rect) where T : Control
	{
		T control = null;
		Build(() =>
		{
			control = new GameObject(typeof(T).Name).AddComponent<T>();
			control.ControlRect = rect;
		});
		return control;
	}

	// The example's joystick: centre (192, 144), radius 108 px.
	[Theory]
	[InlineData(246, 144, 0.5f, 0f)]
	[InlineData(138, 225, -0.5f, 0.75f)]
	[InlineData(600, 144, 0f, 0f)]
	public void TheJoystickReadsATouchInsideItRelativeToItsCentre(float x, float y, float joyX, float joyY)
	{
		JoystickControl joystick = Control<JoystickControl>(new Rect());
		// These fractions give the centre and radius in the comment above: 0.15 × 1280 = 192 px
		// across, 0.8 of 720 measured from the top is 144 px from the bottom, and 0.15 × 720 = 108
		// px. Worked: (138, 225) is (−54, 81) from the centre, and divided by 108 that gives
		// (−0.5, 0.75); (600, 144) lies 408 px away and reads zero.
		joystick.joyCenter = new Vector2(0.15f, 0.8f);
		joystick.radius = 0.15f;
		// One frame first, so the joystick has started before the touch arrives.
		Frames(1);
		Host.Touch(x, y);
		Frames(1);
		Assert.Equal(joyX, joystick.joyPosition.x, 3);
		Assert.Equal(joyY, joystick.joyPosition.y, 3);
	}

	[Fact]
	public void AThumbSlidPastTheRimKeepsTheJoystickAtItsEdgeAFingerFromOutsideIsNeverTaken()
	{
		JoystickControl joystick = Control<JoystickControl>(new Rect());
		joystick.joyCenter = new Vector2(0.15f, 0.8f);
		joystick.radius = 0.15f;
		Frames(1);
		Host.Touch(192, 144);
		Frames(1);
		// x 450 is (450 − 192) / 108 ≈ 2.4 radii to the right, which is clamped to exactly (1, 0).
		Host.Drag(450, 144);
		Frames(5);
		Assert.Equal(new Vector2(1, 0), joystick.joyPosition);
		Host.ReleaseTouches();
		Frames(1);
		// This touch begins 408 px from the centre, outside the rim; dragging it inside afterwards
		// still leaves the stick at zero.
		Host.Touch(600, 144);
		Frames(1);
		Host.Drag(200, 144);
		Frames(1);
		Assert.Equal(Vector2.zero, joystick.joyPosition);
	}

	[Fact]
	public void ASliderFollowsAHeldPointerAndStaysInItsRange()
	{
		Slider slider = Control<Slider>(new Rect(100, 100, 200, 20));
		slider.orientation = Slider.Orientation.Horizontal;
		slider.maxValue = 10;
		// 20 is above maxValue and is clamped to 10 on the next frame.
		slider.value = 20;
		Frames(1);
		Assert.Equal(10f, slider.value);
		// The slider's rectangle is measured from the top, so y 610 is 110 down, inside 100..120.
		// x 150 is a quarter of the way along 100..300, which gives 2.5 of 10.
		Host.Touch(150, 610);
		Frames(1);
		Assert.Equal(2.5f, slider.value, 3);
		Host.ReleaseTouches();
		// A held mouse drives the slider once the touch is gone: x 250 is three quarters along, so
		// 7.5.
		Host.SetMouse(250, 610, true);
		Frames(1);
		Assert.Equal(7.5f, slider.value, 3);

		slider.orientation = Slider.Orientation.Vertical;
		slider.ControlRect = new Rect(100, 100, 20, 200);
		// Now vertical: y 570 is 150 from the top, a quarter of the way down 100..300, so again
		// 2.5.
		Host.SetMouse(110, 570, true);
		Frames(1);
		Assert.Equal(2.5f, slider.value, 3);
	}

	[Fact]
	public void TheSmartButtonGoesDownStaysAndComesUpWithATouchOrTheMouse()
	{
		// The right half of the screen.
		SmartButton button = Control<SmartButton>(new Rect(640, 0, 640, 720));
		List<SmartButton.ButtonState> states = new List<SmartButton.ButtonState>();
		// x 300 is in the left half, outside the button, so the first recorded state is Normal.
		Host.Touch(300, 360);
		Frames(1);
		states.Add(button.buttonState);
		Host.ReleaseTouches();
		// A null entry is a frame with no new input. The expected states show a touch's release
		// read as Up one frame after the release, while a mouse release reads Up on its own frame.
		// The last move, off the button and not held, returns it to Normal.
		foreach (System.Action input in new System.Action[] { () => Host.Touch(1000, 100), null, Host.ReleaseTouches, null, null,
			() => Host.SetMouse(1000, 100, true), null, () => Host.SetMouse(1000, 100, false), () => Host.SetMouse(100, 100, false) })
		{
			if (input != null)
				input();
			Frames(1);
			states.Add(button.buttonState);
		}
		Assert.Equal(new[] { "Normal", "Down", "Stay", "Stay", "Up", "Normal", "Down", "Stay", "Up", "Normal" }, states.Select(s => s.ToString()));
	}

	[Fact]
	public void AButtonIsPressedOnTheFrameATouchBeginsARepeatButtonAsLongAsItLasts()
	{
		Rect rect = new Rect(0, 0, 200, 200);
		ButtonControl button = Control<ButtonControl>(rect);
		RepeatButtonControl repeat = Control<RepeatButtonControl>(rect);
		List<bool> pressed = new List<bool>();
		// y 600 is 120 from the top, inside the 200 px square that both buttons share.
		Host.Touch(100, 600);
		for (int i = 0; i < 3; i++)
		{
			if (i == 2)
				Host.ReleaseTouches();
			Frames(1);
			pressed.Add(button.isPressed);
			pressed.Add(repeat.isPressed);
		}
		Frames(1);
		pressed.Add(repeat.isPressed);
		// Read in pairs per frame: the button is true only on the first frame. The repeat button
		// stays true through the frame of the release and goes false on the frame after.
		Assert.Equal(new[] { true, true, false, true, false, true, false }, pressed);
	}

	[Fact]
	public void DraggingTheWheelTurnsItUpToItsLimitAndReleasingEasesItBack()
	{
		WheelControl wheel = Control<WheelControl>(new Rect(0, 0, 200, 200));
		wheel.maxAngle = 45;
		// The mouse held on the wheel's lower half, moving right: the wheel turns counterclockwise.
		Host.SetMouse(150, 570, true);
		Host.SetAxis("Mouse X", 1);
		Frames(5);
		Assert.Equal(-12f, wheel.Angle, 3);
		// After 25 frames in all, the turn has reached maxAngle and stays there.
		Frames(20);
		Assert.Equal(-45f, wheel.Angle);
		Host.SetMouse(150, 570, false);
		Frames(20);
		// Twenty frames after the release, the wheel has eased part of the way back toward zero
		// but has not reached it.
		Assert.InRange(wheel.Angle, -44f, -30f);
	}

	[Fact]
	public void TheOrbitViewKeepsTheCameraAtItsDistanceWithinTheVerticalLimits()
	{
		OrbitView view = null;
		Transform target = null;
		Build(() =>
		{
			target = new GameObject("Target").transform;
			target.position = new Vector3(1, 0, 2);
			view = new GameObject("Camera").AddComponent<OrbitView>();
			view.gameObject.AddComponent<DeltaView>();
			// A pitch of 80 lies outside yMinLimit..yMaxLimit and comes back as 60; the yaw of 30
			// is kept.
			view.transform.rotation = Quaternion.Euler(80, 30, 0);
			view.target = target;
			view.yMinLimit = -20;
			view.yMaxLimit = 60;
		});
		Frames(1);
		Assert.True(Vector3.Distance(Quaternion.Euler(60, 30, 0) * Vector3.forward, view.transform.forward) < 0.001f);
		// The distance is not set here, yet the camera ends 10 units behind the target along its
		// forward.
		Assert.True(Vector3.Distance(target.position - view.transform.forward * 10, view.transform.position) < 0.001f);
		Assert.Equal(new Rect(0, 0, 1280, 720), view.GetComponent<DeltaView>().ControlRect);
	}

	[Fact]
	public void ADragTurnsTheOrbitView()
	{
		OrbitView view = null;
		Build(() =>
		{
			view = new GameObject("Camera").AddComponent<OrbitView>();
			view.gameObject.AddComponent<DeltaView>();
			view.target = new GameObject("Target").transform;
			view.xSpeed = 1;
			view.yMaxLimit = 60;
		});
		Host.Touch(640, 360);
		Frames(1);
		// A 100 px drag to the right with xSpeed 1 turns the yaw by 2 degrees.
		Host.Drag(740, 360);
		Frames(1);
		Assert.True(Vector3.Distance(Quaternion.Euler(0, 2, 0) * Vector3.forward, view.transform.forward) < 0.001f);
	}

	[Fact]
	public void LightsFlashWhileTheFrameRateIsHighAndStayOffWhileItIsLow()
	{
		ShotPoint point = null;
		Light light = null;
		Build(() =>
		{
			new GameObject("DynamicSettings").AddComponent<DynamicSettings>();
			point = new GameObject("ShotPoint").AddComponent<ShotPoint>();
			light = point.gameObject.AddComponent<Light>();
			point.shotLight = point.gameObject.AddComponent<ExplosionLight>();
			point.shotLight.intensityMax = 2;
			point.shotLight.timeMult = 8;
		});
		Frames(1);
		// Shot is followed straight by frames; the later, frame-free Shot calls show it sets
		// light.enabled itself.
		point.Shot();
		Frames(10);
		Assert.True(light.enabled);
		Assert.InRange(light.intensity, 1f, 2f);
		Frames(30);
		Assert.True(light.intensity <= 0);

		// At double time the game sees 25 frames a second; it checks every 5 seconds.
		Time.timeScale = 2;
		// 200 frames at 0.04 s of game time each make 8 s, past one check, which finds the rate
		// low and turns dynamic lights off; Shot then leaves the light off.
		Frames(200);
		Assert.False(DynamicSettings.instance.DynamicLightEnabled);
		point.Shot();
		Assert.False(light.enabled);
		// The time scale is global, so it is put back to 1 here. 350 frames at 50 a second make 7
		// s, past another check, which turns lights on again.
		Time.timeScale = 1;
		Frames(350);
		point.Shot();
		Assert.True(light.enabled);
	}

	[Fact]
	public void ATankShowsItsPartsOneAFrame()
	{
		Renderer[] parts = null;
		TankRenderer tank = null;
		Build(() =>
		{
			tank = new GameObject("Tank").AddComponent<TankRenderer>();
			parts = Enumerable.Range(0, 3).Select(i =>
			{
				GameObject part = new GameObject("Part");
				part.transform.parent = tank.transform;
				return (Renderer)part.AddComponent<MeshRenderer>();
			}).ToArray();
		});
		// Counted straight after Build: all three parts start hidden.
		List<int> shown = new List<int> { parts.Count(r => r.enabled) };
		for (int i = 0; i < 4; i++)
		{
			Frames(1);
			shown.Add(parts.Count(r => r.enabled));
		}
		Assert.Equal(new[] { 0, 1, 2, 3, 3 }, shown);
		// Once every part is shown, the component turns itself off.
		Assert.False(tank.enabled);
	}

	[Fact]
	public void RepaintSwapsOnlyTheGivenMaterial()
	{
		Material from = new Material { name = "From" }, to = new Material { name = "To" }, other = new Material { name = "Other" };
		Renderer[] parts = null;
		Build(() =>
		{
			Repaint repaint = new GameObject("Tank").AddComponent<Repaint>();
			repaint.from = from;
			repaint.to = to;
			parts = new[] { from, other, from }.Select(m =>
			{
				GameObject part = new GameObject("Part");
				part.transform.parent = repaint.transform;
				Renderer renderer = part.AddComponent<MeshRenderer>();
				renderer.sharedMaterial = m;
				return renderer;
			}).ToArray();
		});
		// Read right after Build, so the swap happens as the object wakes; the part with the other
		// material is left alone.
		Assert.Equal(new[] { to, other, to }, parts.Select(r => r.sharedMaterial));
	}

	[Fact]
	public void ASpawnerRevealsItsTankAfterADelayAndHandsItTheParticle()
	{
		// Seeds Unity's random generator so the spawn delay is the same on every run.
		UnityEngine.Random.seed = 8;
		SpawnTank spawner = null;
		GameObject tank = null, particle = null;
		Build(() =>
		{
			spawner = new GameObject("Spawner").AddComponent<SpawnTank>();
			spawner.minSpawnDelay = 0.2f;
			spawner.maxSpawnDelay = 0.4f;
			spawner.particle = particle = new GameObject("Particle");
			particle.SetActive(false);
			tank = new GameObject("Tank");
			tank.SetActive(false);
		});
		// Until Spawn is called, the tank stays hidden.
		Frames(30);
		Assert.False(tank.activeSelf);
		spawner.Spawn(tank);
		// 8 frames of 0.02 s make 0.16 s, under the 0.2 s minimum delay.
		Frames(8);
		Assert.False(tank.activeSelf);
		// 23 frames in all make 0.46 s, past the 0.4 s maximum delay.
		Frames(15);
		Assert.True(tank.activeSelf);
		Assert.True(particle.activeSelf);
		Assert.Same(tank.transform, particle.transform.parent);
		// A destroyed Unity object compares as false, so the spawner has removed itself once done.
		Assert.False(spawner);
	}

	[Fact]
	public void CombinersReportAllReadyOnceWhenTheLastIsReady()
	{
		CombineController combiners = null;
		Build(() => combiners = new GameObject("Combiners").AddComponent<CombineController>());
		int ready = 0;
		combiners.OnAllCombinersReady += () => ready++;
		combiners.AddCombiner();
		combiners.AddCombiner();
		combiners.CombinerReady();
		Assert.Equal(0, ready);
		combiners.CombinerReady();
		// A combiner added after all were ready and then made ready does not fire the event a
		// second time.
		combiners.AddCombiner();
		combiners.CombinerReady();
		Assert.Equal(1, ready);
	}

	[Fact]
	public void TheBattleStartsWithBloomOffAndThePlayerTankShown()
	{
		Battle();
		Assert.False(Find<BloomOptimized>("Camera").enabled);
		Assert.True(PlayerTank().GetComponentInChildren<MeshRenderer>().enabled);
	}
}
