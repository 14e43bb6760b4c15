// Stand-in for 2DxFX's _2dxFX_Color, a sprite shader effect: the colour is a field, nothing is drawn.
using UnityEngine;

public class _2dxFX_Color : MonoBehaviour {
	public Color _Color;
}
