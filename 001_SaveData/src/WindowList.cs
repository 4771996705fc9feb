/*
 * Manages popup windows as a stack of layers. Show turns window names into instances, each made
 * once from a Resources prefab and cached, and queues them as a pending layer. The StartShow
 * coroutine then moves pending layers onto the shown stack one at a time, hiding the previous top.
 * Each WindowLayer counts its windows' show and hide completions and reports back through
 * OnLayerShowCompleted and OnLayerHideCompleted. Those callbacks start the next pending layer,
 * release the ClickBlocker, or restore a lower layer once the top one closes. A background cover
 * stays up while layers exist and can be swapped per window name through CoverInfo entries.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class WindowList : MonoSingleton<WindowList> {
	
	const string windowPrefabPath = "WorldMap/PopupWindow/";
	
	public GameObject backGroundCover;
	public UIPanel parentPanel;
	public string[] preloadWindows;
	
	GameObject currentBackgroundCover; // cached game object..
	
	public float showTime = 1f;
	public float hideTime = 0.5f;

	public float minScale = 0.2f;
	public float minAlpha = 0.2f;
	
	/// <summary>
	/// Holds prefabs loaded from windowPrefabPath, keyed by window name; a failed load is not
	/// stored, so it is retried on the next request.
	/// </summary>
	Dictionary<string, GameObject> windowPrefabs = new Dictionary<string, GameObject>();
	
	/// <summary>
	/// Holds one instance per window name, created on first use and reused by every later layer
	/// that names it.
	/// </summary>
	Dictionary<string, WindowUi> windows = new Dictionary<string, WindowUi>();

	/// <summary>
	/// Shown layers, kept as a stack: the last entry is on top and is the one OnCloseButtonClicked
	/// closes.
	/// </summary>
	List<WindowLayer> windowLayers = new List<WindowLayer>();
	/// <summary>
	/// Layers queued by Show that StartShow has not yet moved onto windowLayers; Show accepts a new
	/// layer only while this list is empty.
	/// </summary>
	List<WindowLayer> windowLayersToShow = new List<WindowLayer>();

	List<CoverInfo> otherBackgroundCoverInfos = new List<CoverInfo>();

	public bool isShowing {
		get { return windowLayers.Count > 0 || windowLayersToShow.Count > 0; }
	}

	public bool isAnimating {
		get {
			// A queued layer always counts as animating; otherwise only the top layer's state
			// decides. The cover check applies only once the stack is empty, for example after
			// OnCloseButtonClicked has popped the last layer but its hide has not finished.
			if(windowLayersToShow.Count > 0) {
				return true;
			}
			if(windowLayers.Count > 0) {
				return windowLayers[windowLayers.Count - 1].IsAnimating();
			}
			if(currentBackgroundCover != null && NGUITools.GetActive(currentBackgroundCover)) {
				return true;
			}
			return false;
		}
	}
	
	protected override void OnSingletoneCreated() {
		
	}
	
	protected override void OnSingletoneWillDelete() {
		
	}
	
	void Start() {
		// Cached windows relabel themselves through OnLanguageChanged, and the default cover
		// starts out hidden.
		MonoSingleton<MySystemInfo>.Instance.onLanguageChanged += OnLanguageChanged; 
		currentBackgroundCover = backGroundCover;
		ShowBackGroundCover(false);
	}

	/// <summary>
	/// Drops all layers and cover overrides without animation; each layer's Clear unhooks its
	/// window events, but the cached instances in windows stay.
	/// </summary>
	public void Clear() {
		StopCoroutine ("StartShow");
		
		otherBackgroundCoverInfos.Clear();
		
		foreach(WindowLayer layer in windowLayers) {
			layer.Clear();
		}
		windowLayers.Clear();

		foreach(WindowLayer layer in windowLayersToShow) {
			layer.Clear();
		}
		windowLayersToShow.Clear();
	}
	
	/// <summary>
	/// Creates each listed window ahead of time and deactivates it; unknown names are logged and
	/// skipped.
	/// </summary>
	public void Preload() {
		if(preloadWindows == null) {
			return;
		}
		
		foreach(string name in preloadWindows) {
			WindowUi window = GetWindow(name);
			if(window == null) {
				Debug.LogWarning(string.Format("invalid window name: {0}", name));
				continue;
			}
			
			window.gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// Returns true when the named window belongs to the newest pending layer or to the top shown
	/// layer; a window never created is never showing.
	/// </summary>
	public bool IsLastShowing(string windowName) {
		WindowUi window = FindWindow(windowName);
		if(window == null) {
			return false;
		}

		if(windowLayersToShow.Count != 0) {
			WindowLayer currentLayer = windowLayersToShow[windowLayersToShow.Count - 1];
			if(currentLayer.HasWindow(window)) {
				return true;
			}
		}
		
		if(windowLayers.Count != 0) {
			WindowLayer currentLayer = windowLayers[windowLayers.Count - 1];
			if(currentLayer.HasWindow(window)) {
				return true;
			}
		}
		
		return false;
	}

	public bool HasWindowsToShow() {
		return windowLayersToShow.Count > 0;
	}
	
	/// <summary>
	/// Returns the resolved windows, or null when none resolve or another layer is still pending.
	/// Names that fail to resolve are dropped, so ["A","Missing"] yields a one-window layer. If
	/// exactly one layer is shown and the request matches its windows in order, the windows are
	/// returned without animating again.
	/// </summary>
	public WindowUi[] Show(string[] windowNames, bool hidePrevWindows = false) {
		List<WindowUi> windowUis = new List<WindowUi>();
		
		foreach(string windowName in windowNames) {
			WindowUi window = GetWindow(windowName);
			if(window == null) {
				Debug.LogWarning(string.Format("fail to get window: {0}", windowName));
				continue;
			}
			
			windowUis.Add(window);
		}
		
		if(windowUis.Count == 0) {
			return null;
		}

		WindowUi[] windows = windowUis.ToArray();

		if(windowLayersToShow.Count > 0) {
			return null;
		}

		if((windowLayers.Count == 1 && windowLayersToShow.Count == 0 && windowLayers[0].IsSame(windows))) {
			return windows;
		}

		WindowLayer layer = new WindowLayer();
		layer.Init(windows);
		layer.onShowDone = OnLayerShowCompleted;
		layer.onHideDone = OnLayerHideCompleted;
		
		windowLayersToShow.Add(layer);
		
		// The click blocker stays on until OnLayerShowCompleted finds nothing left to show.
		MonoSingleton<ClickBlocker>.Instance.SetActive(true);

		// With hidePrevWindows the new layer waits for the old stack to finish hiding;
		// OnLayerHideCompleted then sees the pending layer and starts StartShow.
		if(hidePrevWindows && windowLayers.Count > 0) {
			HideShowingWindows(false);
		}
		else {
			// The cover is turned on here only when nothing is shown yet; otherwise StartShow
			// refreshes it for the new layer.
			if(windowLayers.Count == 0) {
				ShowBackGroundCover(true);
			}
			
			StartCoroutine("StartShow");
		}

		return windows;
	}
	
	public WindowUi Show(string windowName, bool hidePrevWindows = false) {
		WindowUi[] windows = Show(new string[] { windowName }, hidePrevWindows);
		if(windows != null) {
			return windows[0];
		}
		return null;
	}
	
	/// <summary>
	/// Waits one frame, then moves the first pending layer onto the stack and shows it. The current
	/// top slides out to the left but stays in the stack so it can be restored.
	/// OnLayerShowCompleted restarts this coroutine while layers remain queued.
	/// </summary>
	IEnumerator StartShow() {
		yield return null; // skip first frame.
		
		if(windowLayersToShow.Count == 0) { // already shown...
			yield break;
		}
		
		RefreshBackGroundCover();
		
		if(windowLayers.Count > 0) { // hide current window..
			WindowLayer currentShowLayer = windowLayers[windowLayers.Count - 1];
			// Because cleared is false, the hidden windows stay active for a later ToRight
			// restore.
			currentShowLayer.Hide(false, ShowType.ToLeft);
		}
		
		WindowLayer layer = windowLayersToShow[0];
		
		layer.Show(this, ShowType.None);
		
		windowLayers.Add(layer);
		windowLayersToShow.Remove(layer);
	}
	
	/// <summary>
	/// Closes the whole stack. Every layer above the bottom is cleared at once with no animation,
	/// and only the bottom one plays its hide; OnLayerHideCompleted then clears it and either
	/// starts pending layers or turns off the cover. With hideAll false, queued layers survive,
	/// which is how Show with hidePrevWindows hands over to its new layer.
	/// </summary>
	public void HideShowingWindows(bool hideAll = true) {
		StopCoroutine("StartShow");
		
		if(hideAll) {
			foreach(WindowLayer layer in windowLayersToShow) {
				layer.Clear();
			}
			windowLayersToShow.Clear();
		}

		WindowLayer bottom = null;
		foreach(WindowLayer layer in windowLayers) {
			if(bottom == null) {
				bottom = layer;
			}
			else {
				layer.Clear();
			}
		}

		windowLayers.Clear();

		if(bottom != null) {
			bottom.Hide(true, ShowType.None);
		}
	}
	
	#region common members
	
	WindowUi FindWindow(string windowName) {
		if(windows.ContainsKey(windowName)) {
			return windows[windowName];
		}
		return null;
	}
	
	/// <summary>
	/// Returns the cached instance, or builds one from the prefab under parentPanel. The new object
	/// is named after the key, given the prefab's position and scale, and registered by the
	/// WindowUi found on its root or children, at a depth one above the panel.
	/// </summary>
	WindowUi GetWindow(string windowName) {
		if(windows.ContainsKey(windowName)) {
			return windows[windowName];
		}
		
		GameObject prefab = GetPrefab(windowName);
		if(prefab == null) {
			return null;
		}
		GameObject newWindow = NGUITools.AddChild(parentPanel.gameObject, prefab.gameObject);
		newWindow.name = windowName;
		
		newWindow.transform.localPosition = windowPrefabs[windowName].transform.position;
		newWindow.transform.localScale = windowPrefabs[windowName].transform.localScale;
		
		WindowUi windowUi = newWindow.GetComponent<WindowUi>();
		if(windowUi == null) {
			windowUi = newWindow.GetComponentInChildren<WindowUi>();
		}
		
		windows.Add(windowName, windowUi);
		windowUi.SetDepth(parentPanel.depth + 1);
		
		return windowUi;
	}
	
	/// <summary>
	/// Loads from Resources at windowPrefabPath plus the name, so "OptionWindow" loads
	/// "WorldMap/PopupWindow/OptionWindow".
	/// </summary>
	GameObject GetPrefab(string windowName) {
		if(windowPrefabs.ContainsKey(windowName) == false) {
			string path = windowPrefabPath + windowName;
			GameObject prefab = Resources.Load(path) as GameObject;
			if(prefab == null) {
				Debug.LogError(string.Format("fail to find window prefab: {0}", windowName));
				return null;
			}
			
			windowPrefabs[windowName] = prefab;
			return prefab;
		}
		
		return windowPrefabs[windowName];
	}
	
	#endregion
	
	#region background cover..
	
	public void AddBackGroundCover(CoverInfo coverInfo) {
		otherBackgroundCoverInfos.Add(coverInfo);
	}
	
	public void RemoveBackGroundCover(CoverInfo coverInfo) {
		otherBackgroundCoverInfos.Remove(coverInfo);
	}
	
	/// <summary>
	/// Hiding turns off whichever cover is current; showing leaves the choice to
	/// RefreshBackGroundCover.
	/// </summary>
	void ShowBackGroundCover(bool show) {
		if(show == false) {
			if(currentBackgroundCover) {
				currentBackgroundCover.SetActive(false);
			}
			return;
		}
		
		RefreshBackGroundCover();
	}
	
	void RefreshBackGroundCover() {
		// Uses the override cover for the pending layer, falling back to backGroundCover.
		GameObject newBackgroundCoverUi = GetCoverToApply();
		
		if(newBackgroundCoverUi == null) {
			newBackgroundCoverUi = backGroundCover;
		}
		
		bool hideOld = false;
		
		if(currentBackgroundCover != null && NGUITools.GetActive(currentBackgroundCover)
			&& newBackgroundCoverUi != currentBackgroundCover) {
			currentBackgroundCover.SetActive(false);
			currentBackgroundCover = null;
			
			hideOld = true;
		}
		
		currentBackgroundCover = newBackgroundCoverUi;
		currentBackgroundCover.SetActive(true);
		
		// When a different cover was already visible, the new cover's tween jumps to its end and
		// is disabled, so it appears at once instead of replaying its transition.
		if(hideOld) {
			UITweener tweener = currentBackgroundCover.GetComponent<UITweener>();
			if(tweener != null) {
				tweener.Sample(1f, true);
				tweener.enabled = false;
			}
		}
	}
	
	/// <summary>
	/// Both callers run only while a layer is pending, so index 0 is the layer about to appear.
	/// Names match without regard to case. The inner break keeps the first matching entry for a
	/// name, but later window names can replace it: for a layer ["Shop","Mail"] with entries
	/// {Shop}-&gt;A and {Mail}-&gt;B, the result is B. With no match, an entry without names is
	/// used; with no entries at all, null lets the caller use backGroundCover.
	/// </summary>
	GameObject GetCoverToApply() {
		GameObject newBackgroundCoverUi = null;

		if(otherBackgroundCoverInfos.Count > 0) {
			WindowLayer currentLayer = windowLayersToShow[0];
			if(currentLayer == null) {
				Debug.LogWarning("invalid call: GetCoverToApply");
				return null;
			}
			
			GameObject coverToApply = null;
			CoverInfo defaultCoverInfo = null;
			
			string[] windowNames = currentLayer.GetWindowNames();
			foreach(string name in windowNames) {
				foreach(CoverInfo coverInfo in otherBackgroundCoverInfos) {
					if(coverInfo.IsDefaultCoverInfo()) {
						defaultCoverInfo = coverInfo;
					}
					else if(coverInfo.HasName(name)) {
						coverToApply = coverInfo.coverUi;
						break;
					}
				}
			}
			
			if(coverToApply != null) {
				newBackgroundCoverUi = coverToApply;
			}
			else if(defaultCoverInfo != null) {
				newBackgroundCoverUi = defaultCoverInfo.coverUi;
			}
		}

		return newBackgroundCoverUi;
	}
	

	#endregion
	
	#region callback..
	
	/// <summary>
	/// Chains the next queued layer, or ends input blocking once the queue is empty.
	/// </summary>
	void OnLayerShowCompleted(WindowLayer windowLayer) {
		
		if(windowLayersToShow.Count > 0) {
			StartCoroutine("StartShow");
		}
		else {
			MonoSingleton<ClickBlocker>.Instance.SetActive(false);
		}
	}
	
	/// <summary>
	/// A layer no longer on the stack, whether closed or hidden by HideShowingWindows, is
	/// discarded. When nothing is queued, top layers that do not need restoring are popped, and the
	/// first one that does is shown again, sliding in from the right. An empty stack hides the
	/// cover.
	/// </summary>
	void OnLayerHideCompleted(WindowLayer windowLayer) {
		if(windowLayers.Contains(windowLayer) == false) {
			windowLayer.Clear();
		}
		
		if(windowLayersToShow.Count > 0) {
			StartCoroutine("StartShow");
		}
		else {
			while(windowLayers.Count > 0) {
				WindowLayer currentLayer = windowLayers[windowLayers.Count - 1];
				if(currentLayer.NeedToRestore() == false) {
					windowLayers.RemoveAt(windowLayers.Count - 1);
					continue;
				}
				
				currentLayer.Show(this, ShowType.ToRight);
				break;
			}
			
			if(windowLayers.Count == 0) {
				ShowBackGroundCover(false);
			}
		}
	}
	
	/// <summary>
	/// Starts the top layer's hide with cleared set and pops it at once, so OnLayerHideCompleted
	/// later clears it and restores what lies beneath.
	/// </summary>
	public void OnCloseButtonClicked() {
		if(windowLayers.Count == 0) {
			Debug.LogWarning("invalid popup close call..");
			return;
		}
		
		WindowLayer currentLayer = windowLayers[windowLayers.Count - 1];
		currentLayer.Hide(true, ShowType.None);
		windowLayers.Remove(currentLayer);
	}


	/// <summary>
	/// Refreshes every LanguageStingToLabel2 on the labels of every cached window, shown or not.
	/// </summary>
	void OnLanguageChanged(MySystemInfo.LanguageType languageType) {
		foreach(KeyValuePair<string, WindowUi> pair in this.windows) {
			UILabel[] labels = UtilFunctions.GetAllLabels(pair.Value.gameObject);
			foreach(UILabel label in labels) {
				LanguageStingToLabel2 script = label.GetComponent<LanguageStingToLabel2>();
				if(script != null) {
					script.Refresh();
				}
			}
		}
	}
	
	#endregion

	public enum ShowType {
		Alpha,
		Scale,
		ToRight,
		ToLeft,
		ToUp,
		ToDown,
		None,
	}

	/// <summary>
	/// Ties a cover object to a set of window names; an entry with no names acts as the default
	/// cover when no named entry matches.
	/// </summary>
	[Serializable]
	public class CoverInfo {
		public GameObject coverUi;
		public string[] windowNames;
		
		public bool IsDefaultCoverInfo() {
			return windowNames == null || windowNames.Length == 0;
		}
		
		/// <summary>
		/// Compares lowercased names, so "shop" matches "Shop"; a default entry matches no name.
		/// </summary>
		public bool HasName(string n) {
			if(IsDefaultCoverInfo()) {
				return false;
			}
			
			n = n.ToLower();
			
			for(int i = 0; i < windowNames.Length; i++) {
				if(n == windowNames[i].ToLower()) {
					return true;
				}
			}
			
			return false;
		}
	}

	/// <summary>
	/// A group of windows that are shown and hidden together. processCount is reset to the window
	/// count on each Show or Hide and goes down with each window's completion event, so onShowDone
	/// or onHideDone fires when the count reaches zero.
	/// </summary>
	class WindowLayer {
		List<WindowUi> windows = new List<WindowUi>();
		
		WindowLayer.State currentState = WindowLayer.State.None;
		int processCount = 0;
		
		bool cleared = false;
		
		/// <summary>
		/// Keeps each window inactive until Show and subscribes to its completion events; Clear
		/// removes the subscriptions, since the same cached instances are reused by other layers.
		/// </summary>
		public void Init(WindowUi[] windows) {
			currentState = State.None;
			
			cleared = false;
			
			foreach(WindowUi window in windows) {
				window.gameObject.SetActive(false);
				RegisterEvents(window, true);
				this.windows.Add(window);
			}
		}

		public void Clear() {
			foreach(WindowUi window in windows) {
				window.Clear();
				
				RegisterEvents(window, false);
			}
		}

		public bool IsAnimating() {
			return currentState == State.Showing || currentState == State.Hiding;
		}
		
		/// <summary>
		/// Returns true when the given windows are a prefix of this layer's windows in the same
		/// order: [A] matches a layer [A,B], [B,A] does not, and an empty array always matches.
		/// </summary>
		public bool IsSame(WindowUi[] windows) {
			for(int i = 0; i < windows.Length; i++) {
				if(i >= this.windows.Count || this.windows[i] != windows[i]) {
					return false;
				}
			}
			
			return true;
		}
		
		public bool HasWindow(WindowUi w) {
			return windows.FindIndex((WindowUi f) => { return f == w; } ) >= 0;
		}
		
		public string[] GetWindowNames() {
			string[] names = new string[windows.Count];
			for(int i = 0; i < windows.Count; i++) {
				names[i] = windows[i].name;
			}
			return names;
		}
		
		/// <summary>
		/// Returns true only when every window asks to be restored; otherwise OnLayerHideCompleted
		/// pops the layer.
		/// </summary>
		public bool NeedToRestore() {
			foreach(WindowUi window in windows) {
				if(window.NeedToRestore() == false) {
					return false;
				}
			}
			return true;
		}

		public bool Show(WindowList windowList, ShowType showType = ShowType.None) {
			if(currentState == State.Showing) {
				return false;
			}
			
			currentState = State.Showing;
			
			foreach(WindowUi window in windows) {
				window.gameObject.SetActive(true);
				window.Show(windowList, showType);
			}
			
			processCount = windows.Count;
			
			return true;
		}

		/// <summary>
		/// cleared decides whether each window is deactivated when its hide completes; false keeps
		/// the windows active so the layer can be shown again.
		/// </summary>
		public bool Hide(bool cleared, ShowType hideType = ShowType.None) {
			if(currentState == State.Hiding) {
				return false;
			}
			
			currentState = State.Hiding;
			
			this.cleared = cleared;
			
			foreach(WindowUi window in windows) {
				window.Hide(hideType);
			}
			
			processCount = windows.Count;
			
			return true;
		}
		
		void RegisterEvents(WindowUi windowUi, bool register) {
			if(register) {
				windowUi.onShowCompleted += OnWindowShowCompleted;
				windowUi.onHideCompleted += OnWindowHideCompleted;
			}
			else {
				windowUi.onShowCompleted -= OnWindowShowCompleted;
				windowUi.onHideCompleted -= OnWindowHideCompleted;
			}
		}
		
		void OnWindowShowCompleted(WindowUi windowUi) {
			currentState = State.Show;

			processCount--;
			if(processCount == 0 && onShowDone != null) {
				onShowDone(this);
			}
		}

		void OnWindowHideCompleted(WindowUi windowUi) {
			currentState = State.None;
			
			if(cleared) {
				windowUi.gameObject.SetActive(false);
			}
			
			processCount--;
			if(processCount == 0 && onHideDone != null) {
				onHideDone(this);
			}
		}
		
		public OnShowDone onShowDone;
		public OnHideDone onHideDone;

		public delegate void OnShowDone(WindowLayer windowLayer);
		public delegate void OnHideDone(WindowLayer windowLayer);
		
		enum State {
			None,
			Showing,
			Show,
			Hiding
		}
	}
}
