/*
 * Runs the scripted tutorial for levels 1 to 5. Start picks one coroutine by the last played
 * level, fits the label font to the system language, and sets each of the three monster slots
 * whose code is not None to 5 turns and 300 HP. Each coroutine walks the _Explain keys by _Index
 * and shows one text per step. Most steps also lock the board down to a single guided block move
 * and then wait for the static BlockManager._PASS flag to clear. Update advances _Index on a click
 * once CHK allows it, so a step ends only after both its own wait and a click. When the steps run
 * out, the coroutine stops the music, restores monster turns and HP from their stored values, and
 * clears BlockManager._Tutorial.
 */
using UnityEngine;
using System.Collections;

public class Tutorial : MonoBehaviour 
{
    /// <summary>
    /// Faded in to alpha 1 when a step's text appears, and faded out to 0 by the click that
    /// advances the step.
    /// </summary>
    public GameObject _Panel;
    public UILabel _Label;

    /// <summary>
    /// Prefab handed to Block.ArrowSet on the block the player is meant to move.
    /// </summary>
    public GameObject _Arrow;
    /// <summary>
    /// Marker instantiated only by Tutorial_4's first step, placed under MonsterInfo and hidden
    /// once the wanted target is chosen.
    /// </summary>
    public GameObject _Point;
    /// <summary>
    /// Serves as the fade time and also as the pause before each step's text, so a new text waits
    /// out the fade-out begun by the previous click.
    /// </summary>
    public float _AlphaDuration = 0.5f;

    /// <summary>
    /// String table keys, one per step. The array length sets the step count, the size of _STEP and
    /// which step counts as last, so a coroutine case whose index is past the end never runs.
    /// </summary>
    public string[] _Explain;
    /// <summary>
    /// Marks steps whose setup has run. The loop keeps polling the same _Index every frame until a
    /// click advances it, and this flag keeps that step from being set up twice.
    /// </summary>
    bool[] _STEP;
    /// <summary>
    /// Current step; only Update increments it, after a click.
    /// </summary>
    int _Index = 0;

    public Font Font_Kor;
    public Font Font_Eng;


    /// <summary>
    /// Each direction holds three vectors passed in order to ArrowSet: a 75-unit offset, a 100-unit
    /// offset on the same axis, and a z rotation of 0, 180, 270 or 90 degrees for up, down, right
    /// and left.
    /// </summary>
    Vector3[] _Up = {new Vector3(0, 75, 0), new Vector3(0, 100, 0), new Vector3(0, 0, 0)};
    Vector3[] _Down = {new Vector3(0, -75, 0), new Vector3(0, -100, 0), new Vector3(0, 0, 180)};
    Vector3[] _Right = {new Vector3(75, 0, 0), new Vector3(100, 0, 0), new Vector3(0, 0, 270)};
    Vector3[] _Left = {new Vector3(-75, 0, 0), new Vector3(-100, 0, 0), new Vector3(0, 0, 90)};

    /// <summary>
    /// Passed to BlockSetLock. The float casts matter: integer 102 / 255 would give 0, while the
    /// float division gives 0.4, so the colour is (0.4, 0.4, 0.4).
    /// </summary>
    Color _Color = new Color((float)102 / 255, (float)102 / 255, (float)102 / 255);

