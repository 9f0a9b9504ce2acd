// Stand-in for NGUI's UILabel: keeps its text and colour; draws nothing.
public class UILabel : UIWidget
{
    public string text = string.Empty;
}
