/// <summary>
/// When its node becomes current, shows the loading screen after base handling.
/// </summary>
public class SwitchLoadingScreen : NodeEvents {
	protected override void OnCurrent_A() {
		base.OnCurrent_A();
		LoadingScreens.Instance.Show(true);
	}
	protected override void OnCurrent_I() {
		base.OnCurrent_I();
	}
}
