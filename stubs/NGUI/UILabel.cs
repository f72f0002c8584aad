// Stand-in for NGUI's UILabel: keeps the text; nothing is drawn.
public class UILabel : UIWidget
{
    public string text = "";
}
