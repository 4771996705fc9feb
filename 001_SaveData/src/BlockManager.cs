/*
 * Runs an 8x8 match-three board for one level. It loads the layout through the level loader, fills
 * the grid from pooled block objects, then repeats a turn loop. A swap from BlockSwap or HoldBlock
 * ends in EndSwap, which asks the match rules for results and marks cells in _DestroyList and
 * _EffectList. BlockDestroy_RUN and its three special coroutines turn those cells into blanks, and
 * BlockDown and BlockDown_Pull refill the columns. BlockDestroyCheck then looks for cascades, and
 * the loop repeats until none are left. The public static flags NOT_MOVE, PAUSE, END and HOLD gate
 * input while the board resolves. NoMoreMatchCheck2 flood-fills the board to spot a dead position,
 * and the other methods run monster skills that push obstacle rows in, the pause and continue
 * menus, and the win and loss flow.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MatchRule;

public class BlockManager : MonoBehaviour {

	/// <summary>
	/// Level loader component attached at startup. Start hands it this manager through
	/// LevelData_set, and WinEnd_Wait calls LevelClearData_Save on it.
	/// </summary>
	private LevelXML xml;

	/// <summary>
	/// Static access point to the live manager, assigned in both Awake and Start.
	/// </summary>
	public static BlockManager obj;
	public string _XML_name;
	public string _MissonTitle;
	/// <summary>
	/// Game mode of this level. Start uses it to add the matching _BonusRate_* amount to
	/// _BonusRate, so a base rate of 2 in Nightmare gives 3 score points per HP point drained in
	/// WinEnd_Wait.
	/// </summary>
	public GameModeData.ModeType _GameMode;
	public int _BonusRate;
	public int _BonusRate_Normal = 0;
	public float _RewardRate_Down = 0.5f;
	public int _BonusRate_Nightmare = 1;
	public int _BonusRate_Hardcore = 3;
	public GameObject _Coin;
	/// <summary>
	/// Six colour prefabs, indexed by colour type. Start pools _MaxLength copies of each, and their
	/// tags serve as the colour names that BlockCreate_init and BlockDestroyCheck_Match compare
	/// against.
	/// </summary>
	public GameObject[] _BlockS;
	public int _RatioBlue;
	public int _RatioGold;
	public int _RatioGreen;
	public int _RatioPurple;
	public int _RatioRed;
	public int _RatioWhite;
	/// <summary>
	/// Six per-colour percentages that Start expands into the 100-slot _BlockCreateIndex table,
	/// which drives the colour of every refill block.
	/// </summary>
	public int[] _BlockRatio = new int[6];
	/// <summary>
	/// Cursor into _BlockCreateIndex. It is advanced before each read and wraps to 0 at 100, so the
	/// slots come out in the order 1 to 99, then 0, then 1 again.
	/// </summary>
	private int _BlockCreateIndex_Current = 0;
	private int[] _BlockCreateIndex = new int[100];
	/// <summary>
	/// Obstacle and special prefabs that BlockCreate_init finds by tag. The earthquake skills pick
	/// entries 3 to 7, 12 and 13 by LockType.
	/// </summary>
	public GameObject[] _BlockS_Object;
	public GameObject _BlockS_Blank;
	public GameObject _BlockS_Special5;
	public GameObject _BlockS_Overlay_Special4;
	public GameObject _BlockS_Overlay_Special5L;
	public GameObject _BlockS_Overlay_Lock;
	public GameObject _BlockS_Overlay_FreezerG1;
	public GameObject _BlockS_Overlay_FreezerG2;
	public GameObject _BlockS_Overlay_WebG1;
	/// <summary>
	/// Input gate shared as a static. BlockSwap, BlockDown and the earthquake coroutines set it to
	/// true. It goes back to false on a rejected swap, when BlockDestroyCheck finds no cascade
	/// while moves remain, and in PopupMessage.
	/// </summary>
	public static bool NOT_MOVE = false;
	/// <summary>
	/// Static copy of _MinMovePixel, set in Awake and again in Start, so it can be read without a
	/// reference to this manager.
	/// </summary>
	public static int _MinMove;
	private int _index_Blank;
	/// <summary>
	/// Pool of blank placeholders, one per cell (64). A cleared cell takes one of these until a
	/// column refill swaps it out.
	/// </summary>
	private Block[] _List_Blank = new Block[64];
	/// <summary>
	/// Grid indexed [column i, row j]. Row 7 is the top, at y = _BlockPoint_Start.y, and row 0 is 7
	/// × 128 units lower. Each step is 128 units, and blocks fall toward row 0.
	/// </summary>
	public Block[,] _BlockList = new Block[8,8];
	/// <summary>
	/// Per-cell tag strings from the level data. BlockCreate_init turns each one into a block.
	/// </summary>
	public string[,] _BlockList_read = new string[8,8];
	/// <summary>
	/// Local position of column 0 on the top row. Every cell position is derived from it as (x +
	/// 128·i, y − 128·(7 − j)).
	/// </summary>
	public Vector2 _BlockPoint_Start;
	public Vector2 _BlockPoint_End;
	public int _MinMovePixel = 64;
	
	public GameObject _BtnPause;
	
	public static int monsterKilled = 0;	// 몬스터를 잡았으면 체크
	public static int playerKilled = 0;	// 플레이어가 죽었으면 체크
	public static int puzzleMatched = 0;	// 퍼즐을 맞춘 갯수
	public static int bestCombo = 0;	// 베스트 콤보
	
	/// <summary>
	/// Count of pending waits. BlockDestroy_RUN and BlockDown both poll until it drops to zero
	/// before going on.
	/// </summary>
	public static int _WaitCnt = 0;
	public float _FadeTime = 0.5f;
	public float _BouncePixel = 5f;
	public float _BlockSortDelay = 0.1f;
	
	/// <summary>
	/// Fall time per row. A refill that drops max rows gets _BlockDownDelay × max seconds.
	/// </summary>
	public float _BlockDownDelay = 0.1f;
	public float _acc = 0.05f;
	public float _BlockSwap_Time = 0.2f;
	
	private MatchRuleWrapper matchRuleWrapper = new MatchRuleWrapper();
	/// <summary>
	/// Match results for the two swapped cells, slot 0 for index and slot 1 for index2, filled in
	/// EndSwap.
	/// </summary>
	private MatchRule.Match.sBlockMatch2[] _info = new MatchRule.Match.sBlockMatch2[2];
	/// <summary>
	/// Per-cell removal codes that match the BlockDestroyType values: 1 for a normal match, 4 for a
	/// Special4 blast, 400 for a Special4 centre, 5 for a Special5L line and 6 for a Special5
	/// colour clear. Every cell above 0 becomes a blank at the end of BlockDestroy_RUN.
	/// </summary>
	public int [,] _DestroyList = new int[8,8];
	/// <summary>
	/// Codes for cells that are hit but not removed, using the same numbers. These are multi-grade
	/// BrakeGrade cells, unbreakable cells and armed specials. Their blocks get BlockDestroy with
	/// false and stay on the board.
	/// </summary>
	private int [,] _EffectList = new int[8,8];
	/// <summary>
	/// Snapshot of every cell's tag, taken by SetTag and handed to the match rules.
	/// </summary>
	private string [,] _BlockList_Tag = new string[8,8];
	
	public float _Special4_StepTime = 0.2f;
	
	public float _Special5L_StepTime = 0.1f;
	/// <summary>
	/// Per-cell ring distance from a Special5 or Special5L source, used to stagger the clearing.
	/// DestroyListInit resets both arrays to −1, which means "not reached".
	/// </summary>
	private int [,] _Special5_Step = new int[8,8];
	private int [,] _Special5L_Step = new int[8,8];
	private Vector3 tmp_start = new Vector3();
	private Vector3 tmp_end = new Vector3();
	public float _Special5_StepTime= 0.2f;
	
	private static int _MaxRow = 8;
	private static int _MaxCol = 8;

	
	/// <summary>
	/// Pool depth per colour, set to 40 in Start before _List_Block is allocated.
	/// </summary>
	private int _MaxLength;
	private int _index_EffNormal = 0;
	/// <summary>
	/// Pooled destroy effects. Each Play method walks a round-robin cursor past slots that are
	/// still active.
	/// </summary>
	private SpritAnimChk[] _List_EffNormal = new SpritAnimChk[64];
	private int _index_EffSpecial4 = 0;
	private SpritAnimChk[] _List_EffSpecial4 = new SpritAnimChk[64];
	Vector3 Eff4Rot = Vector3.zero;
	private int _index_EffSpecial5L = 0;
	private GameObject[] _List_EffSpecial5L = new GameObject[64];
	private int _index_EffSpecial5 = 0;
	private GameObject[] _List_EffSpecial5 = new GameObject[64];
	
	
	/// <summary>
	/// Obstacle flags. BlockCreate_init sets them when the layout contains that obstacle, and
	/// GameStart_BlockSort then builds only the matching effect pools. That is why those pools are
	/// created after the grid is filled.
	/// </summary>
	public bool _LOCK_CREATE = false;
	private GameObject[] _List_EffLock;
	private int _index_EffLock = 0;
	
	public bool _FREEZER_CREATE = false;
	private GameObject[] _List_EffFreezer;
	private int _index_EffFreezer = 0;
	
	public bool _WEB_CREATE = false;
	private GameObject[] _List_EffWeb;
	private int _index_EffWeb = 0;
	
	public bool _WOOD_CREATE = false;
	private GameObject[] _List_EffWood;
	private int _index_EffWood = 0;
	
	public bool _STONE_CREATE = false;
	private GameObject[] _List_EffStone;
	private int _index_EffStone = 0;
	private int _index_Stone = 0;
	/// <summary>
	/// Stone block pools used by Earthquake2. EffStone_Create fills them only when both
	/// _STONE_CREATE and the matching skill flag are set.
	/// </summary>
	private Block[] _List_Stone = new Block[64];
	private int _index_Stone2 = 0;
	private Block[] _List_Stone2 = new Block[64];
	/// <summary>
	/// Skill flags that decide whether EffStone_Create and EffIce_Create also pool stone or ice
	/// blocks for the earthquake skills.
	/// </summary>
	public bool _SKILL_STONE = false;
	public bool _SKILL_STONE2 = false;
	
	public bool _ICE_CREATE = false;
	private GameObject[] _List_EffIce;
	private int _index_EffIce = 0;
	private int _index_Ice = 0;
	private Block[] _List_Ice = new Block[64];
	private int _index_Ice2 = 0;
	private Block[] _List_Ice2 = new Block[64];
	public bool _SKILL_ICE = false;
	public bool _SKILL_ICE2 = false;
	
	public GameObject _MakeEffect;
	public GameObject _Special5_Target;
	
	public GameObject _DestroyEffect_Normal;
	public GameObject _DestroyEffect_Special5;
	public GameObject _DestroyEffect_Special5L;
	public GameObject _DestroyEffect_Special5L_SizeUp;
	public GameObject _DestroyEffect_Special4;
	public GameObject _DestroyEffect_Special4_Base;
	public GameObject _DestroyEffect_Unbreakable;
	public GameObject _DestroyEffect_Wood;
	public GameObject _DestroyEffect_Stone;
	public GameObject _DestroyEffect_Ice;
	public GameObject _DestroyEffect_Locker;
	public GameObject _DestroyEffect_Freezer;
	public GameObject _DestroyEffect_Web;
	public GameObject _DestroyEffect_Gold;
	public GameObject _DestroyEffect_Potion;
	
	/// <summary>
	/// Cells of the last swap. They are stored before the tween and read by EndSwap once it
	/// finishes.
	/// </summary>
	private Vector2 index ;
	private Vector2 index2;
	private Block Swap1;
	private Block Swap2;
	private MatchRule.Match.sBlockMatch2 tmp_s;
	private GameObject tmp_eff;

	/// <summary>
	/// Set by the special check methods, read by the three BlockDestroy_RUN_* coroutines, and
	/// cleared together at the end of BlockDestroy_RUN.
	/// </summary>
	private bool CHK_SPECIAL5 = false;
	private bool CHK_SPECIAL5L = false;
	private bool CHK_SPECIAL4 = false;
	
	/// <summary>
	/// Completion flags of the three special coroutines, polled by BlockDestroy_RUN before it
	/// places blanks.
	/// </summary>
	private bool DESTROY_SPECIAL4_END;
	private bool DESTROY_SPECIAL5L_END;
	private bool DESTROY_SPECIAL5_END;
	
	public UIPanel _Board;
	/// <summary>
	/// Per-column "refill done" flags. BlockDown clears the flag for each column it starts on and
	/// waits until all eight are true.
	/// </summary>
	private bool[] CHK_LINE_END = new bool[8];

	private float Earthquake_Duration = 1f;
	
	public Color _NotActive;
	public GameObject _PopupMessage;
	/// <summary>
	/// Size of the group the current flood fill is building in NoMoreMatchCheck2.
	/// </summary>
	private int no_cnt = 0;
	/// <summary>
	/// True when the last dead-board check found no move. Option_Yes then rebuilds the whole board
	/// when the player continues.
	/// </summary>
	private bool NOMORE = false;

	public GameObject _BlockS_Overlay_Select;
	private GameObject tmp_select;
	/// <summary>
	/// Cell chosen by the first tap in HoldBlock.
	/// </summary>
	private Vector2 hold_index;

	/// <summary>
	/// Tap-select state: true between the first and second tap of HoldBlock. _8DIRECTION lets the
	/// second tap also swap diagonally.
	/// </summary>
	public static bool HOLD = false;
	public static bool _8DIRECTION = false;
	
	public GameObject _Opcion_parent;
	
	public Ingame_Option _Option;
	public Ingame_Option _Continue;
	
	public UISprite _OptionBlackBoard;
	public Vector3 _OptionPosStart;
	public Vector3 _OptionPosMove;
	public GameObject _OptionView;
	public GameObject _OptionViewBlack;
	public GameObject _ContinueView;
	
	/// <summary>
	/// Static pause flag, set by Click_Pause and cleared by Option_Resume, Option_Restart and
	/// Option_Exit.
	/// </summary>
	public static bool PAUSE = false;
	public GameObject _Help;
	public GameObject _HelpTmp;
	
	public GameObject _everyPlay;
	
	public float _Duration = 0.5f, _AlphaMax = 0.7f;
	
	private Block test;
	
	/// <summary>
	/// Filled by the match rules in BlockDestroyCheck_Match with the BlockDestroyType code of a
	/// special to create at a cell. SpecialOverlap keeps one entry per match.
	/// </summary>
	private int[,] _SpecialChk = new int[8,8];
	
	public PopUp _PopUp;
	/// <summary>
	/// Local position under _Opcion_parent where PopUpSet places each popup.
	/// </summary>
	private Vector3 _Pos = new Vector3(0, 385, -150);
	private GameObject _PopUpCurrent;
	
	public enum BlockMaterial
	{
		Not = 0,
		Wood,
		Ice,
		Freezer,
		Stone,
	}
	
	/// <summary>
	/// Base values double as the codes in _DestroyList and _EffectList: Normal is 1, Special4 is 4,
	/// Special5L is 5 and Special5 is 6. Special4_Base (400) marks a blast centre. The
	/// *_NextDestroy values mark specials that are armed to fire in the next BlockDestroyCheck.
	/// </summary>
	public enum BlockDestroyType
	{
		Not = 0,
		Normal,
		BrakeGrade,
		Special4 = 4,
		Special4_Base = 400,
		Special4_NextDestroy = 401,
		Special5 = 6,
		Special5_NextDestroy = 601,
		Special5L = 5,
		Special5L_NextDestroy = 501,
	}
	
	public enum BlockMatchType
	{
		Not = 0,
		Straight = 1,
		L = 2,
	}
	
	public static bool END = false;
	/// <summary>
	/// Tutorial cells that BlockSwap_Data accepts. An x of −1 in _LockIndex2 means only the first
	/// cell is checked.
	/// </summary>
	private Vector2 _LockIndex = new Vector2();
	private Vector2 _LockIndex2 = new Vector2();
	
	/// <summary>
	/// Set only by a winning GameEnd, and passed to SetLevelEnd on exit.
	/// </summary>
	private bool isSuccess = false;
	
	public GameObject _everyPlayButton;
	
	public GameObject _OkBtn;
	public GameObject _WinEffect;
	
	/// <summary>
	/// On-screen log. CheckDebug puts new lines first, and OnGUI empties it once it passes 15000
	/// characters.
	/// </summary>
	public static string debug = string.Empty;
	/// <summary>
	/// DEBUG is copied from DEBUT_START on every OnGUI. DEBUG_VIEW is turned on from the pause menu
	/// only when DEBUG is set.
	/// </summary>
	private static bool DEBUG = false,  DEBUG_VIEW = false;
	public bool DEBUT_START = false;
	/// <summary>
	/// Length of the camera move at level start, in seconds.
	/// </summary>
	float _StartWaitTime = 3f;
	public static float _WaitTime;
	Rect _DebugRect;
	
	public int _White;
	public int _Blue;
	public int _Purple;
	public int _Green;
	public int _Gold;
	public int _Red;
	
	public Camera _3dCamera;
	public Vector3 _EndPosition;
	public Vector3 _EndRotation;
	
	public static bool _Tutorial;
	public static bool _PASS;
	
	/// <summary>
	/// Resets the static flags here because statics keep their values when the scene is reloaded.
	/// The assignment chain sets them all to false first, and NOT_MOVE is then set to true so input
	/// stays blocked until the first board check finishes.
	/// </summary>
	void Awake()
	{
		Block._TOUCH = NOT_MOVE = MonsterManager._MONSTER_HIT = MonsterManager.MONSTER_ATK = PAUSE = END = MonsterManager.MONSTER_SKILL = _8DIRECTION = _Tutorial = false;
		HOLD = false;
		_WaitCnt = 0;
		NOT_MOVE = true;
		QualitySettings.vSyncCount = 1;
		Application.targetFrameRate = 60;
		
		
		obj = this;
		DEBUG = DEBUT_START;
		_WaitTime = _FadeTime;
		
		_MinMove = _MinMovePixel;
		
		xml = gameObject.AddComponent<LevelXML>();
		
		
	}
	
	/// <summary>
	/// Repeats the Awake resets, then builds the pools, loads the level layout, starts any
	/// tutorial, fills the grid and builds the shuffled colour table. _List_Block must exist before
	/// GameStart_BlockSort, because BlockCreate_init draws from it.
	/// </summary>
	void Start() {
		Block._TOUCH = NOT_MOVE = MonsterManager._MONSTER_HIT = MonsterManager.MONSTER_ATK = PAUSE = END = MonsterManager.MONSTER_SKILL = _8DIRECTION = _Tutorial = false;
		NOT_MOVE = true;
		obj = this;
		DEBUG = DEBUT_START;
		_WaitTime = _FadeTime;
		
		_MinMove = _MinMovePixel;

		xml = gameObject.AddComponent<LevelXML>();
		
		// All 64 blanks are created up front so a full-board clear never runs out of placeholders.
		for(int i = 0; i < _List_Blank.Length; ++i)
		{
			_List_Blank[i] = ((GameObject)Instantiate(_BlockS_Blank)).GetComponent<Block>();
			_List_Blank[i].transform.parent = gameObject.transform;
			_List_Blank[i].transform.localScale = Vector3.one;
			_List_Blank[i].gameObject.SetActive(false);
		}
		
		EffNormal_Create();
		EffSpecial4_Create();
		EffSpecial5L_Create();
		EffSpecial5_Create();
		
		monsterKilled = playerKilled = puzzleMatched = bestCombo = 0;
		
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		
		// When the player data has no chosen level, the inspector's _XML_name is loaded instead,
		// and the tutorial check is skipped.
		if(MonoSingleton<MyPlayerInfo>.Instance.lastPlayedLevel == null)
		{
			xml.LevelData_set( _XML_name, this);
		}
		else
		{
			xml.LevelData_set( MonoSingleton<MyPlayerInfo>.Instance.lastPlayedLevel.levelFileName, this);

			// 튜토리얼 체크
			if(MonoSingleton<MyPlayerInfo>.Instance.lastPlayedLevel != null
			&& MonoSingleton<MyPlayerInfo>.Instance.lastPlayedLevel.levelNumber < 6)
			{
				// Levels numbered below 6 look for a prefab named "Tutorial_" plus the level
				// number. The camera move starts whether or not one is found.
				GameObject tutorialPrefab = Resources.Load("Tutorial/Tutorial_"+MonoSingleton<MyPlayerInfo>.Instance.lastPlayedLevel.levelNumber) as GameObject;
				if(tutorialPrefab != null)
				{
					SoundManager.obj.BgmPlay("bgm_tutorial_01");
					
					_Tutorial = true;
					
					tutorialPrefab = Instantiate(tutorialPrefab) as GameObject;
					tutorialPrefab.transform.parent = transform;
					tutorialPrefab.transform.localScale = Vector3.one;
					tutorialPrefab.transform.localPosition = Vector3.zero;
					
				}
				TweenPosition.Begin(_3dCamera.gameObject, _StartWaitTime, _EndPosition).method = UITweener.Method.EaseIn;
				TweenRotation.Begin(_3dCamera.gameObject, _StartWaitTime, Quaternion.Euler(_EndRotation)).method = UITweener.Method.EaseIn;
			}
			else
				_Tutorial = false;
		}
		
		_MaxLength = 40;
		
		// Six colour pools of 40 blocks each. The loop below indexes them by _BlockS, so _BlockS
		// is expected to hold six prefabs.
		_List_Block = new Block[6,_MaxLength];
		
		// Only these three modes add to _BonusRate; any other mode keeps the inspector value.
		if(_GameMode == GameModeData.ModeType.Normal)
			_BonusRate += _BonusRate_Normal;
		else
		if(_GameMode == GameModeData.ModeType.Nightmare)
			_BonusRate += _BonusRate_Nightmare;
		else
		if(_GameMode == GameModeData.ModeType.Hardcore)
			_BonusRate += _BonusRate_Hardcore;
		for(int i = 0 ; i < _BlockS.Length ; ++i)
		{
			for(int j = 0 ; j < _MaxLength ; ++j)
			{
				_List_Block[i,j] = ((GameObject)Instantiate(_BlockS[i])).GetComponent<Block>();
				_List_Block[i,j].transform.parent = gameObject.transform;
				_List_Block[i,j].transform.localScale = Vector3.one;
				_List_Block[i,j].gameObject.SetActive(false);
			}
		}
		
		
		PlayerInfo._TotalScore = 0;
		PlayerInfo._TurnCount = 0;
		
		// The starting grid is built before the colour table below, so it uses the level tags and
		// Random.Range rather than _BlockCreateIndex. GameStart is still false here, so BlockSet
		// adds no random specials.
		GameStart_BlockSort();
		
		_DebugRect = new Rect(0, 0, Screen.width, Screen.height * 0.25f);
		{int index = 0, Ratio = _BlockRatio[index];
		// Fills slots 0 to 99 with colour indices by cumulative ratio. With ratios
		// {20,20,20,20,10,10}, slots 0–19 get colour 0, slots 20–39 colour 1, and so on up to
		// slots 90–99 for colour 5. Slots left after all six ratios are used get a random colour.
		// Ratios that sum past 100 cut off the later colours.
		for(int i = 0; i < 100; ++i)
		{
			if(i < Ratio)
			{
				_BlockCreateIndex[i] = index;
			}
			else
			{
				// Moving to the next colour checks the current slot again against that colour's
				// ratio, so a colour with a ratio of zero gets no slot.
				if(index < 5)
				{
					Ratio += _BlockRatio[++index];
					--i;
				}
				else
				{
					// Reached only when the six ratios sum to less than 100.
					_BlockCreateIndex[i] = Random.Range(0, 6);
				}
			}
		}}
		
		{int index = 0, max = 100, loopMax = 3, tmp;
		// Three passes, each swapping every slot with a random slot. The colour counts stay the
		// same and only their order in the table is scrambled.
		for(int L = 0; L < loopMax; ++L)
		{
			for(int S = 0; S < max; ++S)
			{
				index = Random.Range(0, 100);
				tmp = _BlockCreateIndex[index];
				_BlockCreateIndex[index] = _BlockCreateIndex[S];
				_BlockCreateIndex[S] = tmp;
			}
		}}
		
	}
	
	void OnGUI()
	{
		// Re-read every frame so toggling DEBUT_START in the inspector takes effect at once.
		DEBUG = DEBUT_START;
		
		if(DEBUG_VIEW)
		{
			if(debug.Length > 15000)
				debug = string.Empty;
			GUI.TextArea(_DebugRect, debug);
		}
	}
	/// <summary>
	/// Prepends the line, so the newest entry is shown at the top of the debug text area.
	/// </summary>
	public static void CheckDebug(string str)
	{
		debug = str + "\n" + debug;
	}
	
	/// <summary>
	/// Builds all 64 cells, then the obstacle effect pools whose flags that build just set, then
	/// the monster shots. Game start is deferred until the loading screen has disappeared.
	/// </summary>
	private void GameStart_BlockSort()
	{
		
		for(int i = 0; i < _MaxRow; ++i)
		{
			for(int j = 0; j < _MaxCol; ++j)
			{
				BlockCreate_init(i, j);
			}
		}
		
		print(_LOCK_CREATE + " : " + _FREEZER_CREATE + " : " + _WOOD_CREATE + " : " + _ICE_CREATE + " : " + _STONE_CREATE);
		
		EffLock_Create();
		EffFreezer_Create();
		EffWeb_Create();
		EffIce_Create();
		EffWood_Create();
		EffStone_Create();
		
		MonsterInfo.obj.SetCreateShoot();
		
		if(MonoSingleton<MyPlayerInfo>.Instance.lastPlayedLevel == null)
		{
			LoadingEnd();
		}
		else
		{
			Loading loading = Loading.FindObject();
			if( loading != null )
			{
				// StartWait runs only after the loading overlay finishes fading out. Without a
				// loader it runs at once.
				loading.onDisappearEnd += new Loading.OnDisappearEnd(LoadingEnd);
			}
			else
			{
				LoadingEnd();
			}
		}
		
	}

	
	private void LoadingEnd()
	{
		StartCoroutine( StartWait() );
	}
	
	/// <summary>
	/// Lets code outside this class trigger a refill and the cascade check that follows it.
	/// </summary>
	public void SkillAfterDown()
	{
		StartCoroutine(BlockDown(true));
	}
	
	/// <summary>
	/// Starts the recording when enabled, waits until _Tutorial is cleared, then moves the camera
	/// and shows the intro popup (index 0). After one second it enables random specials and runs
	/// BlockDown. The starting grid has no blanks, so that call falls through to BlockDestroyCheck,
	/// which clears any starting matches and finally re-enables input.
	/// </summary>
	private IEnumerator StartWait()
	{
		if(MonoSingleton<EveryplayController>.Instance.RECORD)
			MonoSingleton<EveryplayController>.Instance.StartRecord(MonoSingleton<MyPlayerInfo>.Instance.lastPlayedLevel.levelNumber, _GameMode.ToString());
		
		while(_Tutorial)
		{
			yield return null;
		}
		
		TweenPosition.Begin(_3dCamera.gameObject, _StartWaitTime, _EndPosition);
		TweenRotation.Begin(_3dCamera.gameObject, _StartWaitTime, Quaternion.Euler(_EndRotation));
		
		PopUpSet(0);
		
		yield return new WaitForSeconds(1f);
		// Set before BlockDown so that refill blocks created from now on can roll a random special
		// in BlockSet.
		GameStart = true;
		StartCoroutine(BlockDown(true));
	}
	
	private bool GameStart;
	
	/// <summary>
	/// Tutorial highlight: tints every cell with C, then restores white on the allowed cell or
	/// cells.
	/// </summary>
	public void BlockSetLock(Vector2 lock_index, Vector2 lock_index2, Color C)
	{
		 _LockIndex = lock_index;
		_LockIndex2 = lock_index2;
		
		for(int i = 0; i < 8; ++i)
		{
			for(int j = 0; j < 8; ++j)
			{
				_BlockList[i, j]._BlockSprite.color = C;
			}
		}
		
		_BlockList[(int)_LockIndex.x, (int)_LockIndex.y]._BlockSprite.color = Color.white;
		// An x of −1 means there is no second cell to highlight.
		if(_LockIndex2.x != -1)
			_BlockList[(int)_LockIndex2.x, (int)_LockIndex2.y]._BlockSprite.color = Color.white;
		
	}
	
	
	/// <summary>
	/// Scans forward from the cursor for an inactive blank, wrapping at 64, and activates it. The
	/// cursor stays on the returned slot, so the next call starts by skipping past it.
	/// </summary>
	private Block BlankBlockSet()
	{
		while(_List_Blank[_index_Blank].gameObject.activeInHierarchy)
		{
			++_index_Blank;
			if(_index_Blank >= _List_Blank.Length)
				_index_Blank = 0;
		}
		_List_Blank[_index_Blank].gameObject.SetActive(true);
		return _List_Blank[_index_Blank];
	}
	
	
	private Block[,] _List_Block;
	private int[] _index_Block = new int[6];
	/// <summary>
	/// Takes the next inactive block of one colour from its 40-slot pool and returns it to
	/// plain-block state. Target, scale, sprite, type, overlay, lock, freezer and web are all
	/// reset, because a recycled block may still carry them from its last use.
	/// </summary>
	private Block BlockSet(int type)
	{
		while(_List_Block[type, _index_Block[type]].gameObject.activeInHierarchy)
		{
			++_index_Block[type];
			if(_index_Block[type] >= _MaxLength)
				_index_Block[type] = 0;
		}
		_List_Block[type, _index_Block[type]].gameObject.SetActive(true);
		_List_Block[type, _index_Block[type]].DelTarget();
		_List_Block[type, _index_Block[type]]._BlockSprite.transform.localScale = Vector3.one;
		_List_Block[type, _index_Block[type]]._BlockSprite.gameObject.SetActive(true);
		_List_Block[type, _index_Block[type]]._Type._Type = BlockDestroyType.Normal;
		if(_List_Block[type, _index_Block[type]].Overlay)
		{
			_List_Block[type, _index_Block[type]].Overlay.SetActive(false);
			_List_Block[type, _index_Block[type]].Overlay = null;
		}
		
		_List_Block[type, _index_Block[type]].DelLock(null);
		_List_Block[type, _index_Block[type]].DelFreezer(null);
		_List_Block[type, _index_Block[type]].DelWeb(null);
		
		// After game start, each block has an sps percent chance of becoming a special, split
		// 50/50 between Special4 and Special5L. With the default sps of −1 this never happens,
		// because Random.Range(0, 100) is never below −1.
		if(GameStart && Random.Range(0, 100) < sps)
		{
			if(Random.Range(0, 100) < 50)
			{
				_List_Block[type, _index_Block[type]].SetItem(_BlockS_Overlay_Special4, BlockDestroyType.Special4);
			}
			else
			{
				_List_Block[type, _index_Block[type]].SetItem(_BlockS_Overlay_Special5L, BlockDestroyType.Special5L);
			}
		}
		return _List_Block[type, _index_Block[type]];
		
	}
	
	/// <summary>
	/// Builds the 64 normal destroy effects, parented to the board and left inactive until played.
	/// </summary>
	private void EffNormal_Create()
	{
		for(int i = 0; i < _List_EffNormal.Length; ++i)
		{
			_List_EffNormal[i] = ((GameObject)Instantiate(_DestroyEffect_Normal)).GetComponent<SpritAnimChk>();
			_List_EffNormal[i].transform.parent = gameObject.transform;
			_List_EffNormal[i].transform.localScale = Vector3.one;
			_List_EffNormal[i].gameObject.SetActive(false);
		}
		
	}
	
	/// <summary>
	/// A slot counts as free only while its object is inactive. The cursor is advanced past the
	/// slot it uses, so the next play starts at the following slot.
	/// </summary>
	public void EffNormalPlay(Vector3 pos)
	{
		if( _index_EffNormal >= _List_EffNormal.Length )
			_index_EffNormal = 0;
		while(_List_EffNormal[_index_EffNormal].gameObject.activeInHierarchy)
		{
			
			++_index_EffNormal;
			if(_index_EffNormal >= _List_EffNormal.Length)
				_index_EffNormal = 0;
		}
		
		_List_EffNormal[_index_EffNormal].transform.localPosition = pos;
		_List_EffNormal[_index_EffNormal++].Reset();
		
	}
	
	#region Special4
	private void EffSpecial4_Create()
	{
		
		for(int i = 0; i < _List_EffSpecial4.Length; ++i)
		{
			_List_EffSpecial4[i] = ((GameObject)Instantiate(_DestroyEffect_Special4)).GetComponent<SpritAnimChk>();
			_List_EffSpecial4[i].transform.parent = gameObject.transform;
			_List_EffSpecial4[i].transform.localScale = Vector3.one;
			_List_EffSpecial4[i].gameObject.SetActive(false);
		}
		
	}
	
	/// <summary>
	/// Same round-robin as EffNormalPlay, plus a random spin for each burst.
	/// </summary>
	public void EffSpecial4Play(Vector3 pos)
	{
		if( _index_EffSpecial4 >= _List_EffSpecial4.Length )
			_index_EffSpecial4 = 0;
		while(_List_EffSpecial4[_index_EffSpecial4].gameObject.activeInHierarchy)
		{
			
			++_index_EffSpecial4;
			if(_index_EffSpecial4 >= _List_EffSpecial4.Length)
				_index_EffSpecial4 = 0;
		}
		
		_List_EffSpecial4[_index_EffSpecial4].transform.localPosition = pos;
		// The integer Random.Range excludes its upper bound, so the angle falls between −180 and
		// 179 degrees.
		Eff4Rot.z = Random.Range(-180, 180);
		_List_EffSpecial4[_index_EffSpecial4].transform.localRotation = Quaternion.Euler(Eff4Rot);
		_List_EffSpecial4[_index_EffSpecial4++].Reset();
		
	}
	#endregion
	
	#region Special5L
	private void EffSpecial5L_Create()
	{
		
		for(int i = 0; i < _List_EffSpecial5L.Length; ++i)
		{
			_List_EffSpecial5L[i] = (GameObject)Instantiate(_DestroyEffect_Special5L);
			_List_EffSpecial5L[i].transform.parent = gameObject.transform;
			_List_EffSpecial5L[i].transform.localScale = Vector3.one;
			_List_EffSpecial5L[i].gameObject.SetActive(false);
		}
		
	}
	
	/// <summary>
	/// These effects are plain GameObjects, so playing one means activating it at the position. A
	/// slot frees up again once its object is inactive.
	/// </summary>
	public void EffSpecial5LPlay(Vector3 pos)
	{
		if( _index_EffSpecial5L >= _List_EffSpecial5L.Length )
			_index_EffSpecial5L = 0;
		while(_List_EffSpecial5L[_index_EffSpecial5L].gameObject.activeInHierarchy)
		{
			
			++_index_EffSpecial5L;
			if(_index_EffSpecial5L >= _List_EffSpecial5L.Length)
				_index_EffSpecial5L = 0;
		}
		
		_List_EffSpecial5L[_index_EffSpecial5L].transform.localPosition = pos;
		_List_EffSpecial5L[_index_EffSpecial5L++].SetActive(true);
	}
	#endregion
	
	#region Special5
	private void EffSpecial5_Create()
	{
		
		for(int i = 0; i < _List_EffSpecial5.Length; ++i)
		{
			_List_EffSpecial5[i] = (GameObject)Instantiate(_DestroyEffect_Special5);
			_List_EffSpecial5[i].transform.parent = gameObject.transform;
			_List_EffSpecial5[i].transform.localScale = Vector3.one;
			_List_EffSpecial5[i].gameObject.SetActive(false);
		}
		
	}
	
	public void EffSpecial5Play(Vector3 pos)
	{
		if( _index_EffSpecial5 >= _List_EffSpecial5.Length )
			_index_EffSpecial5 = 0;
		while(_List_EffSpecial5[_index_EffSpecial5].gameObject.activeInHierarchy)
		{
			
			++_index_EffSpecial5;
			if(_index_EffSpecial5 >= _List_EffSpecial5.Length)
				_index_EffSpecial5 = 0;
		}
		
		_List_EffSpecial5[_index_EffSpecial5].transform.localPosition = pos;
		_List_EffSpecial5[_index_EffSpecial5++].SetActive(true);
	}
	#endregion
	
	#region Lock
	/// <summary>
	/// Built only when the layout contained a locked cell. The other obstacle pools below follow
	/// the same rule.
	/// </summary>
	private void EffLock_Create()
	{
		if(_LOCK_CREATE)
		{
			_List_EffLock = new GameObject[64];
			for(int i = 0; i < _List_EffLock.Length; ++i)
			{
				_List_EffLock[i] = (GameObject)Instantiate(_DestroyEffect_Locker);
				_List_EffLock[i].transform.parent = gameObject.transform;
				_List_EffLock[i].transform.localScale = Vector3.one;
				_List_EffLock[i].gameObject.SetActive(false);
			}
		}
		
	}
	
	/// <summary>
	/// Does nothing when the level has no locks, because _List_EffLock is then never allocated.
	/// </summary>
	public void EffLockPlay(Vector3 pos)
	{
		if(_LOCK_CREATE)
		{
			if( _index_EffLock >= _List_EffLock.Length )
				_index_EffLock = 0;
			while(_List_EffLock[_index_EffLock].gameObject.activeInHierarchy)
			{
				
				++_index_EffLock;
				if(_index_EffLock >= _List_EffLock.Length)
					_index_EffLock = 0;
			}
			
			_List_EffLock[_index_EffLock].transform.localPosition = pos;
			_List_EffLock[_index_EffLock++].SetActive(true);
		}
	}
	#endregion
	
	#region Wood
	private void EffWood_Create()
	{
		if(_WOOD_CREATE)
		{
			_List_EffWood = new GameObject[64];
			for(int i = 0; i < _List_EffWood.Length; ++i)
			{
				_List_EffWood[i] = (GameObject)Instantiate(_DestroyEffect_Wood);
				_List_EffWood[i].transform.parent = gameObject.transform;
				_List_EffWood[i].transform.localScale = Vector3.one;
				_List_EffWood[i].gameObject.SetActive(false);
			}
		}
	}
	
	public void EffWoodPlay(Vector3 pos)
	{
		if(_WOOD_CREATE)
		{
			if( _index_EffWood >= _List_EffWood.Length )
				_index_EffWood = 0;
			while(_List_EffWood[_index_EffWood].gameObject.activeInHierarchy)
			{
				
				++_index_EffWood;
				if(_index_EffWood >= _List_EffWood.Length)
					_index_EffWood = 0;
			}
			
			_List_EffWood[_index_EffWood].transform.localPosition = pos;
			_List_EffWood[_index_EffWood++].SetActive(true);
		}
		
	}
	#endregion
	
	#region Stone
	/// <summary>
	/// Along with the stone destroy effects, this optionally pools 64 stone blocks from
	/// _BlockS_Object[12] and [13] for the earthquake skills. Those block pools are filled only
	/// when the level itself contained stone.
	/// </summary>
	private void EffStone_Create()
	{
		if(_STONE_CREATE)
		{
			_List_EffStone = new GameObject[64];
			for(int i = 0; i < _List_EffStone.Length; ++i)
			{
				_List_EffStone[i] = (GameObject)Instantiate(_DestroyEffect_Stone);
				_List_EffStone[i].transform.parent = gameObject.transform;
				_List_EffStone[i].transform.localScale = Vector3.one;
				_List_EffStone[i].gameObject.SetActive(false);
				
				if(_SKILL_STONE)
				{
					_List_Stone[i] = ((GameObject)Instantiate(_BlockS_Object[12])).GetComponent<Block>();
					_List_Stone[i].transform.parent = gameObject.transform;
					_List_Stone[i].transform.localScale = Vector3.one;
					_List_Stone[i].gameObject.SetActive(false);
				}
				
				if(_SKILL_STONE2)
				{
					_List_Stone2[i] = ((GameObject)Instantiate(_BlockS_Object[13])).GetComponent<Block>();
					_List_Stone2[i].transform.parent = gameObject.transform;
					_List_Stone2[i].transform.localScale = Vector3.one;
					_List_Stone2[i].gameObject.SetActive(false);
				}
				
			}
		}
		
	}
	
	/// <summary>
	/// Same scan-and-activate pattern as BlankBlockSet, over the Stone2 pool.
	/// </summary>
	private Block Stone2BlockSet()
	{
		while(_List_Stone2[_index_Stone2].gameObject.activeInHierarchy)
		{
			++_index_Stone2;
			if(_index_Stone2 >= _List_Stone2.Length)
				_index_Stone2 = 0;
		}
		_List_Stone2[_index_Stone2].gameObject.SetActive(true);
		return _List_Stone2[_index_Stone2];
	}
	
	private Block StoneBlockSet()
	{
		while(_List_Stone[_index_Stone].gameObject.activeInHierarchy)
		{
			++_index_Stone;
			if(_index_Stone >= _List_Stone.Length)
				_index_Stone = 0;
		}
		_List_Stone[_index_Stone].gameObject.SetActive(true);
		return _List_Stone[_index_Stone];
	}
	
	/// <summary>
	/// Plays only when the stone pools exist.
	/// </summary>
	public void EffStonePlay(Vector3 pos)
	{
		if(_STONE_CREATE)
		{
			if( _index_EffStone >= _List_EffStone.Length )
				_index_EffStone = 0;
			while(_List_EffStone[_index_EffStone].gameObject.activeInHierarchy)
			{
				
				++_index_EffStone;
				if(_index_EffStone >= _List_EffStone.Length)
					_index_EffStone = 0;
			}
			
			_List_EffStone[_index_EffStone].transform.localPosition = pos;
			_List_EffStone[_index_EffStone++].SetActive(true);
		}
		
	}
	#endregion
	
	#region Keeper
	private void EffFreezer_Create()
	{
		if(_FREEZER_CREATE)
		{
			_List_EffFreezer = new GameObject[64];
			for(int i = 0; i < _List_EffFreezer.Length; ++i)
			{
				_List_EffFreezer[i] = (GameObject)Instantiate(_DestroyEffect_Freezer);
				_List_EffFreezer[i].transform.parent = gameObject.transform;
				_List_EffFreezer[i].transform.localScale = Vector3.one;
				_List_EffFreezer[i].gameObject.SetActive(false);
			}
		}
	}
	
	public void EffFreezerPlay(Vector3 pos)
	{
		if(_FREEZER_CREATE)
		{
			if( _index_EffFreezer >= _List_EffFreezer.Length )
				_index_EffFreezer = 0;
			while(_List_EffFreezer[_index_EffFreezer].gameObject.activeInHierarchy)
			{
				
				++_index_EffFreezer;
				if(_index_EffFreezer >= _List_EffFreezer.Length)
					_index_EffFreezer = 0;
			}
			
			_List_EffFreezer[_index_EffFreezer].transform.localPosition = pos;
			_List_EffFreezer[_index_EffFreezer++].SetActive(true);
		}
	}
	
	private void EffWeb_Create()
	{
		if(_WEB_CREATE)
		{
			_List_EffWeb = new GameObject[64];
			for(int i = 0; i < _List_EffWeb.Length; ++i)
			{
				_List_EffWeb[i] = (GameObject)Instantiate(_DestroyEffect_Web);
				_List_EffWeb[i].transform.parent = gameObject.transform;
				_List_EffWeb[i].transform.localScale = Vector3.one;
				_List_EffWeb[i].gameObject.SetActive(false);
			}
		}
	}
	
	public void EffWebPlay(Vector3 pos)
	{
		if(_WEB_CREATE)
		{
			if( _index_EffWeb >= _List_EffWeb.Length )
				_index_EffWeb = 0;
			while(_List_EffWeb[_index_EffWeb].gameObject.activeInHierarchy)
			{
				
				++_index_EffWeb;
				if(_index_EffWeb >= _List_EffWeb.Length)
					_index_EffWeb = 0;
			}
			
			_List_EffWeb[_index_EffWeb].transform.localPosition = pos;
			_List_EffWeb[_index_EffWeb++].SetActive(true);
		}
	}
	#endregion
	
	#region Ice
	/// <summary>
	/// Mirrors EffStone_Create, using entries 6 and 7 of _BlockS_Object for the ice skill pools.
	/// </summary>
	private void EffIce_Create()
	{
		if(_ICE_CREATE)
		{
			_List_EffIce = new GameObject[64];
			for(int i = 0; i < _List_EffIce.Length; ++i)
			{
				_List_EffIce[i] = (GameObject)Instantiate(_DestroyEffect_Ice);
				_List_EffIce[i].transform.parent = gameObject.transform;
				_List_EffIce[i].transform.localScale = Vector3.one;
				_List_EffIce[i].gameObject.SetActive(false);
				
				if(_SKILL_ICE)
				{
					_List_Ice[i] = ((GameObject)Instantiate(_BlockS_Object[6])).GetComponent<Block>();
					_List_Ice[i].transform.parent = gameObject.transform;
					_List_Ice[i].transform.localScale = Vector3.one;
					_List_Ice[i].gameObject.SetActive(false);
				}
				
				if(_SKILL_ICE2)
				{
					_List_Ice2[i] = ((GameObject)Instantiate(_BlockS_Object[7])).GetComponent<Block>();
					_List_Ice2[i].transform.parent = gameObject.transform;
					_List_Ice2[i].transform.localScale = Vector3.one;
					_List_Ice2[i].gameObject.SetActive(false);
				}
			}
		}
	}
	
	/// <summary>
	/// Same scan-and-activate pattern as BlankBlockSet, over the Ice2 pool.
	/// </summary>
	private Block Ice2BlockSet()
	{
		while(_List_Ice2[_index_Ice2].gameObject.activeInHierarchy)
		{
			++_index_Ice2;
			if(_index_Ice2 >= _List_Ice2.Length)
				_index_Ice2 = 0;
		}
		_List_Ice2[_index_Ice2].gameObject.SetActive(true);
		return _List_Ice2[_index_Ice2];
	}
	
	private Block IceBlockSet()
	{
		while(_List_Ice[_index_Ice].gameObject.activeInHierarchy)
		{
			++_index_Ice;
			if(_index_Ice >= _List_Ice.Length)
				_index_Ice = 0;
		}
		_List_Ice[_index_Ice].gameObject.SetActive(true);
		return _List_Ice[_index_Ice];
	}
	
	public void EffIcePlay(Vector3 pos)
	{
		if(_ICE_CREATE)
		{
			if( _index_EffIce >= _List_EffIce.Length )
				_index_EffIce = 0;
			while(_List_EffIce[_index_EffIce].gameObject.activeInHierarchy)
			{
				
				++_index_EffIce;
				if(_index_EffIce >= _List_EffIce.Length)
					_index_EffIce = 0;
			}
			
			_List_EffIce[_index_EffIce].transform.localPosition = pos;
			_List_EffIce[_index_EffIce++].SetActive(true);
		}
	}
	#endregion
	
	/// <summary>
	/// Turns one layout tag into a block at cell (i, j). The tag is tried in this order: a Special
	/// name, "Blank", a colour tag, an obstacle tag, "Random", and finally a colour name followed
	/// by one modifier letter.
	/// </summary>
	private void BlockCreate_init(int i, int j)
	{
		// For cell (2, 7) the block sits at (start.x + 256, start.y). For row 0 it sits 7 × 128 =
		// 896 units below the top row.
		tmp_end.x = (_BlockPoint_Start.x + (128 * i));
		tmp_end.y = (_BlockPoint_Start.y - (128 * ((_MaxCol - 1) - j)));
		tmp_end.z = -15f;
		switch(_BlockList_read[i, j])
		{
		// Special5 blocks are new instances rather than pooled ones, and they have no colour.
		case "Special5":
			_BlockList[i, j] = ((GameObject)Instantiate(_BlockS_Special5)).GetComponent<Block>();
			_BlockList[i, j].transform.parent = gameObject.transform;
			_BlockList[i, j].transform.localPosition = tmp_end;
			_BlockList[i, j].transform.localScale = Vector3.one;
			_BlockList[i, j]._Index.x = i;
			_BlockList[i, j]._Index.y = j;
			return;
		// Special5L and Special4 tags get a random colour from the pool with the matching overlay
		// on top.
		case "Special5L":
			_BlockList[i, j] = BlockSet(Random.Range(0, 6));
			_BlockList[i, j].transform.localPosition = tmp_end;
			_BlockList[i, j]._Index.x = i;
			_BlockList[i, j]._Index.y = j;
			
			_BlockList[i, j].SetItem(_BlockS_Overlay_Special5L, BlockDestroyType.Special5L);
			return;
		case "Special4":
			_BlockList[i, j] = BlockSet(Random.Range(0, 6));
			_BlockList[i, j].transform.localPosition = tmp_end;
			_BlockList[i, j]._Index.x = i;
			_BlockList[i, j]._Index.y = j;
			
			_BlockList[i, j].SetItem(_BlockS_Overlay_Special4, BlockDestroyType.Special4);
			return;
		default:
			if(_BlockList_read[i, j] == "Blank")
			{
				_BlockList[i, j] = BlankBlockSet();
				_BlockList[i, j].transform.localPosition = tmp_end;
				_BlockList[i, j]._Index.x = i;
				_BlockList[i, j]._Index.y = j;
				return;
			}
			// Plain colour tags such as the ones on the _BlockS prefabs come from the colour
			// pools.
			int index = 0;
			for(; index < _BlockS.Length; ++index)
			{
				if(_BlockS[index].tag == _BlockList_read[i, j])
				{
					_BlockList[i, j] = BlockSet(index);
					_BlockList[i, j].transform.localPosition = tmp_end;
					_BlockList[i, j]._Index.x = i;
					_BlockList[i, j]._Index.y = j;
					return;
				}
			}
			if(_BlockS.Length <= index)
			{
				// Obstacles are looked up by tag in _BlockS_Object. Finding one also sets the flag
				// that lets GameStart_BlockSort build its destroy effects.
				int objIndex = 0;
				for(; objIndex < _BlockS_Object.Length; ++objIndex)
				{
					if(_BlockS_Object[objIndex].tag == _BlockList_read[i, j])
					{
						switch(_BlockList_read[i, j])
						{
						case "WoodChest1":
						case "WoodChest2":
						case "WoodChest3":
							_WOOD_CREATE = true;
							break;
						case "IceBlock1":
						case "IceBlock2":
							_ICE_CREATE = true;
							break;
						case "Stone1":
						case "Stone2":
							_STONE_CREATE = true;
							break;
						}
						
						_BlockList[i, j] = ((GameObject)Instantiate(_BlockS_Object[objIndex])).GetComponent<Block>();
						_BlockList[i, j].transform.parent = gameObject.transform;
						// Obstacles use z −5 instead of −15, so they are layered differently from
						// colour blocks.
						tmp_end.z = -5f;
						_BlockList[i, j].transform.localPosition = tmp_end;
						_BlockList[i, j].transform.localScale = Vector3.one;
						_BlockList[i, j]._Index.x = i;
						_BlockList[i, j]._Index.y = j;
						return;
					}
				}
				// 무작위 생성
				if(_BlockS_Object.Length <= objIndex && _BlockList_read[i, j] == "Random")
				{
					_BlockList[i, j] = BlockSet(Random.Range(0, 6));
					_BlockList[i, j].transform.localPosition = tmp_end;
					_BlockList[i, j]._Index.x = i;
					_BlockList[i, j]._Index.y = j;
					return;
				}
			}
			// Reached only while the cell is still empty. Option_Yes clears each cell to null
			// before it rebuilds, so this branch also works on a rebuild.
			if(_BlockList[i,j] == null)
			{
				char last = _BlockList_read[i, j][_BlockList_read[i, j].Length - 1];	// 뒤에 문자열 찾기
				string strBlockName = _BlockList_read[i, j].Substring(0, _BlockList_read[i, j].Length - 1);
				
				for(index = 0; index < _BlockS.Length; ++index)
				{
					if(_BlockS[index].tag == strBlockName)
					{
						_BlockList[i, j] = BlockSet(index);
						_BlockList[i, j].transform.localPosition = tmp_end;
						_BlockList[i, j]._Index.x = i;
						_BlockList[i, j]._Index.y = j;
						
						// For a tag such as "RedL", the prefix gives the colour and the last
						// letter picks the overlay: L for lock, W for web, f for grade-1 freezer
						// and F for grade-2 freezer.
						switch(last)
						{
						case 'L':
							_BlockList[i, j].SetLock(_BlockS_Overlay_Lock);
							_LOCK_CREATE = true;
							break;
						case 'W':
							_BlockList[i, j].SetWeb(_BlockS_Overlay_WebG1, 1);
							_WEB_CREATE = true;
							break;
						case 'f':
							_BlockList[i, j].SetFreezer(_BlockS_Overlay_FreezerG1, 1);
							_FREEZER_CREATE = true;
							break;
						case 'F':
							_BlockList[i, j].SetFreezer(_BlockS_Overlay_FreezerG2, 2);
							_FREEZER_CREATE = true;
							break;
						}
						return;
					}
				}
			}
			return;
		}
		
	}
	
	/// <summary>
	/// Reloads the whole "InGame" scene.
	/// </summary>
	private void GameStart_BlockDestroyAll()
	{
		Application.LoadLevel("InGame");
	}
	
	/// <summary>
	/// Percent chance, from 0 to 100, that a refill block becomes a random special once the game
	/// has started. A negative value turns this off.
	/// </summary>
	public int sps = -1;
	
	/// <summary>
	/// Spawns a refill block above the board and sends it down to (i, j). The first argument
	/// pattern is shown by a column with three blanks at the top: BlockDown_Line calls this for
	/// rows 7, 6 and 5 with cnt 3, 2, 1 and max 3. Each block then starts three rows above its
	/// target and falls for 0.3 seconds, so they land together.
	/// </summary>
	private void BlockCreate(int i, int j, int cnt, int max)
	{
		tmp_start.x = (_BlockPoint_Start.x + (128 * i));
		tmp_start.y = (_BlockPoint_Start.y + (128 * cnt));
		tmp_start.z = -10f;
		tmp_end.x = (_BlockPoint_Start.x + (128 * i));
		tmp_end.y = (_BlockPoint_Start.y - (128 * ((_MaxCol - 1) - j)));
		tmp_end.z = -10f;
		
		// Advances through the shuffled colour table so refills follow the level's colour ratios.
		_BlockCreateIndex_Current = (++_BlockCreateIndex_Current) < 100 ? _BlockCreateIndex_Current : 0;
		
		
		_BlockList[i, j] = BlockSet(_BlockCreateIndex[_BlockCreateIndex_Current]);
		
		_BlockList[i, j].gameObject.SetActive(true);
		_BlockList[i, j].transform.parent = gameObject.transform;
		_BlockList[i, j].transform.localPosition = tmp_start;
		_BlockList[i, j].transform.localScale = Vector3.one;
		_BlockList[i, j]._Index.x = i;
		_BlockList[i, j]._Index.y = j;
		
		_BlockList[i, j].MoveSet(tmp_end, _BlockDownDelay * max, _BouncePixel, _acc, false);
	}
	
	/// <summary>
	/// Places the special earned by a match at (i, j). If the cell already holds a Special4 or
	/// Special5L, that special is fired first: its code is set in _DestroyList, its blast or line
	/// is marked into _DestroyList, and the centre is then reset to 0 so the new special is not
	/// removed with it.
	/// </summary>
	private void BlockCreate(int i, int j, BlockDestroyType type)
	{
		CheckDebug("Special Block Create : " + type + "(" + i + ", " + j + ")");
		
		Block blk = _BlockList[i, j];
		switch(type)
		{
		case BlockDestroyType.Special5:
			if(blk._Type._Type == BlockDestroyType.Special4)
			{
				_DestroyList[i, j] = 400;
				BlockDestroyCheck_Special4(i, j, _DestroyList, BlockDestroyType.Special4);
				_DestroyList[i, j] = 0;
			}
			else if(blk._Type._Type == BlockDestroyType.Special5L)
			{
				_DestroyList[i, j] = 5;
				BlockDestroyCheck_Special5L(i, j, _DestroyList, BlockDestroyType.Special5L);
				_DestroyList[i, j] = 0;
			}
			
			// A Special5 needs its own prefab, so the old block is deactivated and replaced by a
			// new instance at the same grid position.
			_BlockList[i, j].gameObject.SetActive(false);
			_BlockList[i, j] = ((GameObject)Instantiate(_BlockS_Special5)).GetComponent<Block>();
			_BlockList[i, j].transform.parent = gameObject.transform;
			_BlockList[i, j].transform.localPosition = new Vector3(_BlockPoint_Start.x + (128 * i), _BlockPoint_Start.y - (128 * ((_MaxCol - 1) - j)), -10f);
			_BlockList[i, j].transform.localScale = Vector3.one;
			_BlockList[i, j]._Index.x = i;
			_BlockList[i, j]._Index.y = j;
			
			EffectObject(i, j, _MakeEffect, false);
			break;
		case BlockDestroyType.Special4:
			if(blk._Type._Type == BlockDestroyType.Special4)
			{
				_DestroyList[i, j] = 400;
				BlockDestroyCheck_Special4(i, j, _DestroyList, BlockDestroyType.Special4);
				_DestroyList[i, j] = 0;
			}
			else if(blk._Type._Type == BlockDestroyType.Special5L)
			{
				_DestroyList[i, j] = 5;
				BlockDestroyCheck_Special5L(i, j, _DestroyList, BlockDestroyType.Special5L);
				_DestroyList[i, j] = 0;
				// After the Special5L fires, the same block is given the Special4 overlay.
				_BlockList[i, j].SetItem(_BlockS_Overlay_Special4, BlockDestroyType.Special4);
			}
			else
			{
				blk.SetItem(_BlockS_Overlay_Special4, BlockDestroyType.Special4);
			}
			
			EffectObject(i, j, _MakeEffect, true);
			break;
		case BlockDestroyType.Special5L:
			if(blk._Type._Type == BlockDestroyType.Special5L)
			{
				_DestroyList[i, j] = 5;
				BlockDestroyCheck_Special5L(i, j, _DestroyList, BlockDestroyType.Special5L);
				_DestroyList[i, j] = 0;
			}
			else if(blk._Type._Type == BlockDestroyType.Special4)
			{
				_DestroyList[i, j] = 400;
				BlockDestroyCheck_Special4(i, j, _DestroyList, BlockDestroyType.Special4);
				_DestroyList[i, j] = 0;
				blk.SetItem(_BlockS_Overlay_Special5L, BlockDestroyType.Special5L);
			}
			else
			{
				blk.SetItem(_BlockS_Overlay_Special5L, BlockDestroyType.Special5L);
			}
			
			EffectObject(i, j, _MakeEffect, true);
			break;
		}
	}
	
	/// <summary>
	/// Plays a normal burst at the cell and a creation effect parented to the block at z −100, so
	/// it draws in front. Both are destroyed after 1.5 seconds.
	/// </summary>
	private void EffectObject(int i, int j, GameObject obj, bool OVERLAY_HIDE)
	{
		GameObject eff = (GameObject)Instantiate(_DestroyEffect_Normal);
		eff.transform.parent = transform;
		eff.transform.localPosition = _BlockList[i, j].transform.localPosition;
		eff.transform.localScale = Vector3.one;
		Destroy(eff, 1.5f);
		
		eff = (GameObject)Instantiate(obj);
		eff.transform.parent = _BlockList[i, j].transform;
		eff.transform.localScale = Vector3.one;
		eff.transform.localPosition = new Vector3(0, 0, -100f);
		SoundManager.obj.Sound_MakeSpecial();
		Destroy(eff, 1.5f);
	}
	
	/// <summary>
	/// Entry point for a drag swap. The target cell must be inside the board, movable and not
	/// blank. Otherwise input is re-enabled at once and nothing moves.
	/// </summary>
	public void BlockSwap(Vector2 i, Vector2 i2)
	{
		NOT_MOVE = true;
		index = i;
		index2 = i2;
		
		if(0 <= index2.x && index2.x < 8 && 0 <= index2.y && index2.y < 8
		   && _BlockList[(int)index2.x, (int)index2.y]._Type._Drop != 0
		   && _BlockList[(int)index2.x, (int)index2.y].tag != "Blank")
		{
			BlockSwap_Data(index, index2);
		}
		else
		{
			NOT_MOVE = false;
		}
	}
	
	/// <summary>
	/// Tweens the two blocks past each other and swaps them in _BlockList and in their _Index right
	/// away, so EndSwap already sees the new layout. Only the second block's tween calls EndSwap,
	/// which makes it the single continuation of the turn.
	/// </summary>
	public void BlockSwap_Data(Vector2 index, Vector2 index2)
	{
		// In a tutorial, only the swap set by BlockSetLock is accepted, with _LockIndex as the
		// first cell. Any other pair re-enables input and returns before anything moves.
		if(_Tutorial)
		{
			if(_LockIndex2.x == -1 && _LockIndex == index)
			{
				BlockSetLock(_LockIndex, _LockIndex2, Color.white);
				_BlockList[(int)index.x, (int)index.y].ArrowDel();
			}
			else if(_LockIndex != index || _LockIndex2 != index2)
			{
				NOT_MOVE = false;
				return;
			}
			else
			{
				BlockSetLock(_LockIndex, _LockIndex2, Color.white);
				_BlockList[(int)index.x, (int)index.y].ArrowDel();
			}
		}
		
		// The turn counter is incremented inside this log string, so removing the log call would
		// also stop turns from being counted.
		CheckDebug("Block Swap = " + index + "  Block < - > "  + index2 + " - Trun Count : " + ++PlayerInfo._TurnCount);
		
		Swap1 = _BlockList[(int)index.x, (int)index.y];
		Swap2 = _BlockList[(int)index2.x, (int)index2.y];
		
		SoundManager.obj.Sound_Move();
		
		TweenPosition.Begin(_BlockList[(int)index.x, (int)index.y].gameObject, _BlockSwap_Time, Swap2.transform.localPosition).method = UITweener.Method.EaseIn;
		TweenPosition t = TweenPosition.Begin(_BlockList[(int)index2.x, (int)index2.y].gameObject, _BlockSwap_Time, Swap1.transform.localPosition);
		t.method = UITweener.Method.EaseIn;
		// The tween calls EndSwap on this object when it finishes.
		t.eventReceiver = gameObject;
		t.callWhenFinished = "EndSwap";
		
		Block tmp = _BlockList[(int)index.x, (int)index.y];
		_BlockList[(int)index.x, (int)index.y] = _BlockList[(int)index2.x, (int)index2.y];
		_BlockList[(int)index2.x, (int)index2.y] = tmp;
		
		Vector2 tmp_index = Swap1._Index;
		Swap1._Index = Swap2._Index;
		Swap2._Index = tmp_index;
	}
	/// <summary>
	/// Runs after the swap animation. It first checks that the board still has a possible move,
	/// then looks for matches at both swapped cells, adds earned specials and break-grade hits, and
	/// either starts the destroy sequence or just refills. A swap that makes no match is kept as it
	/// is; the board is not swapped back.
	/// </summary>
	private void EndSwap()
	{
		if(!NoMoreMatchCheck2())
		{
			DestroyListInit();
			
			int[,] db1 = new int[8,8];
			int[,] db2 = new int[8,8];
			
			MonsterInfo.obj.TurnCountSet();
			
			
			// After the swap, index2 holds the block the player moved. If that is a Special5, it
			// clears every block of the colour now at index, and the normal match check is
			// skipped.
			if(_BlockList[(int)index2.x, (int)index2.y].tag == "Special5")
			{
				PlayerInfo.obj.ComboSave();
				
				BlockDestroyCheck_Special5(index, index2, db1);
				BlockDestroy(db1, db2);
				return;
			}
			
			SetTag();
			
			// A cell is checked only when it is not blank, can break (_Break not 0) and is not
			// already marked for removal.
			if(_BlockList[(int)index.x, (int)index.y].tag != "Blank" && _BlockList[(int)index.x, (int)index.y]._Type._Break != 0
			   &&_DestroyList[(int)index.x, (int)index.y] <= 0)
			{
				tmp_s.cnt = 0;
				tmp_s.type = Match.BlockMatchType.Not;
				tmp_s.x = (int)index.x;
				tmp_s.y = (int)index.y;
				tmp_s.tag = _BlockList[(int)index.x, (int)index.y].tag;
				_info[0] = matchRuleWrapper.BlockDestroyCheck1(tmp_s, db1, _BlockList_Tag);
			}
			BreakeGradeCheck(db1);
			MakeSpecialCheck(_info[0], db1);
			if(_BlockList[(int)index2.x, (int)index2.y].tag != "Blank" && _BlockList[(int)index2.x, (int)index2.y]._Type._Break != 0
			   && _DestroyList[(int)index2.x, (int)index2.y] <= 0)
			{
				tmp_s.cnt = 0;
				tmp_s.type = Match.BlockMatchType.Not;
				tmp_s.x = (int)index2.x;
				tmp_s.y = (int)index2.y;
				tmp_s.tag = _BlockList[(int)index2.x, (int)index2.y].tag;
				
				_info[1] = matchRuleWrapper.BlockDestroyCheck1(tmp_s, db2, _BlockList_Tag);
			}
			BreakeGradeCheck(db2);
			MakeSpecialCheck(_info[1], db2);
			
			// A count of 3 or more means a real match on either side.
			if(_info[0].cnt > 2 || _info[1].cnt > 2)
			{
				puzzleMatched += _info[0].cnt + _info[1].cnt;
				PlayerInfo.obj.ComboSave();
				BlockDestroy(db1, db2);
				
			}
			else
			{
				// No match: the combo resets and BlockDown runs. Since nothing is blank, this goes
				// straight on to BlockDestroyCheck, which ends the turn.
				PlayerInfo.obj.ComboInit2();
				StartCoroutine(BlockDown(true));
			}
		}
		
		
	}
	
	/// <summary>
	/// Clears the per-resolve arrays before each check round. The step arrays go to −1 so the
	/// special checks can tell a cell they have not reached yet.
	/// </summary>
	private void DestroyListInit()
	{
		for(int i = 0; i < 8; ++i)
		{
			for(int j = 0 ; j < 8 ; ++j)
			{
				_Special5L_Step[i,j] = -1;
				_Special5_Step[i,j] = -1;
				_DestroyList[i, j] = 0;
				_EffectList[i, j] = 0;
			}
		}
	}
	
	/// <summary>
	/// Turns one match result into a special at the match cell. A straight of 5 or more gives a
	/// Special5, a straight of exactly 4 gives a Special4, and an L shape gives a Special5L. The
	/// cell is removed from db so the new special survives this round. Afterwards any Special4 or
	/// Special5L already inside db is fired.
	/// </summary>
	private void MakeSpecialCheck(Match.sBlockMatch2 match, int[,] db)
	{
		
		Block blk = _BlockList[match.x, match.y];
		switch(match.type)
		{
		case Match.BlockMatchType.Straight:
			if(match.cnt > 4)
			{
				// Cleared before BlockCreate, because BlockCreate fires any special already at
				// this cell into _DestroyList.
				db[match.x, match.y] = 0;
				BlockCreate(match.x, match.y, BlockDestroyType.Special5);
			}
			else if(match.cnt > 3)
			{
				if(blk._Type._Type == BlockManager.BlockDestroyType.Special4)
				{
					_EffectList[match.x, match.y] = 400;
				}
				db[match.x, match.y] = 0;
				BlockCreate(match.x, match.y, BlockDestroyType.Special4);
				blk.DelLock(_DestroyEffect_Locker);
				blk.DelFreezer(_DestroyEffect_Ice);
			}
			break;
		case Match.BlockMatchType.L:
			db[match.x, match.y] = 0;
			BlockCreate(match.x, match.y, BlockDestroyType.Special5L);
			blk.DelLock(_DestroyEffect_Locker);
			blk.DelFreezer(_DestroyEffect_Ice);
			break;
		}
		
		
		// Matching a line that contains an existing Special4 or Special5L fires it here.
		BlockDestroyCheck_Special4(db, BlockDestroyType.Special4);
		BlockDestroyCheck_Special5L(db, BlockDestroyType.Special5L);
	}
	
	/// <summary>
	/// Takes the tag snapshot that the match rules read, so they see the board as it is at this
	/// moment.
	/// </summary>
	private void SetTag()
	{
		for(int i =0; i < 8; ++i)
		{
			for(int j = 0; j < 8; ++j)
			{
				_BlockList_Tag[i, j] = _BlockList[i, j].tag;
			}
		}
	}
	
	/// <summary>
	/// For each matched plain, unlocked cell (db 1), this looks at its four orthogonal neighbours.
	/// A BrakeGrade neighbour that is not Ice or Stone is removed when its grade is 1 and only hit
	/// (_EffectList 1) otherwise. Neighbours added this way are BrakeGrade, not Normal, so they do
	/// not spread the hit any further.
	/// </summary>
	private void BreakeGradeCheck(int [,] db)
	{
		int i_tmp, i_tmp2, j_tmp, j_tmp2;
		for(int i = 0; i < 8; ++i)
		{
			for(int j = 0 ; j < 8 ; ++j)
			{
				// Only code 1, a plain match, breaks neighbours. Cells marked by special blasts do
				// not trigger it here.
				if(db[i, j] == 1 && _BlockList[i, j]._Type._Type == BlockManager.BlockDestroyType.Normal
					&& _BlockList[i, j].LockChk == false)
				{
					i_tmp = i - 1;
					i_tmp2 = i + 1;
					j_tmp = j + 1;
					j_tmp2 = j - 1;
					
					if(i_tmp >= 0)
					{
						if(_BlockList[i_tmp,j]._Type._Type == BlockManager.BlockDestroyType.BrakeGrade && _BlockList[i_tmp,j]._Type._Material != BlockMaterial.Ice
							&& _BlockList[i_tmp,j]._Type._Material != BlockMaterial.Stone)
						{
							// For example, a grade-2 chest next to a match is only hit this round;
							// once its grade is 1, the next adjacent match removes it.
							if(_BlockList[i_tmp,j]._Type._BreakGrade != 1)
								_EffectList[i_tmp,j] = 1;
							else
								db[i_tmp,j] = 1;
							
						}
					}
					
					if(i_tmp2 < 8)
					{
						if(_BlockList[i_tmp2,j]._Type._Type == BlockManager.BlockDestroyType.BrakeGrade && _BlockList[i_tmp2,j]._Type._Material != BlockMaterial.Ice
							&& _BlockList[i_tmp2,j]._Type._Material != BlockMaterial.Stone)
						{
							if(_BlockList[i_tmp2,j]._Type._BreakGrade != 1)
								_EffectList[i_tmp2,j] = 1;
							else
								db[i_tmp2,j] = 1;
						}
					}
					if(j_tmp2 >= 0)
					{
						if(_BlockList[i,j_tmp2]._Type._Type == BlockManager.BlockDestroyType.BrakeGrade && _BlockList[i,j_tmp2]._Type._Material != BlockMaterial.Ice
							&& _BlockList[i,j_tmp2]._Type._Material != BlockMaterial.Stone)
						{
							if(_BlockList[i,j_tmp2]._Type._BreakGrade != 1)
								_EffectList[i,j_tmp2] = 1;
							else
								db[i,j_tmp2] = 1;
						}
					}
					if(j_tmp < 8)
					{
						if(_BlockList[i,j_tmp]._Type._Type == BlockManager.BlockDestroyType.BrakeGrade && _BlockList[i,j_tmp]._Type._Material != BlockMaterial.Ice
							&& _BlockList[i,j_tmp]._Type._Material != BlockMaterial.Stone)
						{
							if(_BlockList[i,j_tmp]._Type._BreakGrade != 1)
								_EffectList[i,j_tmp] = 1;
							else
								db[i,j_tmp] = 1;
						}
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Special5 activation: sel is the colour source and sel2 is the Special5 cell itself. Every
	/// block with sel's tag is targeted and given a ring step of min(|dx|, |dy|) + 1 from sel. With
	/// sel at (3, 3), cell (5, 4) has dx 2 and dy 1, so it gets step 2.
	/// </summary>
	private void BlockDestroyCheck_Special5(Vector2 sel, Vector2 sel2, int [,] db)
	{
		CHK_SPECIAL5 = true;
		string chk_tag;
		chk_tag = tmp_s.tag = _BlockList[(int)sel.x, (int)sel.y].tag;
		
		// The Special5 cell clears at step 0, before all the others.
		db[(int)sel2.x, (int)sel2.y] = 6;
		_Special5_Step[(int)sel2.x, (int)sel2.y] = 0;
		
		int step_x, step_y;
		
		Block blk;
		for(int i = 0; i < 8; ++i)
		{
			for(int j = 0; j < 8; ++j)
			{
				if(chk_tag == _BlockList[i, j].tag)
				{
					blk = _BlockList[i, j];
					
					blk.SetTarget(_Special5_Target);
					
					step_x = Mathf.Abs((int)sel.x - i);
					step_y = Mathf.Abs((int)sel.y - j);
					_Special5_Step[i, j] = step_x < step_y ? step_x : step_y;
					_Special5_Step[i, j] ++;
					// Specials of the chosen colour are armed as NextDestroy and only hit this
					// round, so they fire in the following BlockDestroyCheck. Plain blocks are
					// marked 6 for removal.
					switch(blk._Type._Type)
					{
					case BlockDestroyType.Special5:
						break;
					case BlockDestroyType.Special4_NextDestroy:
					case BlockDestroyType.Special5L_NextDestroy:
						_EffectList[i, j] = 6;
						break;
					case BlockDestroyType.Special4:
						blk._Type._Type = BlockDestroyType.Special4_NextDestroy;
						_EffectList[i, j] = 6;
						break;
					case BlockDestroyType.Special5L:
						blk._Type._Type = BlockDestroyType.Special5L_NextDestroy;
						_EffectList[i, j] = 6;
						break;
					default:
						db[i, j] = 6;
						break;
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Fires one Special5L centred at (i, j): the first loop covers row j and the second covers
	/// column i. Each cell's step is its distance from the centre, keeping the smaller value where
	/// two lines cross. With centre (2, 5), cells (6, 5) and (2, 1) both get step 4.
	/// </summary>
	private void BlockDestroyCheck_Special5L(int i, int j, int [,] db, BlockDestroyType chk_type)
	{
		CHK_SPECIAL5L = true;
		
		// The same cell rules apply to every special below. Unbreakable cells and BrakeGrade cells
		// above grade 1 are only hit, other plain cells are marked for removal, and Special4 or
		// Special5L cells not already in db are armed for the next round.
		int step;
		for(int index = 0; index < 8; ++index)
		{
			step = Mathf.Abs(i - index);
			if(_Special5L_Step[index, j] == -1)
				_Special5L_Step[index, j] = step;
			else if(step < _Special5L_Step[index, j])
				_Special5L_Step[index, j] = step;
			
			if(_BlockList[index, j]._Type._Break == 1)
			{
				
				switch(_BlockList[index, j]._Type._Type)
				{
				case BlockDestroyType.BrakeGrade:
					if(_BlockList[index, j]._Type._BreakGrade != 1)
						_EffectList[index, j] = 5;
					else
						db[index, j] = 5;
					break;
				case BlockDestroyType.Special5:
					break;
				case BlockDestroyType.Special4_NextDestroy:
				case BlockDestroyType.Special5L_NextDestroy:
					_EffectList[index, j] = 5;
					break;
				case BlockDestroyType.Special4:
					// The db < 1 test keeps the special that is firing, or any already set to be
					// removed, from being re-armed.
					if(db[index, j] < 1)
					{
						_BlockList[index, j]._Type._Type = BlockDestroyType.Special4_NextDestroy;
						_EffectList[index, j] = 5;
					}
					break;
				case BlockDestroyType.Special5L:
					if(db[index, j] < 1)
					{
						_BlockList[index, j]._Type._Type = BlockDestroyType.Special5L_NextDestroy;
						_EffectList[index, j] = 5;
					}
					break;
				default:
					db[index, j] = 5;
					break;
				}
			}
			else
			{
				_EffectList[index, j] = 5;
			}
		}
		
		for(int index = 0; index < 8; ++index)
		{
			step = Mathf.Abs(j - index);
			if(_Special5L_Step[i, index] == -1)
				_Special5L_Step[i, index] = step;
			else if(step < _Special5L_Step[i, index])
				_Special5L_Step[i, index] = step;
			
			if(_BlockList[i, index]._Type._Break == 1)
			{
				
				switch(_BlockList[i, index]._Type._Type)
				{
				case BlockDestroyType.BrakeGrade:
					if(_BlockList[i, index]._Type._BreakGrade != 1)
						_EffectList[i, index] = 5;
					else
						db[i, index] = 5;
					break;
				case BlockDestroyType.Special5:
					break;
				case BlockDestroyType.Special4_NextDestroy:
				case BlockDestroyType.Special5L_NextDestroy:
					_EffectList[i, index] = 5;
					break;
				case BlockDestroyType.Special4:
					if(db[i, index] < 1)
					{
						_BlockList[i, index]._Type._Type = BlockDestroyType.Special4_NextDestroy;
						_EffectList[i, index] = 5;
					}
					break;
				case BlockDestroyType.Special5L:
					if(db[i, index] < 1)
					{
						_BlockList[i, index]._Type._Type = BlockDestroyType.Special5L_NextDestroy;
						_EffectList[i, index] = 5;
					}
					break;
				default:
					db[i, index] = 5;
					break;
				}
			}
			else
			{
				_EffectList[i, index] = 5;
			}
		}
	}
	
	/// <summary>
	/// Fires a Special5L line pair from every cell in db whose type equals chk_type. A special
	/// caught in a line is armed rather than fired, so chains spread one BlockDestroyCheck round at
	/// a time.
	/// </summary>
	private void BlockDestroyCheck_Special5L(int [,] db, BlockDestroyType chk_type)
	{
		int step;
		
		for(int i = 0; i < 8; ++i)
		{
			for(int j = 0; j < 8; ++j)
			{
				
				// db grows while this scan runs, but the cells it adds are plain cells or armed
				// specials, and neither matches chk_type.
				if(0 < db[i, j])
				{
					if(_BlockList[i, j]._Type._Type == chk_type)
					{
						CHK_SPECIAL5L = true;
						for(int index = 0; index < 8; ++index)
						{
							step = Mathf.Abs(i - index);
							
							if(_Special5L_Step[index, j] == -1)
								_Special5L_Step[index, j] = step;
							else if(step < _Special5L_Step[index, j])
								_Special5L_Step[index, j] = step;
							
							if(_BlockList[index, j]._Type._Break == 1)
							{
								
								switch(_BlockList[index, j]._Type._Type)
								{
								case BlockDestroyType.BrakeGrade:
									if(_BlockList[index, j]._Type._BreakGrade != 1)
										_EffectList[index, j] = 5;
									else
										db[index, j] = 5;
									break;
								case BlockDestroyType.Special5:
									break;
								case BlockDestroyType.Special4_NextDestroy:
								case BlockDestroyType.Special5L_NextDestroy:
									_EffectList[index, j] = 5;
									break;
								case BlockDestroyType.Special4:
									if(db[index, j] < 1)
									{
										_BlockList[index, j]._Type._Type = BlockDestroyType.Special4_NextDestroy;
										_EffectList[index, j] = 5;
									}
									break;
								case BlockDestroyType.Special5L:
									if(db[index, j] < 1)
									{
										_BlockList[index, j]._Type._Type = BlockDestroyType.Special5L_NextDestroy;
										_EffectList[index, j] = 5;
									}
									break;
								default:
									db[index, j] = 5;
									break;
								}
							}
							else
							{
								_EffectList[index, j] = 5;
							}
						}
						
						for(int index = 0; index < 8; ++index)
						{
							step = Mathf.Abs(j - index);
							if(_Special5L_Step[i, index] == -1)
								_Special5L_Step[i, index] = step;
							else if(step < _Special5L_Step[i, index])
								_Special5L_Step[i, index] = step;
							
							if(_BlockList[i, index]._Type._Break == 1)
							{
								
								switch(_BlockList[i, index]._Type._Type)
								{
								case BlockDestroyType.BrakeGrade:
									if(_BlockList[i, index]._Type._BreakGrade != 1)
										_EffectList[i, index] = 5;
									else
										db[i, index] = 5;
									break;
								case BlockDestroyType.Special5:
									break;
								case BlockDestroyType.Special4_NextDestroy:
								case BlockDestroyType.Special5L_NextDestroy:
									_EffectList[i, index] = 5;
									break;
								case BlockDestroyType.Special4:
									if(db[i, index] < 1)
									{
										_BlockList[i, index]._Type._Type = BlockDestroyType.Special4_NextDestroy;
										_EffectList[i, index] = 5;
									}
									break;
								case BlockDestroyType.Special5L:
									if(db[i, index] < 1)
									{
										_BlockList[i, index]._Type._Type = BlockDestroyType.Special5L_NextDestroy;
										_EffectList[i, index] = 5;
									}
									break;
								default:
									db[i, index] = 5;
									break;
								}
							}
							else
							{
								_EffectList[i, index] = 5;
							}
						}
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Fires one Special4 over the 3×3 square around (i, j), clipped at the board edges. The centre
	/// carries code 400 so BlockDestroy_RUN_Special4 removes it in the first wave, and the eight
	/// neighbours follow in the second.
	/// </summary>
	private void BlockDestroyCheck_Special4(int i, int j, int [,] db, BlockDestroyType chk_type)
	{
		CHK_SPECIAL4 = true;
		int x, y;
		// Marked before the loop so that the default case below leaves the centre at 400 instead
		// of overwriting it with 4.
		db[i, j] = 400;
		for(int xINdex = -1; xINdex < 2; ++xINdex)
		{
			x = i + xINdex;
			if(-1 < x && x < 8)
			{
				for(int yIndex = -1; yIndex < 2; ++yIndex)
				{
					y = j + yIndex;
					if(-1 < y && y < 8)
					{
						if(_BlockList[x, y]._Type._Break == 1)
						{
							switch(_BlockList[x, y]._Type._Type)
							{
							case BlockDestroyType.BrakeGrade:
								if(_BlockList[x, y]._Type._BreakGrade != 1)
									_EffectList[x, y] = 4;
								else
									db[x, y] = 4;
								break;
							case BlockDestroyType.Special5:
								break;
							case BlockDestroyType.Special4_NextDestroy:
							case BlockDestroyType.Special5L_NextDestroy:
								_EffectList[x, y] = 4;
								break;
							case BlockDestroyType.Special4:
								if(db[x, y] < 1)
								{
									_BlockList[x, y]._Type._Type = BlockDestroyType.Special4_NextDestroy;
									if( i == x && j == y )
									{
										_EffectList[x, y] = 400;
									}
									else
									{
										_EffectList[x, y] = 4;
									}

								}
								break;
							case BlockDestroyType.Special5L:
								if(db[x, y] < 1)
								{
									_BlockList[x, y]._Type._Type = BlockDestroyType.Special5L_NextDestroy;
									_EffectList[x, y] = 4;
								}
								break;
							default:
								// Keeps a centre (400) from another blast whose square overlaps
								// this one.
								if(db[x, y] != 400)
									db[x, y] = 4;
								break;
							}
						}
						else
						{
							_EffectList[x, y] = 4;
						}
					}
				}
			}
		}
		// Restores the centre code after the loop.
		db[i, j] = 400;
	}
	
	/// <summary>
	/// Fires a Special4 square from every cell in db whose type equals chk_type. BlockDestroyCheck
	/// passes Special4_NextDestroy to fire the specials armed in the previous round.
	/// </summary>
	private void BlockDestroyCheck_Special4(int [,] db, BlockDestroyType chk_type)
	{
		int x, y;
		for(int i = 0; i < 8; ++i)
		{
			for(int j = 0; j < 8; ++j)
			{
				
				if(0 < db[i, j])
				{
					if(_BlockList[i, j]._Type._Type == chk_type)
					{
						CHK_SPECIAL4 = true;
						db[i, j] = 400;
						for(int xINdex = -1; xINdex < 2; ++xINdex)
						{
							x = i + xINdex;
							if(-1 < x && x < 8)
							{
								for(int yIndex = -1; yIndex < 2; ++yIndex)
								{
									y = j + yIndex;
									if(-1 < y && y < 8)
									{
										if(_BlockList[x, y]._Type._Break == 1)
										{
											switch(_BlockList[x, y]._Type._Type)
											{
											case BlockDestroyType.BrakeGrade:
												if(_BlockList[x, y]._Type._BreakGrade != 1)
													_EffectList[x, y] = 4;
												else
													db[x, y] = 4;
												break;
											case BlockDestroyType.Special5:
												break;
											case BlockDestroyType.Special4_NextDestroy:
											case BlockDestroyType.Special5L_NextDestroy:
												_EffectList[x, y] = 4;
												break;
											case BlockDestroyType.Special4:
												if(db[x, y] < 1)
												{
													_BlockList[x, y]._Type._Type = BlockDestroyType.Special4_NextDestroy;
													if( i == x && j == y )
													{
														_EffectList[x, y] = 400;
													}
													else
													{
														_EffectList[x, y] = 4;
													}									
												}
												break;
											case BlockDestroyType.Special5L:
												if(db[x, y] < 1)
												{
													_BlockList[x, y]._Type._Type = BlockDestroyType.Special5L_NextDestroy;
													_EffectList[x, y] = 4;
												}
												break;
											default:
												if(db[x, y] != 400)
													db[x, y] = 4;
												break;
											}
										}
										else
										{
											_EffectList[x, y] = 4;
										}
									}
								}
							}
						}
						db[i, j] = 400;
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Merges the two swap results into _DestroyList and starts the timed removal.
	/// </summary>
	private void BlockDestroy(int[,] a, int[,] b)
	{
		BlockDestroy_OR(a, b);
		StartCoroutine(BlockDestroy_RUN(false));
	}
	
	/// <summary>
	/// Copies the larger code of the two maps into each cell that is still unmarked. With a = 1 and
	/// b = 4 the cell gets 4. Cells that a special already claimed in _DestroyList keep their code.
	/// BlockDestroyCheck_Match passes the same map twice, which just copies it.
	/// </summary>
	private void BlockDestroy_OR(int[,] a, int[,] b)
	{
		for(int i = 0; i < 8; ++i)
		{
			for(int j = 0 ; j < 8 ; ++j)
			{
				if(a[i, j] > 0 || b[i, j] > 0)
				{
					// The first code written to a cell wins, so a centre (400) written earlier by
					// BlockCreate is never replaced.
					if(_DestroyList[i, j] == 0)
						_DestroyList[i, j] = (a[i, j] < b[i, j]) ? b[i, j] : a[i, j];
				}
			}
		}
	}
	
	/// <summary>
	/// Chooses the extra destroy effect for a cell by its material, or else by its lock, freezer or
	/// web overlay. Returns null for a plain block.
	/// </summary>
	private GameObject MaterialCheck(int i, int j, BlockDestroyType type)
	{
		
		Block tmp = _BlockList[i, j];
		
		switch(tmp._Type._Material)
		{
		case BlockManager.BlockMaterial.Wood:
			return _DestroyEffect_Wood;
		case BlockManager.BlockMaterial.Ice:
			return _DestroyEffect_Ice;
		case BlockManager.BlockMaterial.Stone:
			return _DestroyEffect_Stone;
		default:
			if(tmp.LockChk)
				return _DestroyEffect_Locker;
			else if(tmp.FreezerChk)
				return _DestroyEffect_Freezer;
			else if(tmp.WebChk)
				return _DestroyEffect_Web;
			break;
		}
		
		return null;
		
	}
	
	/// <summary>
	/// Plays one round of removal. Normal code-1 cells go first, then the three special coroutines
	/// run in parallel. Once all of them and PlayerInfo's wait count are done, every cell with a
	/// code above 0 becomes a blank at its grid position, and BlockDown refills the board.
	/// </summary>
	private IEnumerator BlockDestroy_RUN(bool wait)
	{
		MonsterInfo.obj.TagetSet();
		// Waits for the pending count to reach zero before any block is touched.
		while(_WaitCnt > 0)
			yield return null;
		
		SoundManager.obj.Sound_Match();
		
		bool chk = false;
		for(int i = 0 ; i < 8 ; ++i)
		{
			for(int j = 0 ; j < 8 ; ++j)
			{
				// true removes the block, while false only plays the hit on an _EffectList cell
				// that stays on the board.
				if(_DestroyList[i, j] == 1)
				{
					_BlockList[i, j].BlockDestroy(_DestroyEffect_Normal, MaterialCheck(i, j, BlockDestroyType.Normal), true);
					chk = true;
				}
				else if(_EffectList[i, j] == 1)
				{
					_BlockList[i, j].BlockDestroy(_DestroyEffect_Normal, MaterialCheck(i, j, BlockDestroyType.Normal), false);
					chk = true;
				}
			}
		}
		
		// Started after the flag checks above. Each coroutine runs synchronously up to its first
		// yield, so its END flag is already false (work to do) or true (nothing to do) before the
		// wait loop below reads it.
		StartCoroutine(BlockDestroy_RUN_Special4());
		StartCoroutine(BlockDestroy_RUN_Special5L());
		StartCoroutine(BlockDestroy_RUN_Special5());
		
		// Leaves time for the normal burst before the blanks appear.
		if(chk)
			yield return new WaitForSeconds(0.6f);
		
		while(!DESTROY_SPECIAL4_END || !DESTROY_SPECIAL5L_END || !DESTROY_SPECIAL5_END || PlayerInfo._WaitCount != 0)
		{
			yield return null;
		}
		
		Vector3 pos = Vector3.zero;
		// Each removed cell gets a fresh blank at the cell's grid position, with its _Index set to
		// the cell.
		for(int i = 0 ; i < 8 ; ++i)
		{
			for(int j = 0 ; j < 8 ; ++j)
			{
				if(_DestroyList[i, j] > 0)
				{
					Vector2 index = new Vector2(i, j);
					_BlockList[(int)index.x, (int)index.y] = BlankBlockSet();
					pos.x = (_BlockPoint_Start.x + (128 * (int)index.x));
					pos.y = (_BlockPoint_Start.y - (128 * ((_MaxCol - 1) - (int)index.y)));
					_BlockList[(int)index.x, (int)index.y].transform.localPosition = pos;
					_BlockList[(int)index.x, (int)index.y]._Index = index;
				}
			}
		}
		
		// Cleared so the next round's coroutines start idle unless new specials are found.
		CHK_SPECIAL4 = CHK_SPECIAL5L = CHK_SPECIAL5 = false;
		
		StartCoroutine(BlockDown(true));
	}
	
	/// <summary>
	/// Replaces the block at blk's cell with a new instance of obj at the standard position, z −15.
	/// If the cell is blank, it gets a fresh blank instead, and obj is ignored.
	/// </summary>
	public void BlockChange(Block blk, GameObject obj)
	{
		int i = (int)blk._Index.x, j = (int)blk._Index.y;
		
		if(_BlockList[i, j].gameObject.tag != "Blank")
		{
			_BlockList[i, j].gameObject.SetActive(false);
			
			_BlockList[i, j] = ((GameObject)Instantiate(obj)).GetComponent<Block>();
			_BlockList[i, j].transform.parent = gameObject.transform;
			_BlockList[i, j].transform.localPosition = new Vector3(_BlockPoint_Start.x + (128 * i), _BlockPoint_Start.y - (128 * ((_MaxCol - 1) - j)), -15f);
			_BlockList[i, j].transform.localScale = Vector3.one;
			_BlockList[i, j]._Index.x = i;
			_BlockList[i, j]._Index.y = j;
		}
		else
		{
			_BlockList[i, j].gameObject.SetActive(false);
			_BlockList[i, j] = BlankBlockSet();
			_BlockList[i, j].transform.localPosition = new Vector3(_BlockPoint_Start.x + (128 * i), _BlockPoint_Start.y - (128 * ((_MaxCol - 1) - j)), -15f);
			_BlockList[i, j]._Index.x = i;
			_BlockList[i, j]._Index.y = j;
		}
	}
	
	/// <summary>
	/// Two waves. First the 400 centres are removed with the base effect, then, after
	/// _Special4_StepTime, the code-4 neighbours. Cells that are only hit get the effect, and armed
	/// specials flicker.
	/// </summary>
	private IEnumerator BlockDestroy_RUN_Special4()
	{
		if(CHK_SPECIAL4)
		{
			DESTROY_SPECIAL4_END = false;
			bool chk = false;
			
			for(int i = 0 ; i < 8 ; ++i)
			{
				for(int j = 0 ; j < 8 ; ++j)
				{
					if(_DestroyList[i, j] == 400)
					{
						// Clears a centre's hit mark so the second wave does not hit it again.
						if(_EffectList[i, j] == 4)
							_EffectList[i, j] = 0;
						_BlockList[i, j].BlockDestroy(_DestroyEffect_Special4_Base, _DestroyEffect_Special4_Base, true);
						SoundManager.obj.Sound_Special4Base();
						chk = true;
					}
					else if(_EffectList[i, j] == 400 && _BlockList[i, j] != null)
					{
						_BlockList[i, j].BlockDestroy(_DestroyEffect_Special4_Base, MaterialCheck(i, j, BlockDestroyType.Special4_Base), false);
						SoundManager.obj.Sound_Special4Base();
						if(_BlockList[i, j]._Type._Type != BlockDestroyType.BrakeGrade)
						{
							if(_BlockList[i, j]._Type._Type == BlockDestroyType.Special4_NextDestroy
							   || _BlockList[i, j]._Type._Type == BlockDestroyType.Special5L_NextDestroy)
							{
								_BlockList[i, j].BlockFlicker();
							}
						}
					}
				}
			}
			if(chk)
			{
				yield return new WaitForSeconds(_Special4_StepTime);
				SoundManager.obj.Sound_Special4();
			}
			// Second wave: the blast neighbours.
			for(int i = 0 ; i < 8 ; ++i)
			{
				for(int j = 0 ; j < 8 ; ++j)
				{
					if(_DestroyList[i, j] == 4)
					{
						_BlockList[i, j].BlockDestroy(_DestroyEffect_Special4, MaterialCheck(i, j, BlockDestroyType.Special4), true);
						chk = true;
					}
					else if(_EffectList[i, j] == 4 && _BlockList[i, j] != null)
					{
						_BlockList[i, j].BlockDestroy(_DestroyEffect_Special4, MaterialCheck(i, j, BlockDestroyType.Special4), false);
						if(_BlockList[i, j]._Type._Type != BlockDestroyType.BrakeGrade)
						{
							_BlockList[i, j].BlockFlicker();
						}
						chk = true;
					}
				}
			}
			yield return new WaitForSeconds(0.6f);
		}
		DESTROY_SPECIAL4_END = true;
	}
	
	/// <summary>
	/// Clears Special5L lines outward by ring distance from steps 0 to 8, waiting
	/// _Special5L_StepTime only after a step that did something. Step 0 is the line's source and
	/// uses the larger effect.
	/// </summary>
	private IEnumerator BlockDestroy_RUN_Special5L()
	{
		if(CHK_SPECIAL5L)
		{
			DESTROY_SPECIAL5L_END = false;
			bool chk = false;
			
			// A line reaches at most 7 cells from its centre, so 9 steps cover every ring.
			for(int step = 0; step < 9 ; ++step)
			{
				chk = false;
				for(int i = 0 ; i < 8 ; ++i)
				{
					for(int j = 0 ; j < 8 ; ++j)
					{
						if(_DestroyList[i, j] == 5)
						{
							if(_Special5L_Step[i, j] == step)
							{
								// Step 0 is the source cell, which gets the size-up effect.
								_BlockList[i, j].BlockDestroy(step != 0 ? _DestroyEffect_Special5L : _DestroyEffect_Special5L_SizeUp, MaterialCheck(i, j, BlockDestroyType.Special5L), true);
								SoundManager.obj.Sound_Special5L();
								chk = true;
							}
							
						}
						else if(_EffectList[i, j] == 5 && _Special5L_Step[i, j] == step
						        && _BlockList[i, j] != null)
						{
							_BlockList[i, j].BlockDestroy(step != 0 ? _DestroyEffect_Special5L : _DestroyEffect_Special5L_SizeUp, MaterialCheck(i, j, BlockDestroyType.Special5L), false);
							SoundManager.obj.Sound_Special5L();
							
							if(_BlockList[i, j]._Type._Type != BlockDestroyType.BrakeGrade)
							{
								if(_BlockList[i, j]._Type._Type == BlockDestroyType.Special4_NextDestroy
								   || _BlockList[i, j]._Type._Type == BlockDestroyType.Special5L_NextDestroy)
								{
									_BlockList[i, j].BlockFlicker();
								}
							}
							
							chk = true;
						}
					}
				}
				if(chk)
					yield return new WaitForSeconds(_Special5L_StepTime);
			}
			yield return new WaitForSeconds(0.6f);
		}
		DESTROY_SPECIAL5L_END = true;
	}
	
	/// <summary>
	/// Clears Special5 targets ring by ring, but waits _Special5_StepTime after every single cell.
	/// Seven cells at 0.2 seconds therefore take 1.4 seconds, plus the final 0.6.
	/// </summary>
	private IEnumerator BlockDestroy_RUN_Special5()
	{
		if(CHK_SPECIAL5)
		{
			DESTROY_SPECIAL5_END = false;
			
			for(int step = 0; step < 9; ++step)
			{
				for(int i = 0; i < 8; ++i){
					for(int j = 0 ; j < 8 ; ++j)
					{
						if(_DestroyList[i, j] == 6)
						{
							if(_Special5_Step[i, j] == step)
							{
								_BlockList[i, j].BlockDestroy(_DestroyEffect_Special5, MaterialCheck(i, j, BlockDestroyType.Special5), true);
								SoundManager.obj.Sound_Special5();
								// The wait sits inside the cell loop, so targets vanish one at a
								// time rather than ring by ring.
								yield return new WaitForSeconds(_Special5_StepTime);
							}
						}
						else if(_EffectList[i, j] == 6 && _Special5_Step[i, j] == step
						        && _BlockList[i, j] != null)
						{
							_BlockList[i, j].BlockDestroy(_DestroyEffect_Special5, MaterialCheck(i, j, BlockDestroyType.Special5), false);
							SoundManager.obj.Sound_Special5();
							_BlockList[i, j].BlockFlicker();
							yield return new WaitForSeconds(_Special5_StepTime);
						}
					}
				}
			}
			yield return new WaitForSeconds(0.6f);
		}
		DESTROY_SPECIAL5_END = true;
	}
	
	/// <summary>
	/// Starts a column refill for every column that has a blank, waits until all eight column flags
	/// are set and the pending count is zero, then runs the diagonal pass.
	/// </summary>
	private IEnumerator BlockDown(bool wait)
	{
		NOT_MOVE = true;
		
		for(int i = 0 ; i < CHK_LINE_END.Length ; ++i)
			CHK_LINE_END[i] = true;
		
		// Only the lowest blank of each column is passed in; BlockDown_Line finds the rest itself.
		for(int i = 0 ; i < 8 ; ++i)
		{
			for(int j = 0 ; j < 8 ; ++j)
			{
				if(_BlockList[i, j].tag == "Blank")
				{
					CHK_LINE_END[i] = false;
					StartCoroutine(BlockDown_Line(i, j, true));
					break;
				}
			}
		}
		// BlockDown_Line sets its flag before its only yield, so this loop usually ends quickly.
		// The falls themselves are left to MoveSet.
		while(!CHK_LINE_END[0] || !CHK_LINE_END[1] || !CHK_LINE_END[2] || !CHK_LINE_END[3]
		      || !CHK_LINE_END[4] || !CHK_LINE_END[5] || !CHK_LINE_END[6] || !CHK_LINE_END[7])
		{
			yield return null;
		}
		
		
		// Holds the next pass until outside work counted in _WaitCnt is done.
		while(_WaitCnt > 0)
			yield return null;
		
		StartCoroutine(BlockDown_Pull());
	}
	
	/// <summary>
	/// Slides the block at (tmp_i, tmp_j) diagonally into the blank at (i, j). The blank goes to
	/// the block's old position, and the block moves down with no bounce. It does nothing when
	/// either cell is fixed (_Drop 0).
	/// </summary>
	private void BlockPull(int i, int j, int tmp_i, int tmp_j)
	{
		if(_BlockList[i, j]._Type._Drop == 0 || _BlockList[tmp_i, tmp_j]._Type._Drop == 0
		   || (tmp_i < 0  || _MaxRow <= tmp_i) || (tmp_j < 0 || _MaxCol <= tmp_j))
			return;
		Block tmp = _BlockList[i, j];
		_BlockList[i, j] = _BlockList[tmp_i, tmp_j];
		_BlockList[tmp_i, tmp_j] = tmp;
		
		_BlockList[i, j]._Index = new Vector2(i, j);
		_BlockList[tmp_i, tmp_j]._Index = new Vector2(tmp_i, tmp_j);
		
		// The blank is placed where the moving block was, so it stays in its source column.
		_BlockList[tmp_i, tmp_j].transform.localPosition = _BlockList[i, j].transform.localPosition;
		
		tmp_end.x = _BlockPoint_Start.x + (128 * i);
		tmp_end.y = (_BlockPoint_Start.y - (128 * ((_MaxCol - 1) - j)));
		tmp_end.z = -10f;
		
		_BlockList[i, j].MoveSet(tmp_end, _BlockDownDelay
		                         , 0, _acc, true);
	}
	
	/// <summary>
	/// Fills blanks that cannot be reached from straight above, because the cell above is fixed or
	/// blank. Rows are scanned bottom-up, and each such blank takes a movable block from the row
	/// above on the left or right, picking randomly when both exist. If anything moved, BlockDown
	/// runs again; otherwise the cascade check runs.
	/// </summary>
	private IEnumerator BlockDown_Pull()
	{
		bool chk1 = false;
		
		bool chk2 = false;
		int re_cnt = 0;
		int total = re_cnt;
		int gain_i = 0;
		// For example, a blank at (3, 2) under a wood chest at (3, 3) takes the block from (2, 3).
		// Column 2 then refills from row 3, and column 3 from row 0.
		for(int j = 0; j < 8; ++j)
		{
			int tmp_j = j + 1;
			for(int i = 0; i < 8; ++i)
			{
				if(_BlockList[i, j].tag == "Blank")
				{
					int tmp_i_l = i - 1;
					int tmp_i_r = i + 1;
					
					if(tmp_j < 8)
					{
						// Only a blank with nothing able to fall into it from directly above takes
						// a block from the side.
						if(_BlockList[i, tmp_j]._Type._Drop == 0 || _BlockList[i, tmp_j].tag == "Blank")
						{
							chk1 = (tmp_i_l >= 0 && _BlockList[tmp_i_l, tmp_j].tag != "Blank" && _BlockList[tmp_i_l, tmp_j]._Type._Drop == 1) ? true : false;
							chk2 = (tmp_i_r < 8 && _BlockList[tmp_i_r, tmp_j].tag != "Blank" && _BlockList[tmp_i_r, tmp_j]._Type._Drop == 1) ? true : false;
							
							// Random.Range(1, 3) returns 1 or 2, so left and right are equally
							// likely.
							if(chk1 && chk2)
							{
								switch(Random.Range(1, 3))
								{
								case 1:
									++re_cnt;
									gain_i = tmp_i_l;
									BlockPull(i, j, tmp_i_l, tmp_j);
									
									
									break;
								case 2:
									++re_cnt;
									gain_i = tmp_i_r;
									BlockPull(i, j, tmp_i_r, tmp_j);
									
									break;
								}
							}
							else if(chk1)
							{
								++re_cnt;
								gain_i = tmp_i_l;
								BlockPull(i, j, tmp_i_l, tmp_j);
							}
							else if(chk2)
							{
								++re_cnt;
								gain_i = tmp_i_r;
								BlockPull(i, j, tmp_i_r, tmp_j);
							}
							
							// Both affected columns are compacted again: the source column from
							// the row it lost a block, the target column from the bottom.
							if(re_cnt > 0)
							{
								total += re_cnt;
								CHK_LINE_END[gain_i] = false;
								CHK_LINE_END[i] = false;
								StartCoroutine(BlockDown_Line(gain_i, tmp_j, false));
								StartCoroutine(BlockDown_Line(i, 0, true));
								// Rechecks the same cell once more. It now holds a block, so the
								// scan moves on.
								--i;
								
								re_cnt = 0;
							}
						}
					}
				}
			}
		}
		
		// A pull leaves new gaps, so another full refill pass runs until none happen.
		if(total > 0)
		{
			StartCoroutine(BlockDown(false));
		}
		else
		{
			BlockDestroyCheck();
		}
		
		yield return null;
	}
	
	/// <summary>
	/// Compacts column i downward starting at its lowest blank, then spawns new blocks for the
	/// blanks left at the top. A fixed block acts as a floor: the scan jumps to the next blank
	/// above it. Blanks trapped below a fixed block are left for BlockDown_Pull.
	/// </summary>
	private IEnumerator BlockDown_Line(int i, int j, bool return_end)
	{
		int cnt = 0;
		bool chk = false;
		
		// Moves j to the first blank at or above the given row.
		while(j < 8)
		{
			if(_BlockList[i, j].tag == "Blank")
			{
				break;
			}
			++j;
		}
		
		for(int k = j; j < 8 && k < 8; ++k)
		{
			// A fixed block: the search resumes at the next blank above it, or the loop ends when
			// none is left.
			if(_BlockList[i, k]._Type._Drop == 0)
			{
				cnt = 0;
				for(int l = k; l < 8; ++l)
				{
					if(_BlockList[i, l].tag == "Blank")
					{
						k = j = l;
						break;
					}
					k = 8;
				}
				continue;
			}
			if(_BlockList[i, k].tag != "Blank" && _BlockList[i, k]._Type._Drop != 0)
			{
				// With a blank at row 1 and a block at row 3, the block takes row 1 and falls 2
				// rows over 0.2 seconds. The blank jumps to row 3's position.
				Block tmp_g = _BlockList[i, j];
				_BlockList[i, j] = _BlockList[i, k];
				_BlockList[i, k] = tmp_g;
				
				_BlockList[i, j]._Index = new Vector2(i, j);
				_BlockList[i, k]._Index = new Vector2(i, k);
				
				tmp_end.x = (_BlockPoint_Start.x + (128 * i));
				tmp_end.y = (_BlockPoint_Start.y - (128 * ((_MaxCol - 1) - k)));
				tmp_end.z = -10f;
				
				// The blank is placed at the moved block's old position.
				_BlockList[i, k].transform.localPosition = tmp_end;
				
				tmp_end.x = (_BlockPoint_Start.x + (128 * i));
				tmp_end.y = (_BlockPoint_Start.y - (128 * ((_MaxCol - 1) - j)));
				tmp_end.z = -10f;
				
				chk = true;
				// The fall time grows with the distance fallen, with a minimum of one row's delay.
				int max = k - j;
				
				_BlockList[i, j].MoveSet(tmp_end, _BlockDownDelay * (max <= 1 ? 1 : max)
				                         , return_end ? _BouncePixel : 0, _acc, false);
				
				// Searches again from the bottom for the lowest blank, so the next block above
				// fills it.
				j = 0;
				while(j < 8)
				{
					if(_BlockList[i, j].tag == "Blank")
					{
						k = j;
						break;
					}
					++j;
				}
				
				
			}
			
		}
		if(chk)
		{
			SoundManager.obj.Sound_Bounce();
		}
		
		// Counts only the contiguous blanks at the top of the column. These are the cells new
		// blocks can reach from above.
		for(int k = 7 ; k >= 0 ; --k)
		{
			if(_BlockList[i, k].tag == "Blank")
			{
				++cnt;
			}
			else
			{
				break;
			}
		}
		
		int max2 = cnt;
		
		// Refills them top-down with cnt counting down to 1, so every new block falls the same
		// number of rows.
		for(int k = 7 ; k >= 0 ; --k)
		{
			if(_BlockList[i, k].tag == "Blank")
			{
				_BlockList[i, k].gameObject.SetActive(false);
				BlockCreate(i, k, cnt--, max2);
				continue;
			}
			break;
		}
		
		CHK_LINE_END[i] = true;
		
		
		yield return null;
	}
	
	/// <summary>
	/// Maps the obstacle type to its prefab; any type without a case uses the WoodChest1 prefab.
	/// </summary>
	public void SkillEarthquake(LockType type)
	{
		GameObject obj = null;
		switch(type)
		{
		case LockType.WoodChest1:
			obj = _BlockS_Object[3];
			break;
		case LockType.WoodChest2:
			obj = _BlockS_Object[4];
			break;
		case LockType.WoodChest3:
			obj = _BlockS_Object[5];
			break;
		case LockType.Ice1:
			obj = _BlockS_Object[6];
			break;
		case LockType.Ice2:
			obj = _BlockS_Object[7];
			break;
		default:
			obj = _BlockS_Object[3];
			break;
		}

		if(obj != null)
		{
			StartCoroutine(Earthquake(obj));
		}
	}
	
	/// <summary>
	/// Pushes the whole board up one row. The top row slides off and is deactivated, rows 0 to 6
	/// move to rows 1 to 7, and a new row of obstacles rises into row 0. Afterwards the
	/// monster-skill flag is cleared and the board is checked for a possible move.
	/// </summary>
	private IEnumerator Earthquake(GameObject prefab)
	{
		NOT_MOVE = true;
		
		SoundManager.obj.Sound_Skill_Earthquake();
		
		PlayerInfo.obj.ShakeBoard();
		// Top-row blocks tween upward and are deactivated straight away.
		for(int i = 0 ; i < 8 ; ++i)
		{
			Vector3 tmp_v = _BlockList[i, 7].transform.localPosition;
			tmp_v.y += 128;
			Destroy(TweenPosition.Begin(_BlockList[i, 7].gameObject, Earthquake_Duration, tmp_v), Earthquake_Duration);
			_BlockList[i, 7].gameObject.SetActive(false);
		}
		
		// Shifts from row 6 down to row 0, so each block is read before its own cell is
		// overwritten.
		for(int i = 0 ; i < 8 ; ++i)
		{
			for(int index = 6 ; 0 <= index ; --index)
			{
				int tmp_index = index + 1;
				_BlockList[i, tmp_index] = _BlockList[i, index];
				_BlockList[i, tmp_index]._Index = new Vector2(i, tmp_index);
				Vector3 tmp_v = _BlockList[i, tmp_index].transform.localPosition;
				tmp_v.y += 128;
				Destroy(TweenPosition.Begin(_BlockList[i, tmp_index].gameObject, Earthquake_Duration, tmp_v), Earthquake_Duration);
			}
		}
		
		// The new obstacles start at start.y − 1024, one row below row 0 (which sits at start.y −
		// 896), and tween up by 128 onto it.
		for(int i = 0 ; i < 8 ; ++i)
		{
			tmp_start.x = (_BlockPoint_Start.x + (128 * i));
			tmp_start.y = (_BlockPoint_Start.y - (128 * 8));
			tmp_start.z = -10f;
			GameObject block = (GameObject)Instantiate(prefab);
			block.transform.parent = gameObject.transform;
			block.transform.localPosition = tmp_start;
			block.transform.localScale = Vector3.one;
			_BlockList[i, 0] = block.GetComponent<Block>();
			_BlockList[i, 0]._Index.x = i;
			_BlockList[i, 0]._Index.y = 0;
			Vector3 tmp_v = _BlockList[i, 0].transform.localPosition;
			tmp_v.y += 128;
			Destroy(TweenPosition.Begin(_BlockList[i, 0].gameObject, Earthquake_Duration, tmp_v), Earthquake_Duration);
		}
		
		yield return new WaitForSeconds(Earthquake_Duration);
		
		MonsterManager.MONSTER_SKILL = false;
		
		// The return value is not needed here; the call also starts the no-moves popup when the
		// board is dead.
		NoMoreMatchCheck2();
	}
	
	/// <summary>
	/// Like SkillEarthquake, but also maps Stone1 and Stone2 to entries 12 and 13.
	/// </summary>
	public void SkillEarthquake2(LockType type, int count)
	{
		GameObject obj = null;
		switch(type)
		{
		case LockType.WoodChest1:
			obj = _BlockS_Object[3];
			break;
		case LockType.WoodChest2:
			obj = _BlockS_Object[4];
			break;
		case LockType.WoodChest3:
			obj = _BlockS_Object[5];
			break;
		case LockType.Ice1:
			obj = _BlockS_Object[6];
			break;
		case LockType.Ice2:
			obj = _BlockS_Object[7];
			break;
		case LockType.Stone1:
			obj = _BlockS_Object[12];
			break;
		case LockType.Stone2:
			obj = _BlockS_Object[13];
			break;
		default:
			obj = _BlockS_Object[3];
			break;
		}
		
		if(obj != null)
		{
			StartCoroutine(Earthquake2(obj, type, count));
		}
	}
	/// <summary>
	/// Drops the board by one row. The bottom row is deactivated, rows 1 to 7 move to rows 0 to 6,
	/// and a new top row drops in, with count random columns getting the skill's obstacle and the
	/// rest getting normal refills.
	/// </summary>
	private IEnumerator Earthquake2(GameObject prefab, LockType type, int count)
	{
		Debug.Log(prefab.name);
		NOT_MOVE = true;
		
		SoundManager.obj.Sound_Skill_Earthquake();
		
		PlayerInfo.obj.ShakeBoard();
		// Bottom-row blocks are deactivated before the remaining rows shift down over them.
		for(int i = 0 ; i < 8 ; ++i)
		{
			_BlockList[i, 0].gameObject.SetActive(false);
		}
		
		// Shifts from row 1 upward, so each cell is read before its own slot is overwritten.
		for(int i = 0 ; i < 8 ; ++i)
		{
			for(int index = 1 ; index < 8 ; ++index)
			{
				int tmp_index = index - 1;
				_BlockList[i, tmp_index] = _BlockList[i, index];
				_BlockList[i, tmp_index]._Index = new Vector2(i, tmp_index);
				Vector3 tmp_v = _BlockList[i, tmp_index].transform.localPosition;
				tmp_v.y -= 128 * 2;
				_BlockList[i, tmp_index].MoveSet(tmp_v, Earthquake_Duration, 0, _acc, false);
				tmp_v.y += 128;
				_BlockList[i, tmp_index].MoveSet(tmp_v, Earthquake_Duration, 0, _acc, false);
			}
		}
		
		// Clipping is off while pieces fall from above the board and is restored after the drop.
		_Board.clipping = UIDrawCall.Clipping.None;
		
		// count columns get the obstacle. count must be between 0 and 8, or obstacleColumn[i] goes
		// out of range.
		bool[] obstacleColumn = new bool[8];
		for(int i = 0 ; i < count ; ++i)
			obstacleColumn[i] = true;
		
		// Three shuffle passes spread the count true entries over random columns.
		for(int i = 0 ; i < 3 ; ++i)
		{
			for(int j = 0 ; j < count ; ++j)
			{
				int other = Random.Range(0, 8);
				bool tmp = obstacleColumn[j];
				obstacleColumn[j] = obstacleColumn[other];
				obstacleColumn[other] = tmp;
			}
		}
		
		// Obstacle columns start 7 rows above the top row and fall onto row 7 over 0.75 of the
		// duration. Ice and stone come from their skill pools, while lock and freezer pieces are
		// colour blocks from the refill table with an overlay. Other columns get BlockCreate(i, 7,
		// 2, 2): a block starting two rows above the top that falls for 0.2 seconds.
		for(int i = 0 ; i < 8 ; ++i)
		{
			if(obstacleColumn[i])
			{
				tmp_start.x = (_BlockPoint_Start.x + (128 * i));
				tmp_start.y = (_BlockPoint_Start.y + (128 * (_MaxCol - 1)));
				tmp_start.z = -10f;
				
				switch(type)
				{
				case LockType.WoodChest1:
				case LockType.WoodChest2:
				case LockType.WoodChest3:
					GameObject block = (GameObject)Instantiate(prefab);
					block.transform.parent = gameObject.transform;
					block.transform.localPosition = tmp_start;
					block.transform.localScale = Vector3.one;
					
					_BlockList[i, 7] = block.GetComponent<Block>();
					break;
				case LockType.Ice1:
					_BlockList[i, 7] = IceBlockSet();
					break;
				case LockType.Ice2:
					_BlockList[i, 7] = Ice2BlockSet();
					break;
				case LockType.Stone1:
					_BlockList[i, 7] = StoneBlockSet();
					break;
				case LockType.Stone2:
					_BlockList[i, 7] = Stone2BlockSet();
					break;
				case LockType.Locker:
					_BlockCreateIndex_Current = (++_BlockCreateIndex_Current) < 100 ? _BlockCreateIndex_Current : 0;
					_BlockList[i, 7] = BlockSet(_BlockCreateIndex[_BlockCreateIndex_Current]);
					_BlockList[i, 7].SetLock(_BlockS_Overlay_Lock);
					break;
				case LockType.Freezer1:
					_BlockCreateIndex_Current = (++_BlockCreateIndex_Current) < 100 ? _BlockCreateIndex_Current : 0;
					_BlockList[i, 7] = BlockSet(_BlockCreateIndex[_BlockCreateIndex_Current]);
					_BlockList[i, 7].SetFreezer(_BlockS_Overlay_FreezerG1, 1);
					break;
				case LockType.Freezer2:
					_BlockCreateIndex_Current = (++_BlockCreateIndex_Current) < 100 ? _BlockCreateIndex_Current : 0;
					_BlockList[i, 7] = BlockSet(_BlockCreateIndex[_BlockCreateIndex_Current]);
					_BlockList[i, 7].SetFreezer(_BlockS_Overlay_FreezerG2, 2);
					break;
				}
				
				_BlockList[i, 7].transform.localPosition = tmp_start;
				_BlockList[i, 7]._Index.x = i;
				_BlockList[i, 7]._Index.y = 7;
				Vector3 tmp_v = _BlockList[i, 7].transform.localPosition;
				tmp_v.y = (_BlockPoint_Start.y);
				_BlockList[i, 7].MoveSet(tmp_v, Earthquake_Duration * 0.75f, -10, _acc, false);
			}
			else
				BlockCreate(i, 7, 2, 2);
		}
		
		yield return new WaitForSeconds(Earthquake_Duration);
		
		// Back to the clipping mode used during normal play.
		_Board.clipping = UIDrawCall.Clipping.ConstrainButDontClip;
		MonsterManager.MONSTER_SKILL = false;
	}
	
	/// <summary>
	/// Maps the obstacle type to a prefab for Earthquake3; any type without a case uses the
	/// WoodChest1 prefab.
	/// </summary>
	public void SkillEarthquake3(LockType type, int count)
	{
		GameObject obj = null;
		switch(type)
		{
		case LockType.WoodChest1:
			obj = _BlockS_Object[3];
			break;
		case LockType.WoodChest2:
			obj = _BlockS_Object[4];
			break;
		case LockType.WoodChest3:
			obj = _BlockS_Object[5];
			break;
		case LockType.Ice1:
			obj = _BlockS_Object[6];
			break;
		case LockType.Ice2:
			obj = _BlockS_Object[7];
			break;
		default:
			obj = _BlockS_Object[3];
			break;
		}
		
		if(obj != null)
		{
			StartCoroutine(Earthquake3(obj, type, count));
		}
	}
	
	/// <summary>
	/// Handles wood chest and ice as new instances from the prefab, and Locker, Freezer1 and
	/// Freezer2 as overlaid refill-table blocks. Other types have no case in the fill loop.
	/// </summary>
	private IEnumerator Earthquake3(GameObject prefab, LockType type, int count)
	{
		NOT_MOVE = true;
		
		SoundManager.obj.Sound_Skill_Earthquake();
		PlayerInfo.obj.ShakeBoard();
		_Board.clipping = UIDrawCall.Clipping.None;
		// One random column loses its bottom count blocks, the rest slide down, and count new
		// pieces fill the top. count must not be above 8.
		int index = Random.Range(0, 8);
		// Counts the surviving blocks as they are moved down to the bottom of the column.
		int i2 = 0;
		for(int i = 0; i < 8; ++i)
		{
			if(i < count)
			{
				Vector3 tmp_v = _BlockList[index, i].transform.localPosition;
				tmp_v.y -= 128 * count;
				Destroy(TweenPosition.Begin(_BlockList[index, i].gameObject, Earthquake_Duration * 0.75f, tmp_v), Earthquake_Duration);
				_BlockList[index, i].gameObject.SetActive(false);
			}
			else {
				_BlockList[index, i2] = _BlockList[index, i];
				_BlockList[index, i2]._Index = new Vector2(index, i2);
				Vector3 tmp_v = _BlockList[index, i2].transform.localPosition;
				
				tmp_v.y = _BlockPoint_Start.y - (128 * ((_MaxCol - 1) - i2));
				_BlockList[index, i2].MoveSet(tmp_v, Earthquake_Duration * 0.75f, 0, _acc, false);
				++i2;
			}
		}
		
		// With count 2, rows 0 and 1 are removed, rows 2 to 7 move to rows 0 to 5, and rows 6 and
		// 7 get new pieces. The piece for row 6 starts at start.y + 1024 and lands at start.y −
		// 128.
		for(int i = i2 ; i < 8 ; ++i)
		{
			tmp_start.x = (_BlockPoint_Start.x + (128 * index));
			// The new pieces start count rows above their target row so they fall the same distance
			// as the blocks below them.
			tmp_start.y = (_BlockPoint_Start.y + (128 * (i + count)));
			tmp_start.z = -10f;
			
			switch(type)
			{
			case LockType.WoodChest1:
			case LockType.WoodChest2:
			case LockType.WoodChest3:
			case LockType.Ice1:
			case LockType.Ice2:
				GameObject block = (GameObject)Instantiate(prefab);
				block.transform.parent = gameObject.transform;
				block.transform.localPosition = tmp_start;
				block.transform.localScale = Vector3.one;
				
				_BlockList[index, i] = block.GetComponent<Block>();
				
				_BlockList[index, i]._Index.x = index;
				_BlockList[index, i]._Index.y = i;
				
				Vector3 tmp_v = _BlockList[index, i].transform.localPosition;
				
				tmp_v.y = _BlockPoint_Start.y - (128 * ((_MaxCol - 1) - i));
				_BlockList[index, i].MoveSet(tmp_v, Earthquake_Duration * 0.75f, -10, _acc, false);
				break;
			case LockType.Locker:
				_BlockCreateIndex_Current = (++_BlockCreateIndex_Current) < 100 ? _BlockCreateIndex_Current : 0;
				_BlockList[index, i] = BlockSet(_BlockCreateIndex[_BlockCreateIndex_Current]);
				_BlockList[index, i].transform.localPosition = tmp_start;
				_BlockList[index, i]._Index.x = index;
				_BlockList[index, i]._Index.y = i;
				_BlockList[index, i].SetLock(_BlockS_Overlay_Lock);
				tmp_v = _BlockList[index, i].transform.localPosition;
				
				// Locker and Freezer pieces aim at their own row's height, as in the obstacle case.
				tmp_v.y = _BlockPoint_Start.y - (128 * ((_MaxCol - 1) - i));
				_BlockList[index, i].MoveSet(tmp_v, Earthquake_Duration * 0.75f, -10, _acc, false);
				break;
			case LockType.Freezer1:
				_BlockCreateIndex_Current = (++_BlockCreateIndex_Current) < 100 ? _BlockCreateIndex_Current : 0;
				_BlockList[index, i] = BlockSet(_BlockCreateIndex[_BlockCreateIndex_Current]);
				_BlockList[index, i].transform.localPosition = tmp_start;
				_BlockList[index, i]._Index.x = index;
				_BlockList[index, i]._Index.y = i;
				_BlockList[index, i].SetFreezer(_BlockS_Overlay_FreezerG1, 1);
				tmp_v = _BlockList[index, i].transform.localPosition;
				
				tmp_v.y = _BlockPoint_Start.y - (128 * ((_MaxCol - 1) - i));
				_BlockList[index, i].MoveSet(tmp_v, Earthquake_Duration * 0.75f, -10, _acc, false);
				break;
			case LockType.Freezer2:
				_BlockCreateIndex_Current = (++_BlockCreateIndex_Current) < 100 ? _BlockCreateIndex_Current : 0;
				_BlockList[index, i] = BlockSet(_BlockCreateIndex[_BlockCreateIndex_Current]);
				_BlockList[index, i].transform.localPosition = tmp_start;
				_BlockList[index, i]._Index.x = index;
				_BlockList[index, i]._Index.y = i;
				_BlockList[index, i].SetFreezer(_BlockS_Overlay_FreezerG2, 2);
				tmp_v = _BlockList[index, i].transform.localPosition;
				
				tmp_v.y = _BlockPoint_Start.y - (128 * ((_MaxCol - 1) - i));
				_BlockList[index, i].MoveSet(tmp_v, Earthquake_Duration * 0.75f, -10, _acc, false);
				break;
			}
		}
		
		yield return new WaitForSeconds(Earthquake_Duration);
		
		_Board.clipping = UIDrawCall.Clipping.ConstrainButDontClip;
		
		MonsterManager.MONSTER_SKILL = false;
	}
	
	/// <summary>
	/// Shows the no-moves message, ends the level as a loss after 0.5 seconds, then re-enables
	/// input and plays the monster win one second later.
	/// </summary>
	private IEnumerator PopupMessage()
	{
		GameObject tmp = (GameObject)Instantiate(_PopupMessage);
		tmp.transform.parent = transform;
		tmp.transform.localPosition = new Vector3(0, 128, 0);
		tmp.transform.localScale = Vector3.one;
		
		yield return new WaitForSeconds(0.5f);
		
		GameEnd(false);
		
		yield return new WaitForSeconds(1f);
		
		NOT_MOVE = false;
		
		MonsterManager.obj.Monster_Win();
	}
	
	/// <summary>
	/// Recursive 4-way flood fill. Any unvisited, unfrozen Normal or special cell joins group
	/// groupNo and spreads the fill further. A frozen or webbed cell marked −1 joins the group but
	/// does not spread it. Obstacles, blanks and cells outside the board stop it. no_cnt counts
	/// every cell added.
	/// </summary>
	private void ChangeFill(int i, int j, int[,] chk_l, int groupNo)
	{
		if(-1 < i && i < 8 && -1 < j && j < 8)
		{
			if(chk_l[i, j] == 0 && _BlockList[i, j].FreezerChk == false)
			{
				if(_BlockList[i, j]._Type._Type == BlockDestroyType.Normal
				   || _BlockList[i, j]._Type._Type == BlockDestroyType.Special4
				   || _BlockList[i, j]._Type._Type == BlockDestroyType.Special5L
				   || _BlockList[i, j]._Type._Type == BlockDestroyType.Special5)
				{
					chk_l[i, j] = groupNo;
					++no_cnt;
					ChangeFill(i - 1, j, chk_l, groupNo);
					ChangeFill(i + 1, j, chk_l, groupNo);
					ChangeFill(i, j - 1, chk_l, groupNo);
					ChangeFill(i, j + 1, chk_l, groupNo);
					return;
				}
			}
			// Frozen and webbed cells can match in place but cannot move, so they count toward the
			// group without linking its parts.
			if(chk_l[i, j] == -1)
			{
				chk_l[i, j] = groupNo;
				++no_cnt;
			}
		}
	}
	
	/// <summary>
	/// Marks a still-blocked (−1) neighbour carrying the given tag with 0 and counts it.
	/// </summary>
	private void ChangeFill2(int i, int j, int[,] chk_l, string tag)
	{
		if(-1 < i && i < 8 && -1 < j && j < 8
		   && chk_l[i, j] == -1 && tag == _BlockList[i, j].tag)
		{
			chk_l[i, j] = 0;
			++no_cnt;
		}
	}
	
	/// <summary>
	/// Returns true when no region of the board can still make a match. It also sets NOMORE and, in
	/// that case, starts the no-moves popup. Regions are connected areas of playable cells
	/// separated by obstacles. Regions of three or more cells are tested with NoMoreMatchCheck3,
	/// and the first region that can match ends the search.
	/// </summary>
	public bool NoMoreMatchCheck2()
	{
		int[,] chk_l = new int[8, 8];
		
		//순환하면서 어떤쌓인 그룹별로 표시
		
		int groupNo = 1;
		no_cnt = 0;
		
		
		bool ret = true;
		no_cnt = 0;
		
		// Frozen and webbed cells start as −1 so the fill treats them as members that do not
		// spread.
		if( _FREEZER_CREATE || _WEB_CREATE )
		{
			for(int i = 0; i < 8 ; ++i)
			{
				for(int j = 0 ; j < 8 ; ++j)
				{
					if(_BlockList[i,j].FreezerChk
					   || _BlockList[i,j].WebChk)
					{
						chk_l[i,j] = -1;
					}
				}
			}
		}
		
		// Stops as soon as ret is false, which means one region has a possible match.
		for(int i = 0; i < 8 && ret; ++i)
		{
			for(int j = 0 ; j < 8 && ret ; ++j)
			{
				if(chk_l[i, j] == 0)
				{
					if(_BlockList[i, j]._Type._Type == BlockDestroyType.Normal
					   || _BlockList[i, j]._Type._Type == BlockDestroyType.Special4
					   || _BlockList[i, j]._Type._Type == BlockDestroyType.Special5L
					   || _BlockList[i, j]._Type._Type == BlockDestroyType.Special5)
					{
						if(no_cnt == 0)
						{
							chk_l[i, j] = groupNo;
							++no_cnt;
							ChangeFill(i - 1, j, chk_l, groupNo);
							ChangeFill(i + 1, j, chk_l, groupNo);
							ChangeFill(i, j - 1, chk_l, groupNo);
							ChangeFill(i, j + 1, chk_l, groupNo);
							// A region of two cells or fewer cannot hold a line of three.
							if(no_cnt > 2)
							{
								if(!NoMoreMatchCheck3(chk_l, groupNo))
								{
									ret = false;
								}
							}
							
							no_cnt = 0;
							++groupNo;
							
							// Restores −1 on frozen and webbed cells, including ones the last fill
							// claimed, so each later region can count them too.
							if( _FREEZER_CREATE || _WEB_CREATE )
							{
								for(int i_f = 0; i_f < 8 ; ++i_f)
								{
									for(int j_f = 0 ; j_f < 8 ; ++j_f)
									{
										if(_BlockList[i_f,j_f].FreezerChk
										   || _BlockList[i_f,j_f].WebChk)
										{
											chk_l[i_f,j_f] = -1;
										}
									}
								}
							}
						}
					}
				}
				
			}
		}
		
		// When no region can match, the no-moves popup ends the level.
		if(ret)
		{
			NOMORE = true;
			
			StartCoroutine(PopupMessage());
		}
		else
		{
			NOMORE = false;
		}
		
		return ret;
	}
	
	/// <summary>
	/// Returns true when group groupNo cannot make a match. It needs three group cells in a row
	/// or column somewhere, and some colour with three movable pieces, or two movable plus fixed
	/// ones to make three.
	/// </summary>
	private bool NoMoreMatchCheck3(int[,] chk_l, int groupNo)
	{
		
		// Counts, per colour in the order Blue, Purple, Red, Gold, White, Green, the region's
		// movable pieces and its frozen or webbed pieces. The test goes by these counts, not by
		// where the pieces sit.
		int [] movableCnt = new int[6];
		int [] fixedCnt = new int[6];
		
		
		bool ret1 = true;
		int step_x = 0, step_y = 0;
		bool hasLine= false;
		
		
		int colour = 0;
		
		int i;
		// Looks for three region cells in a row. The first check walks down column i and the
		// second walks along row i. Cells (2, 4), (2, 5) and (2, 6), for example, bring step_x to
		// 3.
		for(i = 0; i < 8 && !hasLine ; ++i)
		{
			step_x = step_y = 0;
			for(int j = 0; j < 8 && !hasLine; ++j)
			{
				
				if(chk_l[i, j] == groupNo)
				{
					if(!hasLine)
					{
						++step_x;
						hasLine = (step_x > 2) ? true : false;
					}
				}
				else
				{
					if(!hasLine)
						step_x = 0;
				}
				
				if(chk_l[j, i] == groupNo)
				{
					if(!hasLine)
					{
						++step_y;
						hasLine = (step_y > 2) ? true : false;
					}
				}
				else
				{
					if(!hasLine)
						step_y = 0;
				}
			}
		}
		
		if(!hasLine)
			return true;
		
		// Three movable pieces of any one colour are enough to say the region can still match.
		for(i = 0 ; i < 8 && ret1 ; ++i)
		{
			for(int j = 0 ; j < 8 && ret1 ; ++j)
			{
				if(chk_l[i, j] == groupNo)
				{
					/* 속성 체크 */
					// An unknown tag keeps colour from the cell before it.
					switch(_BlockList[i, j].tag)
					{
					case "Blue":
						colour = 0;
						break;
					case "Purple":
						colour = 1;
						break;
					case "Red":
						colour = 2;
						break;
					case "Gold":
						colour = 3;
						break;
					case "White":
						colour = 4;
						break;
					case "Green":
						colour = 5;
						break;
					}
					
					if(_BlockList[i, j].FreezerChk
					   || _BlockList[i, j].WebChk)
					{
						fixedCnt[colour]++;
					}
					else
					{
						ret1 = !(++movableCnt[colour] >= 3);
					}
				}
				
			}
		}
		
		// Otherwise two movable pieces plus enough fixed ones of the same colour also count. For
		// example, 2 movable Red and 1 frozen Red return false.
		if(ret1)
		{
			for(int c = 0; c < movableCnt.Length && ret1 ;++c)
			{
				ret1 = !( (movableCnt[c] + fixedCnt[c]) >= 3
				         && movableCnt[c] >= 2
				         && hasLine);
			}
		}
		
		return ret1;
	}
	
	/// <summary>
	/// Cascade step after each refill. Specials armed in the previous round are marked and fired,
	/// new matches are collected, and if anything was found another removal round starts.
	/// Otherwise, when a move still exists, the monsters get their attack check, the combo resets
	/// and input is re-enabled.
	/// </summary>
	private void BlockDestroyCheck()
	{
		DestroyListInit();
		
		/* 스페셜 블럭 체크 */
		int Special_cnt = 0;
		bool chk_special = false;
		// Every armed special gets code 1 and flickers. The NextDestroy passes below then fire its
		// square or line around it.
		for(int i = 0 ; i < 8 ; ++i)
		{
			for(int j = 0 ; j < 8 ; ++j)
			{
				switch(_BlockList[i, j]._Type._Type)
				{
				case BlockDestroyType.Special4_NextDestroy:
					if(!chk_special)
						chk_special = true;
					
					++Special_cnt;
					_DestroyList[i, j] = 1;
					_BlockList[i, j].BlockFlicker();
					break;
				case BlockDestroyType.Special5L_NextDestroy:
					if(!chk_special)
						chk_special = true;
					
					++Special_cnt;
					_DestroyList[i, j] = 1;
					_BlockList[i, j].BlockFlicker();
					break;
				}
			}
		}
		
		// Match groups found on the settled board also count as work for this round.
		Special_cnt += BlockDestroyCheck_Match();
		
		// Fires the armed specials marked above, using their NextDestroy type as the key.
		if(chk_special)
		{
			BlockDestroyCheck_Special4(_DestroyList, BlockDestroyType.Special4_NextDestroy);
			BlockDestroyCheck_Special5L(_DestroyList, BlockDestroyType.Special5L_NextDestroy);
		}
		
		// Any marked special or match starts another round, so cascades repeat until the board is
		// still.
		if(Special_cnt > 0)
		{
			StartCoroutine(BlockDestroy_RUN(true));
		}
		else
		{
			if(!NoMoreMatchCheck2())
			{
				MonsterInfo.obj.AttackCheck();
				PlayerInfo.obj.ComboInit();
				NOT_MOVE = false;
				CheckDebug("Block Destroy End : " + NOT_MOVE + " - " + Time.realtimeSinceStartup);
				_PASS = false;
			}
		}
	}
	
	/// <summary>
	/// Asks the match rules about every cell of each of the six colours. For each match found, it
	/// keeps one special per match, applies break-grade hits and merges the cells into
	/// _DestroyList. It then creates the earned specials and fires any Special4 or Special5L caught
	/// in the removals. Returns the number of matches found.
	/// </summary>
	private int BlockDestroyCheck_Match()
	{
		for(int i = 0; i < 8 ; ++i)
		{
			for(int j = 0; j < 8; ++j)
			{
				_SpecialChk[i, j] = 0;
			}
		}
		int ret = 0;
		SetTag();
		
		string chk_tagS;
		
		// Colours are taken from the _BlockS tags, in prefab order.
		for(int z = 0 ; z < 6; ++z)
		{
			chk_tagS = _BlockS[z].tag;
			for(int i = 0 ; i < 8 ; ++i)
			{
				for(int j = 0 ; j < 8 ; ++j)
				{
					if(chk_tagS == _BlockList[i, j].tag)
					{
						int [,] db = new int[8, 8];
						tmp_s.cnt = 0;
						tmp_s.type = Match.BlockMatchType.Not;
						tmp_s.x = i;
						tmp_s.y = j;
						tmp_s.tag = _BlockList[i, j].tag;
						// The match rules also write any earned special into _SpecialChk at its
						// cell.
						Match.sBlockMatch2 info = matchRuleWrapper.BlockDestroyCheck(tmp_s, db, _BlockList_Tag, _SpecialChk);
						
						if(info.type != Match.BlockMatchType.Not)
						{
							// Must run before the merge, because it decides which special cell is
							// kept.
							SpecialOverlap(i, j, db);
							BreakeGradeCheck(db);
							++ret;
							BlockDestroy_OR(db, db);
						}
					}
				}
			}
		}
		
		// Runs only when at least one match was found. Each cell with a pending special is removed
		// from _DestroyList and turned into that special.
		for(int i = 0 ; i < 8 && ret != 0; ++i)
		{
			for(int j = 0 ; j < 8 ; ++j)
			{
				if(_SpecialChk[i, j] > 0)
				{
					_DestroyList[i, j] = 0;
					BlockCreate(i, j, (BlockDestroyType)_SpecialChk[i, j]);
				}
			}
		}
		
		// Specials caught in this round's removals fire now.
		BlockDestroyCheck_Special4(_DestroyList, BlockDestroyType.Special4);
		BlockDestroyCheck_Special5L(_DestroyList, BlockDestroyType.Special5L);
		
		return ret;
	}
	
	/// <summary>
	/// Returns true when an orthogonal neighbour that is not marked in db carries the given tag.
	/// </summary>
	private bool CheckCross(int i, int j, int [,]db, string tag)
	{
		int tmp_i2 = i - 1;
		int tmp_i3 = i + 1;
		int tmp_j2 = j + 1;
		int tmp_j3 = j - 1;
		if(-1 < tmp_i2)
		{
			if(db[tmp_i2,j] == 0)
			{
				if(_BlockList[tmp_i2,j].tag == tag)
				{
					return true;
				}
			}
		}
		if(tmp_i3 < 8)
		{
			if(db[tmp_i3,j] == 0)
			{
				if(_BlockList[tmp_i3,j].tag == tag)
				{
					return true;
				}
			}
		}
		if(tmp_j2 < 8)
		{
			if(db[i, tmp_j2] == 0)
			{
				if(_BlockList[i, tmp_j2].tag == tag)
				{
					return true;
				}
			}
		}
		if(tmp_j3 > -1)
		{
			if(db[i, tmp_j3] == 0)
			{
				if(_BlockList[i, tmp_j3].tag == tag)
				{
					return true;
				}
			}
		}
		return false;
	}
	
	/* 자물쇠, 프리지어와 같이 발동하는 스페셜 체크*/
	private void SpecialOverlap(int x, int y, int[,] db)
	{
		// Keeps one special marker per match group. The higher BlockDestroyType value wins, so
		// Special5 (6) beats Special5L (5), which beats Special4 (4), and a tie is settled at
		// random. With 4 at (x, y) and 6 at (3, 5) in the same group, (x, y) is cleared and (3, 5)
		// is kept. When the cell at (x, y) is frozen, or locked and still showing its overlay, its
		// own marker is dropped and nothing else is compared.
		Block tmp = _BlockList[x, y];
		if(tmp.FreezerChk || (tmp.LockChk && (tmp.Overlay != null)))
		{
			_SpecialChk[x, y] = 0;
			return;
		}
		
		for(int index = 0 ; index < 8 ; ++index)
		{
			for(int index2 = 0 ; index2 < 8 ; ++index2)
			{
				if(db[index, index2] > 0
				   && _SpecialChk[x, y] > 0 && _SpecialChk[index, index2] > 0)
				{
					if(index == x && index2 == y)
						continue;
					
					if(_SpecialChk[x, y] > _SpecialChk[index, index2])
					{
						_SpecialChk[index, index2] = 0;
					}
					else if(_SpecialChk[x, y] < _SpecialChk[index, index2])
					{
						_SpecialChk[x, y] = 0;
						x = index;
						y = index2;
					}
					else
					{
						if(Random.Range(0, 2) == 0)
						{
							_SpecialChk[index, index2] = 0;
						}
						else
						{
							_SpecialChk[x, y] = 0;
							x = index;
							y = index2;
						}
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Tap-to-swap. The first tap stores the cell and shows the selection marker. The second tap
	/// swaps with an orthogonal neighbour, or with any of the eight surrounding cells when
	/// _8DIRECTION is on. Any other second tap only cancels the selection.
	/// </summary>
	public void HoldBlock(Block block)
	{
		
		if(HOLD)
		{
			
			// Tapping (3, 4) after (2, 3) gives a distance of (1, 1) with a total of 2, which is a
			// swap only in 8-direction mode. Tapping the same cell gives zero and cancels.
			Vector2 dist = hold_index - block._Index;
			dist.x = Mathf.Abs(dist.x);
			dist.y = Mathf.Abs(dist.y);
			int total = (int)(dist.x + dist.y);
			
			HOLD = false;
			tmp_select.SetActive(false);
			
			
			// In 8-direction mode a diagonal swap is allowed: each axis may differ by at most 1,
			// but not both by 0.
			if(_8DIRECTION)
			{
				if( dist != Vector2.zero && dist.x < 2 && dist.y < 2 )
				{
					NOT_MOVE = true;
					index = hold_index;
					index2 = block._Index;
					
					if(_BlockList[(int)index2.x, (int)index2.y]._Type._Drop != 0
					   && _BlockList[(int)index2.x, (int)index2.y].tag != "Blank")
					{
						BlockSwap_Data(index, index2);
						
					}
					else
					{
						NOT_MOVE = false;
					}
				}
			}
			else
			if(total == 1)
			{
				NOT_MOVE = true;
				index = hold_index;
				index2 = block._Index;
				
				if(_BlockList[(int)index2.x, (int)index2.y]._Type._Drop != 0
				   && _BlockList[(int)index2.x, (int)index2.y].tag != "Blank")
				{
					BlockSwap_Data(index, index2);
					
				}
				else
				{
					NOT_MOVE = false;
				}
			}
		}
		else
		{
			// The selection marker is created on first use and reused after that.
			HOLD = true;
			hold_index = block._Index;
			
			if(tmp_select == null)
			{
				tmp_select = (GameObject)Instantiate(_BlockS_Overlay_Select);
				tmp_select.transform.parent = transform;
				tmp_select.transform.localScale = Vector3.one;
				tmp_select.transform.localPosition = block.transform.localPosition;
			}
			else
			{
				tmp_select.transform.localPosition = block.transform.localPosition;
				tmp_select.SetActive(true);
				
			}
		}
	}

	/// <summary>
	/// Opens the pause panel only when the game is running with no continue dialog. The panel
	/// slides from _OptionPosStart toward _OptionPosMove while a darkened backdrop fades in to
	/// _AlphaMax. After the level ends, this only toggles the debug view.
	/// </summary>
	public void Click_Pause()
	{
		SoundManager.obj.World_ButtonClicked();
		
		// _ContinueView being non-null means the continue dialog is up, and then pausing is not
		// allowed.
		if( !PAUSE && _ContinueView == null && !END ) 
		{
			PAUSE = true;
			
			DEBUG_VIEW = DEBUG ? true : false;
			
			_OptionView = (GameObject)Instantiate(_Option.gameObject);
			_OptionView.transform.parent = _Opcion_parent.transform;
			_OptionView.transform.localPosition = _OptionPosStart;
			_OptionView.transform.localScale = Vector3.one;
			
			Ingame_Option op = _OptionView.GetComponent<Ingame_Option>();
			op._Parents = gameObject;
			op.CreateEffect(_Duration, _OptionPosMove);
			
			// Set on the prefab before it is copied, so the copy starts fully transparent before
			// fading in.
			_OptionBlackBoard.alpha = 0f;
			
			_OptionViewBlack = (GameObject)Instantiate(_OptionBlackBoard.gameObject);
			_OptionViewBlack.transform.parent = _Opcion_parent.transform;
			_OptionViewBlack.transform.localPosition = _OptionPosMove;
			_OptionViewBlack.transform.localScale = Vector3.one * (80f / 40f);
			
			TweenAlpha.Begin(_OptionViewBlack, _Duration, _AlphaMax);
		}
		else
		if( END )
		{
			DEBUG_VIEW = DEBUG ? true : false;
		}
	}
	
	/// <summary>
	/// Shows the help card and hides the pause panel. The card receives this object and the method
	/// name HelpEndMessage.
	/// </summary>
	public void Click_Help()
	{
		_HelpTmp = (GameObject)Instantiate(_Help);
		_HelpTmp.transform.parent = _Opcion_parent.transform;
		_HelpTmp.transform.localScale = Vector3.one;
		
		TipCard card = _HelpTmp.GetComponent<TipCard>();
		// HelpEndMessage brings the pause panel back.
		card.SetMessage(gameObject, "HelpEndMessage");
		
		_OptionView.GetComponent<Ingame_Option>().Hide(_Duration, _OptionPosMove);
	}
	/// <summary>
	/// Slides the pause panel back into view after help is closed.
	/// </summary>
	public void HelpEndMessage()
	{
		_OptionView.GetComponent<Ingame_Option>().View(_Duration, _OptionPosMove);
	}
	
	/// <summary>
	/// Slides the pause panel out, fades the backdrop out, destroys both after _Duration, and
	/// unpauses.
	/// </summary>
	private void Option_Resume()
	{
		_OptionView.GetComponent<Ingame_Option>().DestroyEffect(_Duration, _OptionPosStart);
		Destroy(_OptionView, _Duration);
		
		
		TweenAlpha.Begin(_OptionViewBlack, _Duration, 0f);
		Destroy(_OptionViewBlack, _Duration);
		
		PAUSE = false;
		
		DEBUG_VIEW = false;
	}

	/// <summary>
	/// Restarting costs one heart. With no hearts left it returns without closing the pause panel.
	/// </summary>
	private void Option_Restart()
	{
		if( MonoSingleton<MyPlayerInfo>.Instance.heartCount <= 0 )
		{
			return;
		}
		
		PAUSE = false;
		DEBUG_VIEW = false;
		
		MonoSingleton<MyPlayerInfo>.Instance.DecreaseHeartCount();
		
		Loading.Load( "Ingame", true );
	}
	
	/// <summary>
	/// Saves the play result through SetLevelEnd and loads the world map. It does this after the
	/// level has ended while HP is 0 or more, or at any time during play, when it also stops the
	/// recording. isSuccess is true only after a win.
	/// </summary>
	private void Option_Exit()
	{
		// In the first case the level has ended and HP is 0 or more.
		if(END && 0 <= PlayerInfo.obj._PlayerHP._Bar.valueCurrent )
		{
			PAUSE = false;
			DEBUG_VIEW = false;
			
			SoundManager.obj.Berserk_Stop2();
			
			UserData.LevelPlayedData data = new UserData.LevelPlayedData(0, 0, 0);
			data.SetPlayInfo(PlayerInfo._TotalScore, monsterKilled, playerKilled, puzzleMatched, bestCombo);
			
			// 던전 세이브
			MonoSingleton<MyPlayerInfo>.Instance.SetLevelEnd(isSuccess, data);
			
			
			Destroy(_everyPlay);
			
			Loading.Load("WorldMap", true);
		}
		else if( !END )
		{
			MonoSingleton<EveryplayController>.Instance.StopRecord();
			
			PAUSE = false;
			DEBUG_VIEW = false;
			SoundManager.obj.Berserk_Stop2();
			
			UserData.LevelPlayedData data = new UserData.LevelPlayedData(0, 0, 0);
			// 던전 세이브
			data.SetPlayInfo(PlayerInfo._TotalScore, monsterKilled, playerKilled, puzzleMatched, bestCombo);
			MonoSingleton<MyPlayerInfo>.Instance.SetLevelEnd(isSuccess, data);
			
			Destroy(_everyPlay);
			Loading.Load("WorldMap", true);
		}
	}
	
	/// <summary>
	/// Same as Option_Exit.
	/// </summary>
	private void Option_End()
	{
		Option_Exit();
	}
	
	/// <summary>
	/// Continue after a loss. It requires more than 1 diamond, spends 2, restores the player and
	/// music, and rebuilds the board from the layout when the loss came from a dead board. Without
	/// enough diamonds it opens the diamond shop.
	/// </summary>
	private void Option_Yes()
	{
		if( MonoSingleton<MyPlayerInfo>.Instance.diamond > 1 )
		{
			MonsterInfo.obj.AttackNotMoveSet();
			MonoSingleton<MyPlayerInfo>.Instance.SpendDiamond( 2 );
			MonsterManager.obj.GainItem_Set();
			Destroy(_ContinueView);
			Destroy(_PopUpCurrent);
			MonsterInfo.obj.AttackNotMoveDel();
			
			PlayerInfo.obj.Continue(0.5f);
			
			SoundManager.obj.BgmPlay(SoundManager.obj._LevelBgmName);
			
			// The rebuild keeps GameStart false so no random specials appear, then BlockDown
			// resolves the new board.
			if(NOMORE)
			{
				GameStart = false;
				
				for(int i = 0; i < 8; ++i)
				{
					for(int j = 0; j < 8; ++j)
					{
						_BlockList[i, j].gameObject.SetActive(false);
						// The cell is cleared so BlockCreate_init's suffix branch can fill it.
						_BlockList[i, j] = null;
						BlockCreate_init(i, j);
					}
				}
				
				GameStart = true;
				
				StartCoroutine(BlockDown(true));
			}
			
			END = false;
		}
		else
		{
			
			WindowUi_Shop shop = MonoSingleton<WindowList>.Instance.Show("ShopWindow", true) as WindowUi_Shop;
			if(shop != null)
			{
				shop.Init(ShopItemData.ItemType.Diamond);
				shop.onHideCompleted += OnHideShopWindow;
			}
		}
	}
	private void OnHideShopWindow(WindowUi windowUi)
	{
	}
	
	/// <summary>
	/// Replaces any current popup with popup number index. Callers use 0 at level start, 1 on a
	/// loss and 2 on a win.
	/// </summary>
	public void PopUpSet(int index)
	{
		if(_PopUpCurrent != null)
			Destroy(_PopUpCurrent);
		
		_PopUp.index = index;
		_PopUpCurrent = (GameObject)Instantiate(_PopUp.gameObject);
		_PopUpCurrent.transform.parent = _Opcion_parent.transform;
		_PopUpCurrent.transform.localPosition = _Pos;
		// The intro popup scales in from zero width with a bounce and starts the level music.
		if(index == 0)
		{
			SoundManager.obj.BgmPlay(SoundManager.obj._LevelBgmName);
			_PopUpCurrent.transform.localScale = new Vector3(0, 1, 0);
			TweenScale.Begin(_PopUpCurrent, 1f, Vector3.one).method = UITweener.Method.BounceIn;
		}
		else
			_PopUpCurrent.transform.localScale = Vector3.one;
	}
	
	/// <summary>
	/// Ends the level once. A win saves the clear and runs the HP bonus; a loss counts a player
	/// death and offers a continue.
	/// </summary>
	public void GameEnd(bool WIN)
	{
		// END is cleared again only by Option_Yes, so repeated calls while the level stays ended
		// are ignored.
		if(END) return;
		
		END = true;
		SoundManager.obj.BgmStop();
		SoundManager.obj.Sound_HpWarning_Stop();
		if( WIN )
		{
			isSuccess = true;
			StartCoroutine(WinEnd_Wait());
		}
		else
		{
			playerKilled++;
			StartCoroutine(Continue_Wait());
		}
	}
	
	private ItemType _Clear_Item;
	private int _Clear_Value = 0;
	
	/// <summary>
	/// Stores the reward for clearing this level, paid out on a win.
	/// </summary>
	public void ClearItem_Set(ItemType item, int value)
	{
		_Clear_Item = item;
		_Clear_Value = value; 
	}
	
	/// <summary>
	/// Pays the stored clear reward in gold, diamonds or hearts, but only when the level was won
	/// and an item is set.
	/// </summary>
	private void ClearItem_WinSet()
	{
		if(isSuccess && _Clear_Item != ItemType.None)
		{
			switch(_Clear_Item)
			{
			case ItemType.gold:
				MonoSingleton<MyPlayerInfo>.Instance.AddGold( _Clear_Value );
				break;
			case ItemType.diamond:
				MonoSingleton<MyPlayerInfo>.Instance.AddDiamond( _Clear_Value );
				break;
			case ItemType.heart:
				MonoSingleton<MyPlayerInfo>.Instance.AddHeart( _Clear_Value, false, "ClearItem_WinSet" );
				break;
			}
			MonsterManager.obj.GainItem_Set();
		}
	}
	
	/// <summary>
	/// Win sequence: records a full-HP clear, saves the clear data, and shows the win popup and OK
	/// panel after 1.5 seconds. It waits until the board has settled, converts remaining HP into
	/// score, then shows the reward chest and finishes the recording.
	/// </summary>
	private IEnumerator WinEnd_Wait()
	{
        if (PlayerInfo.obj._PlayerHP._Bar.valueMax == PlayerInfo.obj._PlayerHP._Bar.valueCurrent)
        {
            Debug.Log("Perpect Clear");
            GlobalPlayEvent.LevelClearWithFullHp();
        }

		// Saves under the same level file name that Start loaded.
		xml.LevelClearData_Save(MonoSingleton<MyPlayerInfo>.Instance.lastPlayedLevel == null ? _XML_name : MonoSingleton<MyPlayerInfo>.Instance.lastPlayedLevel.levelFileName);
		
		yield return new WaitForSeconds( 1.5f );
		
		{

			SoundManager.obj.Sound_Win();
			
			PopUpSet(2);
			
			GameObject tmp = (GameObject)Instantiate(_WinEffect);
			tmp.transform.localPosition = new Vector3(0, 0, -1);
			tmp = (GameObject)Instantiate(_OkBtn);
			tmp.transform.parent = _Opcion_parent.transform;
			tmp.transform.localPosition = Vector3.zero;
			tmp.transform.localScale = Vector3.one;
			tmp.transform.FindChild("OK").GetComponent<UIButtonMessage>().target = gameObject;
			
			
			int bonus_score = 0;
			UILabel hp_bonus = tmp.transform.FindChild("GainScore").GetComponent<UILabel>();
			hp_bonus.text = bonus_score.ToString();
			// The HP bonus waits until the board has finished resolving.
			while(NOT_MOVE)
			{
				yield return null;
			}
			int cnt= 0;
			// Drains one HP per step, adding _BonusRate each time, every 0.03 seconds until a tap.
			while(PlayerInfo.obj._PlayerHP.HP_Damage( 1 ) != 0 && !Input.GetMouseButtonDown(0))
			{
				bonus_score += _BonusRate;
				hp_bonus.text = bonus_score.ToString();
				PlayerInfo.obj.SetTargetScore( _BonusRate );
				// The tick sound plays on steps 0, 3, 6 and so on.
				if( cnt++ % 3 == 0 )
					SoundManager.obj.Sound_BonusScore();
				yield return new WaitForSeconds(0.03f);
			}
			// One more _BonusRate is added between the two drain loops.
			bonus_score += _BonusRate;
			hp_bonus.text = bonus_score.ToString();
			PlayerInfo.obj.SetTargetScore( _BonusRate );
			// A tap skips the animation: the remaining HP is drained in this frame with the same
			// bonus per point.
			while(PlayerInfo.obj._PlayerHP.HP_Damage( 1 ) != 0)
			{
				bonus_score += _BonusRate;
				hp_bonus.text = bonus_score.ToString();
				PlayerInfo.obj.SetTargetScore( _BonusRate );
			}
			
			tmp.transform.FindChild("Label").gameObject.SetActive(true);
			tmp.transform.FindChild("OK").gameObject.SetActive(true);
			
			// Shows the chest matching the clear reward, with its amount.
			switch(_Clear_Item)
			{
			case ItemType.gold:
				MonsterManager.obj.ClearItem("Epic_Chest_Gold", _Clear_Value);
				break;
			case ItemType.diamond:
				MonsterManager.obj.ClearItem("Epic_Chest_Diamond", _Clear_Value);
				break;
			case ItemType.heart:
				MonsterManager.obj.ClearItem("Epic_Chest_Heart", _Clear_Value);
				break;
			}
			
			tmp = (GameObject)Instantiate(_WinEffect);
			tmp.transform.localPosition = new Vector3(0, 0, -1);
			yield return new WaitForSeconds(1f);
		}
		
		// Shows the share button only when a recording was made.
		MonoSingleton<EveryplayController>.Instance.StopRecord();
		_everyPlayButton.SetActive(MonoSingleton<EveryplayController>.Instance.RECORD);
	}
	
	/// <summary>
	/// Loss sequence: after 1.5 seconds it hides the wait popup, plays the loss sound and shows the
	/// loss popup. One second later it opens the continue dialog with its timer. Click_Pause stays
	/// blocked while that dialog exists.
	/// </summary>
	private IEnumerator Continue_Wait()
	{
		yield return new WaitForSeconds( 1.5f );
		
		MonsterInfo.obj._PopupWait.SetActive(false);
		
		SoundManager.obj.Sound_Lose();
		MonsterInfo.obj.AttackNotMoveSet();
		
		
		PopUpSet(1);
		
		yield return new WaitForSeconds( 1f );
		
		// Kept in _ContinueView so Click_Pause can see the dialog is open and Option_Yes can
		// destroy it.
		_ContinueView = (GameObject)Instantiate(_Continue.gameObject);
		_ContinueView.transform.parent = _Opcion_parent.transform;
		_ContinueView.transform.localPosition = new Vector3(0, 135, -100);
		_ContinueView.transform.localScale = Vector3.one;
		
		_ContinueView.GetComponent<Ingame_Option>()._Parents = gameObject;
		
		PlayerInfo.obj.PlayerLose();
		_ContinueView.GetComponent<Ingame_Option>().SetTimer();
	}
	
	public Color _BlkNotActive;
	public Color _BlkActive;
}
