/*
 * Runs a loading screen between scenes. Load stores the target scene in a static field and opens
 * the Loading scene. The Loading component there survives scene changes and fades and scales its
 * image in. It then loads the target scene, waits at least minShowTime, fades out, fires the two
 * optional callbacks and destroys itself.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Loading : MonoBehaviour
{
    public delegate void OnDisappearBegin();
    public delegate void OnDisappearEnd();

    public float minShowTime = 1.0f;

    public GameObject uiImage;
    public UITweener.Method showTweenMethod;
	public float startSize = 1.3f; 
	public float showAniTime = 1.0f;
	
	public float hideAniTime = 1.0f;
    public UITweener.Method hideTweenMehtod;

    static string levelNameToLoad;
    public OnDisappearBegin onDisappearBegin;
    public OnDisappearEnd onDisappearEnd;

    /// <summary>
    /// levelNameToLoad is static because it has to outlive the switch to the Loading scene, where
    /// the new instance reads it.
    /// </summary>
    public static void Load(string levelName, bool showAd = false)
    {
		SoundManager.obj.Sound_Load();
        levelNameToLoad = levelName;
        Application.LoadLevel("Loading");
    }

    public static Loading FindObject()
    {
        return Object.FindObjectOfType(typeof(Loading)) as Loading;
    }

    void Start ()
    {
        // Kept alive so the coroutine can keep running and fade out over the target scene.
        Object.DontDestroyOnLoad(gameObject);
        StartCoroutine(ShowLoadingImage());
    }

    void Update ()
    {
    }

    IEnumerator ShowLoadingImage()
    {
        TweenAlpha alphaTweener = TweenAlpha.Begin(uiImage, showAniTime, 1.0f);
        alphaTweener.from = 0;

        {
            TweenScale tweener = TweenScale.Begin(uiImage, showAniTime, Vector3.one);
            tweener.from = new Vector3(startSize, startSize, 1.0f);
            tweener.method = this.showTweenMethod;
            
            while (tweener.enabled)
                yield return null;
        }
        
        //Loading complete
        MonoSingleton<WindowList>.Instance.Clear();        
        Application.LoadLevel(levelNameToLoad);
        Resources.UnloadUnusedAssets();
        System.GC.Collect();

        float startTime = Time.time;        
        // minShowTime is counted from after the target scene load is requested, not from when the
        // image first appeared.
        while(Time.time - startTime < minShowTime)
            yield return null;
        
        
        alphaTweener.duration = hideAniTime;
        alphaTweener.method = this.hideTweenMehtod;
        // Play(false) runs the same alpha tween backwards, from 1 to 0, using the hide duration
        // and curve.
        alphaTweener.Play(false);

        if (this.onDisappearBegin != null)
            this.onDisappearBegin();
        
        while (alphaTweener.enabled)
            yield return null;

        if (this.onDisappearEnd != null)
            this.onDisappearEnd();

        Destroy(gameObject);
    }    
}
