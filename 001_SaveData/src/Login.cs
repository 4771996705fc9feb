/*
 * Runs the title screen. It sets up the connect and buy buttons, starts SNS authentication, shows
 * any recorded save-serialization failures once, and sends the play button to either the intro or
 * the world map. When the player is not connected, Play opens a login request window whose
 * callbacks lead back to PlayIntro; after a successful login it waits for the game server event
 * first. Escape toggles the Quit window.
 */
using UnityEngine;
using System.Text;

public class Login : MonoBehaviour
{
    public UIButton connectBtnUi;
	public UIButton buyBtnUi;
	

    void Awake()
    {
        Debug.Log("Login Page.");
        
        // Shows the connect button and hides the buy button; ShowConnectButton always puts the two
        // in opposite states.
        ShowConnectButton(true);
    }
	void Start ()
    {
		SoundManager.obj.BgmPlay("bgm_level_redMoonFull");
        CheckSnsLoginStatus();
		MonoSingleton<PlatformSNS>.Instance.Authentication();
        
        // 뒤늦게 에러정보 올라옴 ...
        StringBuilder sb = new StringBuilder();
        // The failure counters in MySystemInfo are reported once and then reset, so the message
        // does not repeat on a later visit. The text uses the bracketed colour codes of the UI
        // label.
        if ( MonoSingleton<MySystemInfo>.Instance.test_fail_count_serialization_playerinfo > 0 )
        {
            sb.AppendFormat("[0000ff]PlayerInfo: {0}[/]", MonoSingleton<MySystemInfo>.Instance.test_fail_count_serialization_playerinfo);
            if ( MonoSingleton<MySystemInfo>.Instance.test_serialization_playerinfo_last_fail )
                sb.Append("[ff0000]PlayerInfo: last fail.[/]");
            
            MonoSingleton<MySystemInfo>.Instance.test_fail_count_serialization_playerinfo = 0;
            MonoSingleton<MySystemInfo>.Instance.test_serialization_playerinfo_last_fail = false;
        }
        if ( MonoSingleton<MySystemInfo>.Instance.test_fail_serialization_gamePlayerinfo )
        {
            MonoSingleton<MySystemInfo>.Instance.test_fail_serialization_gamePlayerinfo = false;
            sb.Append("[ff0000]GameInfo: fail[/]");
        }
        if ( sb.Length > 0 )
            MonoSingleton<InformMessage>.Instance.Show( sb.ToString(), 5.0f );
        
        MonoSingleton<PuzzleBreakerPlugin>.Instance.init();
    }

    void OnEnable()
    {
        // Start and OnEnable both refresh the connect button, so it matches the SNS connection
        // each time the page becomes active.
        CheckSnsLoginStatus();
    }
    

    void ShowConnectButton(bool show)
    {
        connectBtnUi.gameObject.SetActive(show);
		buyBtnUi.gameObject.SetActive(!show);
    }

    void CheckSnsLoginStatus()
    {
        connectBtnUi.isEnabled = !MonoSingleton<SNS>.Instance.connected ? true : false;
    }

    void PlayIntro()
    {
        // The intro flag is set before the level check, so the intro can play only on the first
        // pass and only when no level has been cleared. Every other case loads the world map.
        if(MonoSingleton<MySystemInfo>.Instance.introPlayed == false)
        {
            MonoSingleton<MySystemInfo>.Instance.SetIntroPlayed();
			if(MyPlayerInfo.Instance.clearedLevel==0)
            {
                Loading.Load("Intro");
                return;
            }
			else
				Debug.Log("ignore intro. clearLevel is bigger than 0.");
        }

        Loading.Load("WorldMap");
    }

    /// <summary>
    /// On success, moving on waits for the game server process to start; on failure it moves on at
    /// once.
    /// </summary>
    void RequestSNSLoginResult(bool success)
    {
        if(success)
            GlobalPlayEvent.onGameServerProcess += OnGameServerrocess;
        else
            PlayIntro();
    }

    /// <summary>
    /// Only the start notification counts. The handler unsubscribes itself, so PlayIntro runs once
    /// per subscription.
    /// </summary>
    void OnGameServerrocess(bool start, bool success)
    {
        if (!start)
            return;

        GlobalPlayEvent.onGameServerProcess -= OnGameServerrocess;
        PlayIntro();
    }


    void OnPlayClicked()
    {
        if (!MonoSingleton<SNS>.Instance.connected)
        {
            WindowUi[] windows = MonoSingleton<WindowList>.Instance.Show(new string[]{"RequestFacebookLogin"});
            // If the request window cannot be shown, the game moves on without a login instead of
            // stalling.
            if(windows == null || windows.Length == 0)
            {
                Debug.LogWarning("fail to show RequestFacebookLogin...");
                PlayIntro();
                return;
            }

            WindowUi_RequestFacebookLogin requestLoginWindow = windows[0] as WindowUi_RequestFacebookLogin;
            requestLoginWindow.SetCancelBallback(PlayIntro, RequestSNSLoginResult);
        }
        else
            PlayIntro();
    }
    
    
	void OnBuyClicked()
    {
		MonoSingleton<WindowList>.Instance.Show("BuyFullVersionWindow");
    }

    void OnConnectSNSClicked()
    {
        // Subscribes for a single result; OnSnsLoginResult removes itself and refreshes the
        // connect button.
        MonoSingleton<SNS>.Instance.onLoginResult += OnSnsLoginResult;
        MonoSingleton<SNS>.Instance.Login();
    }
    
    void OnSnsLoginResult(bool success, bool alreadyLogined)
    {
        MonoSingleton<SNS>.Instance.onLoginResult -= OnSnsLoginResult;

        connectBtnUi.isEnabled = !MonoSingleton<SNS>.Instance.connected ? true : false;
    }

	void Update ()
    {
        // Escape is ignored while a text input has focus or a window is animating. It hides open
        // windows, or opens Quit when none are open, and closes Quit when Quit is the last window
        // shown.
        if(UIInput.selection != null)
            return;
		
		if (Input.GetKeyDown(KeyCode.Escape) && !MonoSingleton<WindowList>.Instance.isAnimating)
        {
            if (! MonoSingleton<WindowList>.Instance.IsLastShowing("Quit"))
            {
                if (MonoSingleton<WindowList>.Instance.isShowing)
                    MonoSingleton<WindowList>.Instance.HideShowingWindows();
                else
                    MonoSingleton<WindowList>.Instance.Show("Quit");
            }
            else
                MonoSingleton<WindowList>.Instance.HideShowingWindows();
        }
	}

}
