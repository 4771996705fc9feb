/*
 * Finds the game's expansion (OBB) file at startup and moves to the "Preload" scene once it is
 * present and loaded. Start loads androidSetting and initializes GooglePlayDownloader with its
 * public key. If a main OBB path already exists it starts loadLevel directly; otherwise it shows
 * the manual download UI or calls StartDownload, as androidSetting.manualDownload decides.
 * loadLevel polls every half second until the main path appears, then loads it once through WWW;
 * an error sets errorOccured and shows the message. Update quits on the second Escape press, or on
 * the first once an error has occurred.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DownloadOBB : MonoBehaviour
{
    public GameObject manualDownloadUi;
    public UILabel errorMessageUi;
    public UILabel logUi;
    
    string expPath;
    /// <summary>
    /// Set the first time loadLevel gets past its wait, so a second running loadLevel stops there
    /// without loading again.
    /// </summary>
    bool downloadStarted;
    bool errorOccured;
    /// <summary>
    /// Counts Escape presses in Update and is never reset, so any second press quits.
    /// </summary>
    int escapeCount;

    public AndSetting androidSetting = new AndSetting();
    
    void Awake()
    {
    }

    // Use this for initialization
    void Start()
    {
    	androidSetting.Load();

		// Init needs the key read by androidSetting.Load, so Load must run first.
		GooglePlayDownloader.Init(androidSetting.publicKey);
        this.manualDownloadUi.SetActive( false );
        this.errorMessageUi.gameObject.SetActive( false );

        if( !GooglePlayDownloader.RunningOnAndroid() )
        {
            SetErrorMessage( "Use GooglePlayDownloader only on Android device!" );
            return;
        }

        this.expPath = GooglePlayDownloader.GetExpansionFilePath();

        if (this.expPath == null)
        {
            SetErrorMessage( "External storage is not available!" );
        }
        else
        {
            string mainPath = GooglePlayDownloader.GetMainOBBPath(this.expPath);
            string patchPath = GooglePlayDownloader.GetPatchOBBPath(this.expPath);

			log( "expPath = " + expPath );

            if (!string.IsNullOrEmpty(mainPath))
            {
            	log( "Main = " + mainPath );
				// Logs mainPath with the expPath prefix cut off.
				log( "Main = " + mainPath.Substring( expPath.Length ) );
				log( "patchPath = " + patchPath );
				StartCoroutine( loadLevel() );
            }
            else
            {
            	log( "manula download: " + androidSetting.manualDownload );
                if( this.androidSetting.manualDownload )
                {
                    this.manualDownloadUi.SetActive( true );
                }
                else
                {
                    this.StartDownload();
                }
            }
        }
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if( !errorOccured )
            {
                escapeCount ++;
                if( escapeCount < 2 )
                    return;
            }
            Application.Quit();
        }
    }
    void StartDownload()
    {
		log( "start download" );
        GooglePlayDownloader.FetchOBB();
        StartCoroutine( loadLevel() );
    }
    IEnumerator loadLevel()
    {
		manualDownloadUi.SetActive( false );

		string mainPath;
		do
		{
			// The wait comes before each check, so even a file that already exists is looked up
			// only after 0.5 seconds.
			yield return new WaitForSeconds( 0.5f );
	      	mainPath = GooglePlayDownloader.GetMainOBBPath(this.expPath);
	    	log( "waiting mainPath " + mainPath );
		} while( mainPath == null );
		
		if (!this.downloadStarted)
		{
			this.downloadStarted = true;
			string uri = "file://"+mainPath;
			log( "downloading " + uri );
			WWW www = WWW.LoadFromCacheOrDownload (uri, 0);
	
			yield return www;
	
			if (www.error != null)
			{
				this.errorOccured = true;
		    	log( "wwww error " + www.error );
				this.SetErrorMessage (www.error);
			}
			else
			{
				MoveToNextLevel();
			}
		}
    }
    
    void SetErrorMessage(string message)
    {
    	Debug.LogWarning ( message );
    	
        if (this.errorMessageUi != null)
        {
            this.errorMessageUi.gameObject.SetActive(true);
            this.errorMessageUi.text = message;
        }
    }
    
    void log( string t )
    {
    	Debug.Log( t );
    	if( logUi != null )
    	{
    		logUi.text += t + "\n";
    	}
    }
    void MoveToNextLevel()
    {
        log ( "Move to next level... level count: " + Application.levelCount );
        Application.LoadLevel( "Preload" );
    }
}
