using UnityEngine;

public class TestSetting : ScriptableObject 
{
    public bool testModeOnRelease = false;
	public bool testModeOnEditor = true;
	
    /// <summary>
    /// Only testModeOnRelease is returned; testModeOnEditor plays no part in it.
    /// </summary>
    public bool testMode { get { return this.testModeOnRelease; } }
}
