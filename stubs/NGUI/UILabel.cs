// Stand-in for the NGUI toolkit: a label keeps its text, font settings and effect; nothing is drawn.
using UnityEngine;

public class UILabel : UIWidget
{
	public enum Effect { None, Shadow, Outline }
	public enum Overflow { ShrinkContent, ClampContent, ResizeFreely, ResizeHeight }

	public string text = "";
	public UIFont bitmapFont;
	public int fontSize = 20;
	public Effect effectStyle;
	public Color effectColor = Color.black;
	public Vector2 effectDistance = new Vector2(1f, 1f);
	public Overflow overflowMethod;
	public bool applyGradient;

	public Vector2 printedSize { get { return NGUIText.CalculatePrintedSize(text, fontSize); } }
}
