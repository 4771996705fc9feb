using UnityEngine;

public class TestSetting : ScriptableObject 
{
    public bool testModeOnRelease = false;
	public bool testModeOnEditor = true;
	
    /// <summary>
    /// In the editor testModeOnEditor is returned, elsewhere testModeOnRelease.
    /// </summary>
    public bool testMode { get { return (Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.WindowsEditor)? this.testModeOnEditor : this.testModeOnRelease; } }
}