    void Start() 
    {
        // Starts the panel 390 units below centre. Steps move it to Vector3.zero for the last text
        // or for steps with no board move, and Tutorial_4 moves it back down.
        transform.localPosition = new Vector3(0, -390, 0);
        // Raised before any coroutine starts and lowered only as the last statement of a tutorial
        // coroutine.
        BlockManager._Tutorial = true;

        // One false entry per key, so every step starts unshown.
        _STEP = new bool[_Explain.Length];

        // Fills the label with the first key while _Index is still 0; each step calls SetText
        // again for its own index.
        SetText();

        // The level number picks the script. Any other value starts no coroutine, and the font and
        // monster setup below still run.
        switch(MonoSingleton<MyPlayerInfo>.Instance.lastPlayedLevel.levelNumber)
        {
            case 1 :
                StartCoroutine (Tutorial_1());
                break;
            case 2 :
                StartCoroutine (Tutorial_2());
                break;
            case 3 :
                StartCoroutine (Tutorial_3());
                break;
            case 4 :
                StartCoroutine (Tutorial_4());
                break;
            case 5 :
                StartCoroutine (Tutorial_5());
                break;
        }

        // Korean gets Font_Kor, normal style and a label shifted 5 units down. English only swaps
        // the font. Japanese and Chinese load a prefab from Resources and take the font from its
        // FontSetting. Any other language keeps the label's current font.
        switch (MonoSingleton<MySystemInfo>.Instance.languageType)
        {
        case MySystemInfo.LanguageType.korean:
             _Label.trueTypeFont = Font_Kor; 
            _Label.fontStyle = FontStyle.Normal;
            _Label.transform.localPosition += new Vector3(0, -5, 0);

            break;
        case MySystemInfo.LanguageType.English:
            _Label.trueTypeFont = Font_Eng; 

            break;
        case MySystemInfo.LanguageType.Japan: 
            GameObject Japan_Font = Resources.Load("Font/JapanFont") as GameObject;
            _Label.trueTypeFont = Japan_Font.GetComponent<FontSetting>().Font; 
            _Label.fontStyle = FontStyle.Normal;
            break;

        case MySystemInfo.LanguageType.China:
            GameObject China_Font = Resources.Load("Font/ChinaFont") as GameObject;
            _Label.trueTypeFont = China_Font.GetComponent<FontSetting>().Font;
            _Label.fontStyle = FontStyle.Normal;
            break;

        }
        // Applies the tutorial's fixed monster values. SetTurnCount_Return undoes them when the
        // coroutine finishes its steps.
        SetTurnCount_Add();
    }

    /// <summary>
    /// True only while a step's text waits for its click. Update clears it on the first click, so
    /// extra clicks before the next text appears are ignored.
    /// </summary>
    bool CHK;
    void Update()
    {
        // A press of the primary button while a step is waiting fades the panel out and moves to
        // the next key.
        if(CHK && Input.GetMouseButtonDown(0))
        {
            CHK = false;
            TweenAlpha.Begin(_Panel, _AlphaDuration, 0);
            _Index++;
        }
    }

    /// <summary>
    /// For each of the three monster slots with a code other than None, sets the current turn count
    /// to 5 and shows it as "[ffffff]5", an NGUI colour tag for white text. It also sets current
    /// and maximum HP to 300 on both the monster and its bar.
    /// </summary>
    void SetTurnCount_Add()
    {
        for(int i = 0; i < 3; i++)
        {
            if(MonsterInfo.obj._Monster[i]._Code != MonsterCode.None)
            {
                MonsterInfo.obj._TurnCount[i].text = "[ffffff]" + (MonsterInfo.obj._Monster[i]._TurnCount_Current = 5);
                // The chained assignment runs right to left: valueMax becomes 300 first, then
                // _Hp_Current, then the bar's valueCurrent.
                MonsterInfo.obj._MonsterHP[i].valueCurrent = MonsterInfo.obj._Monster[i]._Hp_Current = MonsterInfo.obj._MonsterHP[i].valueMax = 300;
            }
        }
    }

    /// <summary>
    /// Restores the same slots from each monster's stored _TurnCount and _Hp, in the same order as
    /// SetTurnCount_Add. Every coroutine calls it after its step loop.
    /// </summary>
    void SetTurnCount_Return()
    {
        for(int i = 0; i < 3; i++)
        {
            if(MonsterInfo.obj._Monster[i]._Code != MonsterCode.None)
            {
                MonsterInfo.obj._TurnCount[i].text = "[ffffff]" + (MonsterInfo.obj._Monster[i]._TurnCount_Current = MonsterInfo.obj._Monster[i]._TurnCount);                
                MonsterInfo.obj._MonsterHP[i].valueCurrent = MonsterInfo.obj._Monster[i]._Hp_Current = MonsterInfo.obj._MonsterHP[i].valueMax = MonsterInfo.obj._Monster[i]._Hp;
            }
        }
    }

    void SetText()
    {
        // Looks up the current key in the string table, so _Index must be within _Explain when
        // this runs.
        _Label.text = MonoSingleton<StringTable>.Instance.Get (_Explain[_Index]);

        // A lookup result of 0 or 1 characters is shown as "???" instead.
        if (_Label.text.Length < 2)
        {
            _Label.text = "???";
        }
    }

