// Small replacement of the TypogenicText text-rendering component: the text and its top colours.
using UnityEngine;

public class TypogenicText : MonoBehaviour {
	public string Text = "";
	public Color ColorTopLeft = new Color(1, 1, 1, 1);
	public Color ColorTopRight = new Color(1, 1, 1, 1);
}
