using UnityEngine;
using System;

/// <summary>
/// The world-map tutorial: points at the tutorial level, then calls back.
/// </summary>
public class WorldMapTutorial : MonoBehaviour {
	public void Play(Level tutorialLevel, Action onFinished) {
	}
}