    /// <summary>
    /// Level 1 script with four guided moves, written as (x, y) indexes into _BlockList: (3,7) down
    /// to (3,6), (3,3) left to (2,3), (5,7) down to (5,6), and (5,6) down to (5,5).
    /// </summary>
    IEnumerator Tutorial_1()
    {
        // Polls once per frame until the click on the last step pushes _Index to _Explain.Length.
        while(_Index < _Explain.Length)
        {
            // Runs a step's setup only the first time its index is seen; later passes just yield
            // until the click.
            if(!_STEP[_Index])
            {
                // Blocks board input while the previous text fades out and the new one is
                // prepared.
                BlockManager.NOT_MOVE = true;

                // Waits one fade duration, the same time TweenAlpha needs to finish the fade-out
                // begun by the click.
                yield return new WaitForSeconds(_AlphaDuration);

                // Centres the panel for the final text. With four keys, that happens when _Index
                // reaches 3.
                if(_Index == _Explain.Length - 1)
                    transform.localPosition = Vector3.zero;

                SetText();
                TweenAlpha.Begin(_Panel, _AlphaDuration, 1);

                // Sets CHK and the step flag before the setup below, so the player can dismiss the
                // text while the move wait is still running.
                CHK = true;
                _STEP[_Index] = true;


                Vector2 From;
                Vector2 To;

                switch(_Index)
                {
                    case 0 :
                        From = new Vector2(3, 7);
                        To = new Vector2(3, 6);

                        // Puts the down-pointing arrow on the source block, then holds it and
                        // locks the board to the From–To pair with the grey colour.
                        BlockManager.obj._BlockList[(int)From.x, (int)From.y].GetComponent<Block>().ArrowSet(_Arrow, _Down[0], _Down[1], _Down[2], true);
                        BlockManager.obj.HoldBlock(BlockManager.obj._BlockList[(int)From.x, (int)From.y].GetComponent<Block>());

                        BlockManager.obj.BlockSetLock(From, To, _Color);
                        // Sets these two cells' sprites to white after the lock call, so this is
                        // the last colour applied to them.
                        BlockManager.obj._BlockList[2, 6].GetComponent<Block>()._BlockSprite.color = Color.white;
                        BlockManager.obj._BlockList[4, 6].GetComponent<Block>()._BlockSprite.color = Color.white;

                        // _PASS is raised before NOT_MOVE is lowered, so the board never takes
                        // input without the wait flag set.
                        BlockManager._PASS = true;

                        BlockManager.NOT_MOVE = false;

                        // Waits until code outside this class clears _PASS. If the click already
                        // advanced _Index, the next loop pass starts the next step at once.
                        while(BlockManager._PASS)
                            yield return null;
                    break;

                    case 1 :
                        From = new Vector2(3, 3);
                        To = new Vector2(2, 3);

                        BlockManager.obj._BlockList[(int)From.x, (int)From.y].GetComponent<Block>().ArrowSet(_Arrow, _Left[0], _Left[1], _Left[2], true);
                        BlockManager.obj.HoldBlock(BlockManager.obj._BlockList[(int)From.x, (int)From.y].GetComponent<Block>());

                        BlockManager.obj.BlockSetLock(From, To, _Color);
                        BlockManager.obj._BlockList[2, 4].GetComponent<Block>()._BlockSprite.color = Color.white;
                        BlockManager.obj._BlockList[2, 5].GetComponent<Block>()._BlockSprite.color = Color.white;

                        BlockManager._PASS = true;

                        BlockManager.NOT_MOVE = false;
                        
                        while(BlockManager._PASS)
                            yield return null;
                    break;

                    case 2 :
                        From = new Vector2(5, 7);
                        To = new Vector2(5, 6);

                        BlockManager.obj._BlockList[(int)From.x, (int)From.y].GetComponent<Block>().ArrowSet(_Arrow, _Down[0], _Down[1], _Down[2], true);
                        BlockManager.obj.HoldBlock(BlockManager.obj._BlockList[(int)From.x, (int)From.y].GetComponent<Block>());

                        BlockManager.obj.BlockSetLock(From, To, _Color);
                        BlockManager.obj._BlockList[5, 4].GetComponent<Block>()._BlockSprite.color = Color.white;
                        BlockManager.obj._BlockList[5, 3].GetComponent<Block>()._BlockSprite.color = Color.white;

                        BlockManager._PASS = true;

                        BlockManager.NOT_MOVE = false;
                        
                        while(BlockManager._PASS)
                            yield return null;
                    break;

                    case 3 :
                        From = new Vector2(5, 6);
                        To = new Vector2(5, 5);

                        BlockManager.obj._BlockList[(int)From.x, (int)From.y].GetComponent<Block>().ArrowSet(_Arrow, _Down[0], _Down[1], _Down[2], true);
                        BlockManager.obj.HoldBlock(BlockManager.obj._BlockList[(int)From.x, (int)From.y].GetComponent<Block>());

                        BlockManager.obj.BlockSetLock(From, To, _Color);
                        BlockManager.obj._BlockList[5, 4].GetComponent<Block>()._BlockSprite.color = Color.white;
                        BlockManager.obj._BlockList[5, 3].GetComponent<Block>()._BlockSprite.color = Color.white;

                        BlockManager._PASS = true;

                        BlockManager.NOT_MOVE = false;
                        
                        while(BlockManager._PASS)
                            yield return null;
                    break;
                }
            }
            // Yields every pass so that waiting for the click costs one check per frame.
            yield return null;
        }

        // Tear-down runs only after all steps are done: music stops, monster values return, and
        // the board leaves tutorial mode.
        SoundManager.obj.BgmStop();

        SetTurnCount_Return();

        BlockManager._Tutorial = false;
    }

