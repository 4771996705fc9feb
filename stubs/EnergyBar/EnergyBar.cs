// Stand-in for the energy-bar plug-in's EnergyBar: a value kept within valueMin..valueMax.
using UnityEngine;

public class EnergyBar : MonoBehaviour
{
	int current = 10;
	int min;
	int max = 10;

	public int valueCurrent
	{
		get { return current; }
		set { current = Mathf.Clamp(value, min, max); }
	}

	public int valueMin
	{
		get { return min; }
		set
		{
			min = value;
			current = Mathf.Clamp(current, min, max);
		}
	}

	public int valueMax
	{
		get { return max; }
		set
		{
			max = value;
			current = Mathf.Clamp(current, min, max);
		}
	}

	/// <summary>The value as a share of the range, 0 to 1.</summary>
	public float ValueF
	{
		get { return max == min ? 0f : (float)(current - min) / (max - min); }
	}
}
