/*
 * Runs an 8 by 8 level editor grid. Start fills every cell with a blank block whose button sends
 * BlockTouch2, and a touch replaces that cell with the currently selected block through
 * BlockChange. OnGUI draws a name field and buttons that write the grid through LevelXML or load
 * one back, which destroys all blocks, calls LevelXML and rebuilds the grid from the tags in
 * _BlockList_read. A static log collects messages while debugging is on.
 */
using UnityEngine;
using System;

public class LevelManager : MonoBehaviour {

	public static string debug = "";
	
	//Block
	public GameObject[,] _BlockList = new GameObject[_MaxRow,_MaxCol];
	public string [,] _BlockList_read = new string[_MaxRow, _MaxCol];
	private static int _MaxRow = 8;
	private static int _MaxCol = 8;
	
	public string _XML_name;
	private string _MissonTitle;
	private int[] _TargetScore;
	private int _RatioBlue;
    private int _RatioGold;
    private int _RatioGreen;
    private int _RatioPurple;
    private int _RatioRed;
    private int _RatioWhite;
	
	public GameObject[] _BlockS;
	public GameObject _BlockS_Blank;
	public Vector2 _BlockPoint_Start;
	public Vector2 _BlockPoint_End;
	public GameObject _Current_Select_Block;
	
	public static LevelManager obj;
	
	/// <summary>
	/// Copied into the static DEBUG flag in Start, which gates CheckDebug and the on-screen log.
	/// </summary>
	public bool DEBUT_START;
	private static bool DEBUG;
	private Rect _DebugRect;
	private LevelXML xml;
	
	private Vector3 tmp_start = new Vector3();
	private Vector3 tmp_end = new Vector3();
	
	// Use this for initialization
	void Awake () {
		obj = this;
	}
	void Start () {
		GameStart_BlockSort();
		DEBUG = DEBUT_START;
		_DebugRect = new Rect(0, 0, Screen.width*0.3f, Screen.height*0.25f);
		xml = new LevelXML();
	}
	void Update()
	{
		if( Input.GetKeyDown(KeyCode.S) )
		{
			Application.CaptureScreenshot(DateTime.Now.ToString("yyyy_MM_dd-HH_mm_ss") + ".png");	
		}	
	}
	private void GameStart_BlockSort()
	{
		for(int i = 0; i < _MaxRow; i++){
			for(int j = 0; j <_MaxCol; j++){
				tmp_start.z= -10f;
				tmp_end.x = _BlockPoint_Start.x + 128*i;
				// j counts rows upward: j = 0 sits 896 below the start point and j = 7 at it,
				// while i steps 128 to the right.
				tmp_end.y = _BlockPoint_Start.y - 128*(7-j);
				tmp_end.z= -10f;
				
				GameObject _Temp_block = Instantiate(_BlockS_Blank) as GameObject;
				_Temp_block.transform.parent = gameObject.transform;
				_Temp_block.transform.localPosition = tmp_end;
				_Temp_block.transform.localScale = new Vector3(1,1,1);
				
				_BlockList[i,j] = _Temp_block;
				_BlockList[i,j].GetComponent<UI_Block>()._Index.x = i;
				_BlockList[i,j].GetComponent<UI_Block>()._Index.y = j;
				_Temp_block.GetComponent<UIButtonMessage>().functionName = "BlockTouch2";
			}
		}
	}
	
