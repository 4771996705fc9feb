// Stand-in for NGUI's UIAtlas: a sprite sheet; only the names of its sprites (no art here).
using System.Collections.Generic;
using UnityEngine;

public class UIAtlas : MonoBehaviour
{
	public List<string> spriteNames = new List<string>();
}