    /// <summary>
    /// Level 2 script: (4,7) down to (4,6), then (4,6) down to (4,5), then a centred text with a
    /// marker near the player display. The marker is kept in target so it can be hidden after the
    /// loop.
    /// </summary>
    IEnumerator Tutorial_2()
    {
        GameObject target = null;
        while(_Index < _Explain.Length)
        {
            if(!_STEP[_Index])
            {
                BlockManager.NOT_MOVE = true;

                yield return new WaitForSeconds(_AlphaDuration);

	            if(_Index == _Explain.Length - 1)
	                transform.localPosition = Vector3.zero;

                SetText();
                TweenAlpha.Begin(_Panel, _AlphaDuration, 1);

                CHK = true;
                _STEP[_Index] = true;


                Vector2 From;
                Vector2 To;

                switch(_Index)
                {
                    case 0 :
                        From = new Vector2(4, 7);
                        To = new Vector2(4, 6);

                        BlockManager.obj._BlockList[(int)From.x, (int)From.y].GetComponent<Block>().ArrowSet(_Arrow, _Down[0], _Down[1], _Down[2], true);
                        BlockManager.obj.HoldBlock(BlockManager.obj._BlockList[(int)From.x, (int)From.y].GetComponent<Block>());    
                        BlockManager.obj.BlockSetLock(From, To, _Color);
                        BlockManager.obj._BlockList[2, 6].GetComponent<Block>()._BlockSprite.color = Color.white;
                        BlockManager.obj._BlockList[3, 6].GetComponent<Block>()._BlockSprite.color = Color.white;
                        // Three cells of row 6 are set to white around the From–To pair.
                        BlockManager.obj._BlockList[5, 6].GetComponent<Block>()._BlockSprite.color = Color.white; 

                        BlockManager._PASS = true;

                        BlockManager.NOT_MOVE = false;
                        
                        while(BlockManager._PASS)
                            yield return null;
                    break;

                    case 1:
                        From = new Vector2(4, 6);
                        To = new Vector2(4, 5);

                        BlockManager.obj._BlockList[(int)From.x, (int)From.y].GetComponent<Block>().ArrowSet(_Arrow, _Down[0], _Down[1], _Down[2], true);
                        BlockManager.obj.HoldBlock(BlockManager.obj._BlockList[(int)From.x, (int)From.y].GetComponent<Block>());

                        BlockManager.obj.BlockSetLock(From, To, _Color);
                        BlockManager.obj._BlockList[4, 4].GetComponent<Block>()._BlockSprite.color = Color.white;
                        BlockManager.obj._BlockList[4, 3].GetComponent<Block>()._BlockSprite.color = Color.white;
                        BlockManager._PASS = true;
                        
                        BlockManager.NOT_MOVE = false;

                        while(BlockManager._PASS)
                            yield return null;
                    break;

                    case 2 :
                        // This step has no board move. The panel is centred, and NOT_MOVE stays
                        // true from the top of the step.
                        transform.localPosition = Vector3.zero;

                        // A _Special5_Target copy is placed under PlayerInfo at (480, 1165), at
                        // twice normal scale.
                        target = Instantiate(BlockManager.obj._Special5_Target) as GameObject;
                        target.transform.parent = PlayerInfo.obj.transform;
                        target.transform.localPosition = new Vector3(480, 1165, 0);
                        target.transform.localScale = Vector3.one * 2;

                        // _PASS was already cleared at the end of the step before, so this loop
                        // goes straight on unless _PASS is raised again elsewhere; the step then
                        // ends on the click.
                        while(BlockManager._PASS)
                            yield return null;
                    break;
                }
            }
            yield return null;
        }
        // Hides the marker made in step 2 before the shared tear-down.
        target.SetActive(false);
        SoundManager.obj.BgmStop();

        SetTurnCount_Return();

        BlockManager._Tutorial = false;
    }

