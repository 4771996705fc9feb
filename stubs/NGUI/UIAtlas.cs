// Stand-in for NGUI's UIAtlas: a sprite sheet (no art here).
using UnityEngine;

public class UIAtlas : MonoBehaviour
{
}
