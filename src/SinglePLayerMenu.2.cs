/// <summary>
/// After base handling, sets the level loader's game type to single player.
/// </summary>
public class SinglePLayerMenu : NodeEvents {
	protected override void OnCurrent_A() {
		base.OnCurrent_A();
		LevelLoadingController.Instance.GameType = GameType.SinglePlayer;
	}
}
