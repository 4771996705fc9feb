/*
 * While enabled, every Unity log message is captured through the registered callback, and the
 * latest ones are drawn in a text area across the top 30% of the screen.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// On-screen console of the latest log lines, added by InGameLogLoader in test mode.
/// </summary>
public class InGameLog : MonoBehaviour {
	private const int maxLineCount = 30;

	private List<string> lines = new List<string>();
	private Rect logRect;

	public string text {
		get {
			return string.Join("\n", lines.ToArray());
		}
	}

	void OnEnable() {
		logRect = new Rect(0, 0, Screen.width, Screen.height * 0.3f);
		Application.RegisterLogCallback(HandleLog);
	}

	void OnDisable() {
		Application.RegisterLogCallback(null);
	}

	void HandleLog(string logString, string stackTrace, LogType type) {
		// Plain logs are kept as they are; other types get their type name in front, as in
		// "Warning: text".
		lines.Add(type == LogType.Log ? logString : type + ": " + logString);
		if(lines.Count > maxLineCount) {
			lines.RemoveAt(0);
		}
	}

	void OnGUI() {
		GUI.TextArea(logRect, text);
	}
}
