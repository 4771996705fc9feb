/*
 * Static helpers for a Unity project: Unix-second time conversion, number, byte and duration
 * formatting, a marker-based string splitter, an in-place shuffle, directory creation, recursive
 * component searches, asset and prefab loading, and layer propagation. Most methods stand alone.
 * The component searches each feed a shared list through a private recursive helper. The path
 * overload of CreatePrefab delegates to the GameObject overload, which calls SetLayerToChildren.
 */
using UnityEngine;
using System.Collections;
using System;
using System.IO;
using System.Collections.Generic;
using System.Text;

public class UtilFunctions {
	public UtilFunctions() {
	}
	
	public static int CurrentTimeStamp() {
		// The subtraction ignores DateTimeKind, so this counts seconds since the Unix epoch;
		// Convert.ToInt32 rounds and throws OverflowException past the int range.
		TimeSpan ts = DateTime.UtcNow - DateTime.Parse("1970-01-01 0:00:00");
		return Convert.ToInt32(ts.TotalSeconds);
	}
	
	public static DateTime TimeStampToDateTime(int timeStamp) {
		return DateTime.Parse("1970-01-01 0:00:00").AddSeconds(timeStamp);
	}
	
	public static bool IsExpredFormNow(DateTime dt, float checkSeconds) {
		// Compares against local Now; a dt in the future gives a negative span, so the result is
		// false unless checkSeconds is zero or less.
		TimeSpan ts = TimeSpan.FromTicks(System.DateTime.Now.Ticks - dt.Ticks);
		return ts.TotalSeconds >= checkSeconds;
	}
	
	public static string ParseNewLineCharacter(string param) {
		return param.Replace("\\n", "\n");
	}
	
	public static string CommaNumber(int num) {
		// Culture-dependent grouping with no decimals, e.g. 1234567 gives "1,234,567" under en-US.
		return string.Format("{0:n0}", num);
	}
	
	public static string HumanReadableByteCount(long bytes, bool si) {
	    int unit = si ? 1000 : 1024;
	    if (bytes < unit) {
			return bytes + " B";
		}
	    // exp is floor(log base unit of bytes), at least 1 here; e.g. 1536 with si false gives exp
	    // 1, prefix "Ki" and "1.50 KiB".
	    int exp = (int) (Mathf.Log(bytes) / Mathf.Log(unit));
	    string pre = (si ? "kMGTPE" : "KMGTPE")[exp-1] + (si ? "" : "i");
	    return string.Format("{0:F2} {1}B", bytes / Mathf.Pow(unit, exp), pre);
	}

    /// <summary>
    /// Returns the text between each start marker and the following end marker, dropping text
    /// outside blocks: "a{x}b{yz}" gives ["x","yz"]. Null or empty input returns null; input with
    /// no start marker returns an empty array.
    /// </summary>
    public static string[] Split(string param, string startBlock = "{", string endBlock = "}") {
		if(string.IsNullOrEmpty(param)) { 
			return null;
		}

		List<string> result = new List<string>();
		int i = 0;
		while(i < param.Length) {
			int startBlockIndex = param.IndexOf(startBlock, i);
			if(startBlockIndex < 0) { 
				break;
			}

			// Step past the marker so it is not part of the block.
			startBlockIndex += startBlock.Length;

			int endBlockIndex = param.IndexOf(endBlock, startBlockIndex); 
			if(endBlockIndex < 0) { 
				// An unterminated last block runs to the end of the string.
				endBlockIndex = param.Length - 1;
			}
			else {
				// Makes endBlockIndex the inclusive last character, so "{}" yields an empty
				// string.
				endBlockIndex -= 1;
			}

			string block = param.Substring(startBlockIndex, endBlockIndex - startBlockIndex + 1);
			result.Add(block);

			// In the unterminated case this pushes i to at least param.Length, ending the loop.
			i = endBlockIndex + endBlock.Length;
		}

		return result.ToArray();
	}

	public static void Shuffle(string[] texts) {
		for (var i = 0; i < texts.Length; i++) {
			string temp = texts[i];
			// Random.Range with ints excludes the maximum, so each slot swaps with itself or a
			// later one.
			int randomIndex = UnityEngine.Random.Range(i, texts.Length);
			texts[i] = texts[randomIndex];
			texts[randomIndex] = temp;
		}
	}
	
	public static void CreateDirectoryIfNotBeing(string filePath) {
		string dir = Path.GetDirectoryName(filePath);
		// A bare file name has no directory part and nothing is created; CreateDirectory also
		// creates missing parents.
		if(string.IsNullOrEmpty(dir) == false) {
			if(Directory.Exists(dir) == false) {
				Directory.CreateDirectory(dir);
			}
		}
	}
	
	/// <summary>
	/// Panels on obj itself are excluded; descendants are collected depth-first in pre-order.
	/// </summary>
	public static UIPanel[] GetAllChildUIPanel(GameObject obj) {
		List<UIPanel> components = new List<UIPanel>();
		for(int i = 0; i < obj.transform.childCount; ++i) {
			Transform child = obj.transform.GetChild(i);
			GetChildUIPanel(child, ref components);
		}
		return components.ToArray();
	}
	