    /// <summary>
    /// Level 3 script: (4,6) down to (4,5), then (4,3) down to (4,2), then a centred text with no
    /// board move.
    /// </summary>
    IEnumerator Tutorial_3()
    {
        while(_Index < _Explain.Length)
        {
            if(!_STEP[_Index])
            {
                BlockManager.NOT_MOVE = true;

                yield return new WaitForSeconds(_AlphaDuration);

	            if(_Index == _Explain.Length - 1)
	                transform.localPosition = Vector3.zero;

                SetText();
                TweenAlpha.Begin(_Panel, _AlphaDuration, 1);

                CHK = true;
                _STEP[_Index] = true;


                Vector2 From;
                Vector2 To;

                switch(_Index)
                {
                    case 0 :
                        From = new Vector2(4, 6);
                        To = new Vector2(4, 5);

                        BlockManager.obj._BlockList[(int)From.x, (int)From.y].GetComponent<Block>().ArrowSet(_Arrow, _Down[0], _Down[1], _Down[2], true);
                        BlockManager.obj.HoldBlock(BlockManager.obj._BlockList[(int)From.x, (int)From.y].GetComponent<Block>());
                        BlockManager.obj.BlockSetLock(From, To, _Color);
                        // Sets four cells to white: two in row 5 beside the source and two further
                        // down column 4.
                        BlockManager.obj._BlockList[2, 5].GetComponent<Block>()._BlockSprite.color = Color.white;
                        BlockManager.obj._BlockList[3, 5].GetComponent<Block>()._BlockSprite.color = Color.white;
                        BlockManager.obj._BlockList[4, 4].GetComponent<Block>()._BlockSprite.color = Color.white;
                        BlockManager.obj._BlockList[4, 3].GetComponent<Block>()._BlockSprite.color = Color.white;

                        BlockManager._PASS = true;

                        BlockManager.NOT_MOVE = false;
                        
                        while(BlockManager._PASS)
                            yield return null;
                    break;

                    case 1:
                        From = new Vector2(4, 3);
                        To = new Vector2(4, 2);
                        
                        BlockManager.obj._BlockList[(int)From.x, (int)From.y].GetComponent<Block>().ArrowSet(_Arrow, _Down[0], _Down[1], _Down[2], true);
                        BlockManager.obj.HoldBlock(BlockManager.obj._BlockList[(int)From.x, (int)From.y].GetComponent<Block>());

                        BlockManager.obj.BlockSetLock(From, To, _Color);
                        BlockManager.obj._BlockList[3, 2].GetComponent<Block>()._BlockSprite.color = Color.white;
                        BlockManager.obj._BlockList[2, 2].GetComponent<Block>()._BlockSprite.color = Color.white;
                        BlockManager._PASS = true;
                        
                        BlockManager.NOT_MOVE = false;

                        while(BlockManager._PASS)
                            yield return null;
                    break;

                    case 2 :
                        // As in Tutorial_2's last step, this only centres the panel and waits for
                        // the click that ends the loop.
                        transform.localPosition = Vector3.zero;

                        while(BlockManager._PASS)
                            yield return null;
                    break;
                }
            }
            yield return null;
        }
        SoundManager.obj.BgmStop();

        SetTurnCount_Return();

        BlockManager._Tutorial = false;
    }

