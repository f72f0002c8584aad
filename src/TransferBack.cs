/// <summary>
/// After base transfer, moves the menu one step back.
/// </summary>
public class TransferBack : TransferButton {
	public override void Transfer() {
		base.Transfer();
		Menu.Instance.MoveBack();
	}
}