	private static void GetChildUIPanel(Transform tm, ref List<UIPanel> components) {
		UIPanel[] tempComponents = tm.GetComponents<UIPanel>();
		if(tempComponents != null && tempComponents.Length > 0) {
			components.AddRange(tempComponents);
		}
		
		for(int i = 0; i < tm.childCount; ++i) {
			Transform child = tm.GetChild(i);
			GetChildUIPanel(child, ref components);
		}
	}
	
	public static UILabel[] GetAllLabels(GameObject obj) {
		List<UILabel> components = new List<UILabel>();
		// obj contributes at most one label, while each descendant contributes all of its labels.
		UILabel myLabel = obj.GetComponent<UILabel>();
		if(myLabel != null) {
			components.Add(myLabel);
		}
		
		for(int i = 0; i < obj.transform.childCount; ++i) {
			Transform child = obj.transform.GetChild(i);
			GetChildUILabel(child, ref components);
		}
		return components.ToArray();
	}
	
	private static void GetChildUILabel(Transform tm, ref List<UILabel> components) {
		UILabel[] tempComponents = tm.GetComponents<UILabel>();
		if(tempComponents != null && tempComponents.Length > 0) {
			components.AddRange(tempComponents);
		}
		
		for(int i = 0; i < tm.childCount; ++i) {
			Transform child = tm.GetChild(i);
			GetChildUILabel(child, ref components);
		}
	}
	
	/// <summary>
	/// Days show only as "Nd"; otherwise H:MM:SS with leading zero parts omitted: 3725 gives
	/// "1:02:05", 125 gives "2:05", 45 gives "45".
	/// </summary>
	public static string SecondsToString(int seconds) {
		if (seconds <= 0) {
			return "0";
		}
		
		TimeSpan t = TimeSpan.FromSeconds(seconds);
		StringBuilder sb = new StringBuilder();
		if (t.Days > 0) {
			sb.AppendFormat("{0}d", t.Days);
		}
		else {
			if (t.Hours > 0) {
				sb.Append(t.Hours);
			}
			// Once a higher part is written, lower parts are always padded to two digits, so 3600
			// gives "1:00:00".
			if (sb.Length > 0 || t.Minutes > 0) {
				if (sb.Length > 0) {
					sb.AppendFormat(":{0:D2}", t.Minutes);
				} else {
					sb.Append(t.Minutes);
				}
			}
			if (sb.Length > 0 || t.Seconds > 0) {
				if (sb.Length > 0) {
					sb.AppendFormat(":{0:D2}", t.Seconds);
				} else {
					sb.Append(t.Seconds);
				}
			}
		}
		
		return sb.ToString();
	}
	
	public static T[] GetAtPath<T>(string path) {
		System.Collections.ArrayList al = new System.Collections.ArrayList();
		// Only files directly in the folder are listed; files that do not load as T are skipped.
		string[] fileEntries = Directory.GetFiles(Application.dataPath + "/" + path);
		foreach(string fileName in fileEntries) {
			// Backslashes are normalized so Windows paths find the last separator; Replace is
			// char-for-char, so the index is valid in fileName.
			int assetPathIndex = fileName.Replace('\\', '/').LastIndexOf("/");
			string localPath = "Assets/" + path;
			
			if (assetPathIndex > 0) {
				localPath += fileName.Substring(assetPathIndex);
			}
			
			UnityEngine.Object t = Resources.LoadAssetAtPath(localPath, typeof(T));
			
			if(t != null)
				al.Add(t);
		}
		T[] result = new T[al.Count];
		for(int i = 0; i < al.Count; ++i) {
			result[i] = (T)al[i];
		}
		
		return result;
	}
	
	/// <summary>
	/// GetComponentsInChildren also includes labels on the button's own object.
	/// </summary>
	public static void SetEableButton(UIButton btn, bool enable) {
		UILabel[] labels = btn.GetComponentsInChildren<UILabel>();
		foreach(UILabel label in labels) {
			label.color = enable ? Color.white : Color.gray;
		}
		
		btn.isEnabled = enable;
	}
	
	public static GameObject CreatePrefab(string prefabFilePath, Transform parentTm) {
		GameObject prefab = Resources.Load(prefabFilePath) as GameObject;
		if(prefab == null) {
			Debug.LogWarning("fail to create prefab: " + prefabFilePath);
			return null;
		}
		return CreatePrefab(prefab, parentTm);
	}
	
	public static GameObject CreatePrefab(GameObject prefab, Transform parentTm) {
		GameObject copy = GameObject.Instantiate(prefab) as GameObject;
		if(copy == null) {
			Debug.LogWarning("fail to create prefab: " + prefab.name);
			return null;
		}
		
		// Removes the "(Clone)" suffix that Instantiate adds.
		copy.name = prefab.name;
		if(parentTm != null) {
			copy.transform.parent = parentTm;
			// Without a parent, the clone keeps the prefab's layers.
			SetLayerToChildren(copy, parentTm.gameObject.layer);
		}
		// Position is set in world space, while localScale is relative to the new parent.
		copy.transform.position = prefab.transform.position;
		copy.transform.localScale = prefab.transform.localScale;
		
		return copy;
	}
	
	public static void SetLayerToChildren(GameObject obj, int layer) {
		obj.layer = layer;
		for(int i = 0; i < obj.transform.childCount; ++i) {
			Transform child = obj.transform.GetChild(i);
			SetLayerToChildren(child.gameObject, layer);
		}
	}
}