    /// <summary>
    /// Level 4 script: first the player picks a monster target, then (4,5) moves left to (3,5),
    /// then block (3,3) is shown with arrows on all four sides.
    /// </summary>
    IEnumerator Tutorial_4()
    {
        while(_Index < _Explain.Length)
        {
            if(!_STEP[_Index])
            {
                BlockManager.NOT_MOVE = true;
                yield return new WaitForSeconds(_AlphaDuration);

	            if(_Index == _Explain.Length - 1)
	                transform.localPosition = Vector3.zero;

	            SetText();
    	        TweenAlpha.Begin(_Panel, _AlphaDuration, 1);

                CHK = true;
	            _STEP[_Index] = true;


                Vector2 From;
                Vector2 To;

                switch(_Index)
                {
                    case 0:
                        // Centres the panel and points at a monster slot, since this step uses the
                        // monster area rather than the board.
                        transform.localPosition = Vector3.zero;

                        GameObject tmp = Instantiate(_Point) as GameObject;
                        tmp.transform.parent = MonsterInfo.obj.transform;
                        // The point marker is placed under MonsterInfo at (-175, 750).
                        tmp.transform.localPosition = new Vector3 (-175, 750, 0);
                        tmp.transform.localScale = Vector3.one;

                        // Waits until MonsterInfo's _TargetIndex becomes 0. NOT_MOVE stays true
                        // for the whole step because it is never lowered here.
                        while(MonsterInfo.obj._TargetIndex != 0)
                            yield return null;

                        tmp.SetActive(false);
    	            break;

                    case 1 :
                        // Moves the panel back to the lower position, because step 0 centred it.
                        transform.localPosition = new Vector3(0, -390, 0);

                        From = new Vector2(4, 5);
                        To = new Vector2(3, 5);
                        BlockManager.obj._BlockList[(int)From.x, (int)From.y].GetComponent<Block>().ArrowSet(_Arrow, _Left[0], _Left[1], _Left[2], true);
                        BlockManager.obj.HoldBlock(BlockManager.obj._BlockList[(int)From.x, (int)From.y].GetComponent<Block>());
                        BlockManager.obj.BlockSetLock(From, To, _Color);
                        // Sets column 3's other cells to white, above and below the target (3,5).
                        BlockManager.obj._BlockList[3, 7].GetComponent<Block>()._BlockSprite.color = Color.white;
                        BlockManager.obj._BlockList[3, 6].GetComponent<Block>()._BlockSprite.color = Color.white;
                        BlockManager.obj._BlockList[3, 4].GetComponent<Block>()._BlockSprite.color = Color.white;
                        BlockManager.obj._BlockList[3, 3].GetComponent<Block>()._BlockSprite.color = Color.white;

                        BlockManager._PASS = true;
                    
                        BlockManager.NOT_MOVE = false;

                        while(BlockManager._PASS)
                            yield return null;
                    break;

                    case 2 :
                        transform.localPosition = new Vector3(0, -390, 0);

                        From = new Vector2(3, 3);
                        To = new Vector2(-1, 3);

                        // Four arrows, one per direction, all passed false as the last argument
                        // where single-arrow steps pass true.
                        BlockManager.obj._BlockList[(int)From.x, (int)From.y].GetComponent<Block>().ArrowSet(_Arrow, _Up[0], _Up[1], _Up[2], false);
                        BlockManager.obj._BlockList[(int)From.x, (int)From.y].GetComponent<Block>().ArrowSet(_Arrow, _Down[0], _Down[1], _Down[2], false);
                        BlockManager.obj._BlockList[(int)From.x, (int)From.y].GetComponent<Block>().ArrowSet(_Arrow, _Right[0], _Right[1], _Right[2], false);
                        BlockManager.obj._BlockList[(int)From.x, (int)From.y].GetComponent<Block>().ArrowSet(_Arrow, _Left[0], _Left[1], _Left[2], false);

                        BlockManager.obj.HoldBlock(BlockManager.obj._BlockList[(int)From.x, (int)From.y].GetComponent<Block>());
                        BlockManager.obj.BlockSetLock(From, To, _Color);

                        // Sets the four orthogonal neighbours of (3,3) to white, matching the four
                        // arrows.
                        BlockManager.obj._BlockList[2, 3].GetComponent<Block>()._BlockSprite.color = Color.white;
                        BlockManager.obj._BlockList[4, 3].GetComponent<Block>()._BlockSprite.color = Color.white;
                        BlockManager.obj._BlockList[3, 2].GetComponent<Block>()._BlockSprite.color = Color.white;
                        BlockManager.obj._BlockList[3, 4].GetComponent<Block>()._BlockSprite.color = Color.white;

                        BlockManager._PASS = true;
                        
                        BlockManager.NOT_MOVE = false;

                        while(BlockManager._PASS)
                            yield return null;
                    break;
                }
            }
            yield return null;
        }
        SoundManager.obj.BgmStop();

        SetTurnCount_Return();

        BlockManager._Tutorial = false;
    }