	private void GameStart_BlockSort_load()
	{
		
		for(int i = 0; i < _MaxRow; i++){
			for(int j = 0; j <_MaxCol; j++){
				tmp_start.z= -10f;
				tmp_end.x = _BlockPoint_Start.x + 128*i;
				tmp_end.y = _BlockPoint_Start.y - 128*(7-j);
				tmp_end.z= -10f;
				
				int k = 0;
				for(; k < _BlockS.Length; k++)
				{
					// Cells are matched to prefabs by tag; a read value matching no prefab tag
					// falls through to a blank block.
					if(_BlockS[k].tag == _BlockList_read[i,j])
					{
						break;
					}
				}
				if(k < _BlockS.Length)
				{
					GameObject _Temp_block = Instantiate(_BlockS[k]) as GameObject;
					_Temp_block.transform.parent = gameObject.transform;
					_Temp_block.transform.localPosition = tmp_end;
					_Temp_block.transform.localScale = new Vector3(1,1,1);
					
					_BlockList[i,j] = _Temp_block;
					_BlockList[i,j].GetComponent<UI_Block>()._Index.x = i;
					_BlockList[i,j].GetComponent<UI_Block>()._Index.y = j;
					_Temp_block.GetComponent<UIButtonMessage>().functionName = "BlockTouch2";
				}else{
					GameObject _Temp_block = Instantiate(_BlockS_Blank) as GameObject;
					_Temp_block.transform.parent = gameObject.transform;
					_Temp_block.transform.localPosition = tmp_end;
					_Temp_block.transform.localScale = new Vector3(1,1,1);
					
					_BlockList[i,j] = _Temp_block;
					_BlockList[i,j].GetComponent<UI_Block>()._Index.x = i;
					_BlockList[i,j].GetComponent<UI_Block>()._Index.y = j;
					_Temp_block.GetComponent<UIButtonMessage>().functionName = "BlockTouch2";
				}
			}
		}
	}
	
	void BlockDestroyAll(){
		for(int i = 0; i < _MaxRow; i++){
			for(int j = 0; j <_MaxCol; j++){
				// Runs before a load so the rebuilt grid does not pile on top of the old blocks.
				Destroy(_BlockList[i,j].gameObject);
			}
		}
	}
	
	void OnGUI()
	{
		if( DEBUG )
		{
			// Clears the log once it passes 3000 characters, since CheckDebug keeps prepending
			// messages.
			if(debug.Length > 3000)
			{
				debug = "";
			}
		
			GUI.TextArea(_DebugRect, debug);
		}
		_XML_name = GUI.TextField(new Rect(0, Screen.height*0.3f, 100, 20), _XML_name, 25);
		if(GUI.Button(new Rect(0, Screen.height*0.25f, 100, 20), "Creator XML")){
			xml.LevelData_Write(_XML_name, this);
		}
		if(GUI.Button(new Rect(110, Screen.height*0.25f, 100, 20), "Load XML")){
			BlockDestroyAll();
			// LevelData_set runs between the destroy and the rebuild, and the rebuild reads
			// _BlockList_read.
			xml.LevelData_set(_XML_name, this);
			GameStart_BlockSort_load();
		}
	}
	
	public static void CheckDebug(string str)
	{
		if( DEBUG )
		{
			debug = str + "\n" + debug;
		}
	}
	
	public void BlockChange(UI_Block sel){
		Vector2 index = sel._Index;
		Destroy(_BlockList[(int)index.x,(int)index.y].gameObject);
		
		// Same position formula as the initial layout, so the new block lands in the destroyed
		// block's place.
		tmp_end.x = _BlockPoint_Start.x + 128*((int)index.x);
		tmp_end.y = _BlockPoint_Start.y - 128*(7- ((int)index.y));
		tmp_end.z= -10f;
		GameObject _Temp_block = Instantiate(_Current_Select_Block) as GameObject;
		_Temp_block.transform.parent = gameObject.transform;
		_Temp_block.transform.localPosition = tmp_end;
		_Temp_block.transform.localScale = new Vector3(1,1,1);
		
		_BlockList[(int)index.x,(int)index.y] = _Temp_block;
		// The new block takes over the cell's index so its own touches map back to this cell.
		_BlockList[(int)index.x,(int)index.y].GetComponent<UI_Block>()._Index = index;
		_Temp_block.GetComponent<UIButtonMessage>().functionName = "BlockTouch2";
	}
}
