// Stand-in for the energy-bar plug-in's NGUI renderer: drives its bar's fill from the value.
using UnityEngine;

public class UIFillProgressBar : EnergyBar
{
	public UIWidget bar;
	public float effectBlinkValue = 0.2f;
	public GameObject anchorObject;
	public Camera anchorCamera;
	public Vector2 anchorOffset;
}