    /// <summary>
    /// Level 5 script: a guided move with a marker on the critical gauge, after which the gauge is
    /// set to 10; then a second move; then, with the gauge at its maximum, block (3,4) is shown
    /// with arrows in all eight directions.
    /// </summary>
    IEnumerator Tutorial_5()
    {
        // Looks up the gauge by object name once, before the loop. The component is used after
        // step 0's move and at the start of step 2.
        Ingame_Critical cri = GameObject.Find("CriticalGauge").GetComponent<Ingame_Critical>();
        GameObject target = null;

        while(_Index < _Explain.Length)
        {
            if(!_STEP[_Index])
            {
                BlockManager.NOT_MOVE = true;
                yield return new WaitForSeconds(_AlphaDuration);

                if(_Index == _Explain.Length - 1)
                    transform.localPosition = Vector3.zero;

                SetText();
                TweenAlpha.Begin(_Panel, _AlphaDuration, 1);

                CHK = true;
                _STEP[_Index] = true;


                Vector2 From;
                Vector2 To;

                switch(_Index)
                {
                    case 0 :
                        target = Instantiate(BlockManager.obj._Special5_Target) as GameObject;
                        // The marker is parented to PlayerInfo's critical gauge at its local
                        // origin and twice normal scale, then destroyed after the loop.
                        target.transform.parent = PlayerInfo.obj._CriticalGauge.transform;
                        target.transform.localPosition = Vector3.zero;
                        target.transform.localScale = Vector3.one * 2;

                        From = new Vector2(5, 6);
                        To = new Vector2(4, 6);

                        BlockManager.obj._BlockList[(int)From.x, (int)From.y].GetComponent<Block>().ArrowSet(_Arrow, _Left[0], _Left[1], _Left[2], true);
                        BlockManager.obj.HoldBlock(BlockManager.obj._BlockList[(int)From.x, (int)From.y].GetComponent<Block>());
                        BlockManager.obj.BlockSetLock(From, To, _Color);
                        BlockManager.obj._BlockList[4, 7].GetComponent<Block>()._BlockSprite.color = Color.white;
                        BlockManager.obj._BlockList[4, 5].GetComponent<Block>()._BlockSprite.color = Color.white;
                        BlockManager._PASS = true;
                        
                        BlockManager.NOT_MOVE = false;

                        while(BlockManager._PASS)
                            yield return null;

                        // Runs only after the move wait ends, setting both the component's value
                        // and its bar to 10.
                        cri._Bar.valueCurrent = cri._Critical_Current = 10;
                    break;

                    case 1:
                        From = new Vector2(3, 4);
                        To = new Vector2(2, 4);
                        BlockManager.obj._BlockList[(int)From.x, (int)From.y].GetComponent<Block>().ArrowSet(_Arrow, _Left[0], _Left[1], _Left[2], true);
                        BlockManager.obj.HoldBlock(BlockManager.obj._BlockList[(int)From.x, (int)From.y].GetComponent<Block>());
                        BlockManager.obj.BlockSetLock(From, To, _Color);
                        BlockManager.obj._BlockList[2, 5].GetComponent<Block>()._BlockSprite.color = Color.white;
                        BlockManager.obj._BlockList[2, 3].GetComponent<Block>()._BlockSprite.color = Color.white;
                        BlockManager._PASS = true;

                        BlockManager.NOT_MOVE = false;
                        
                        while(BlockManager._PASS)
                            yield return null;
                    break;

                    case 2 :
 	                    // CountSetMax is called before the eight-arrow setup, so the gauge is set
 	                    // before board input reopens for this step.
 	                    cri.CountSetMax();
                        From = new Vector2(3, 4);
                        To = new Vector2(-1, 4);

                        BlockManager.obj._BlockList[(int)From.x, (int)From.y].GetComponent<Block>().ArrowSet(_Arrow, _Up[0], _Up[1], _Up[2], false);
                        BlockManager.obj._BlockList[(int)From.x, (int)From.y].GetComponent<Block>().ArrowSet(_Arrow, _Down[0], _Down[1], _Down[2], false);
                        BlockManager.obj._BlockList[(int)From.x, (int)From.y].GetComponent<Block>().ArrowSet(_Arrow, _Right[0], _Right[1], _Right[2], false);
                        BlockManager.obj._BlockList[(int)From.x, (int)From.y].GetComponent<Block>().ArrowSet(_Arrow, _Left[0], _Left[1], _Left[2], false);

                        // Diagonal arrows use offsets of ±75 on both axes with z rotations of 315,
                        // 225, 135 and 45 degrees. All four reuse _Left's 100-unit vector as their
                        // second argument.
                        BlockManager.obj._BlockList[(int)From.x, (int)From.y].GetComponent<Block>().ArrowSet(_Arrow, new Vector3(75, 75, 0), _Left[1], new Vector3(0, 0, 315), false);
                        BlockManager.obj._BlockList[(int)From.x, (int)From.y].GetComponent<Block>().ArrowSet(_Arrow, new Vector3(75, -75, 0), _Left[1], new Vector3(0, 0, 225), false);
                        BlockManager.obj._BlockList[(int)From.x, (int)From.y].GetComponent<Block>().ArrowSet(_Arrow, new Vector3(-75, -75, 0), _Left[1], new Vector3(0, 0, 135), false);
                        BlockManager.obj._BlockList[(int)From.x, (int)From.y].GetComponent<Block>().ArrowSet(_Arrow, new Vector3(-75, 75, 0), _Left[1], new Vector3(0, 0, 45), false);

                        BlockManager.obj.HoldBlock(BlockManager.obj._BlockList[(int)From.x, (int)From.y].GetComponent<Block>());
                        BlockManager.obj.BlockSetLock(From, To, _Color);

                        // Sets all eight neighbours of (3,4) to white: (3,5) and (3,3) above and
                        // below, plus columns 2 and 4 from row 3 to row 5.
                        BlockManager.obj._BlockList[3, 5].GetComponent<Block>()._BlockSprite.color = Color.white;
                        BlockManager.obj._BlockList[3, 3].GetComponent<Block>()._BlockSprite.color = Color.white;

                        BlockManager.obj._BlockList[2, 5].GetComponent<Block>()._BlockSprite.color = Color.white;
                        BlockManager.obj._BlockList[2, 4].GetComponent<Block>()._BlockSprite.color = Color.white;
                        BlockManager.obj._BlockList[2, 3].GetComponent<Block>()._BlockSprite.color = Color.white;

                        BlockManager.obj._BlockList[4, 5].GetComponent<Block>()._BlockSprite.color = Color.white;
                        BlockManager.obj._BlockList[4, 4].GetComponent<Block>()._BlockSprite.color = Color.white;
                        BlockManager.obj._BlockList[4, 3].GetComponent<Block>()._BlockSprite.color = Color.white;

                        BlockManager._PASS = true;
                        BlockManager.NOT_MOVE = false;
                        while(BlockManager._PASS)
                            yield return null;
                    break;
                }
            }
            yield return null;
        }
        SoundManager.obj.BgmStop();
        // Removes the gauge marker made in step 0 before restoring the monsters and leaving
        // tutorial mode.
        Destroy(target.gameObject);

        SetTurnCount_Return();

        BlockManager._Tutorial = false;
    }
}
