/*
 * Singleton that loads the TestSetting asset from Resources on Start; if the asset is missing,
 * setting stays null and an error is logged.
 */
using UnityEngine;

public class TestData : MonoSingleton<TestData> 
{
    public static readonly string settingFilePath = "TestSetting";

    public TestSetting setting { get; private set; }

    protected override void OnSingletoneCreated()
    {
    }

    protected override void OnSingletoneWillDelete()
    {
    }

    void Start()
    {
        this.setting = Resources.Load(settingFilePath) as TestSetting;
        if (this.setting == null)
        {
            Debug.LogError("fail to load test setting...");
        }
    }
}
