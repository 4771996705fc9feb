/*
 * Runs one cell of the puzzle board. It turns a mouse drag into a swap request to BlockManager. It
 * applies hits, which remove lock, web and freezer overlays or lower the block's break grade until
 * it shrinks and hides. It also plays its queued falling moves. MoveSet puts each move into
 * _List_MovePos and MoveEnd starts the next one as the last finishes, while BlockManager._WaitCnt
 * counts the moves still pending. The static _TOUCH flag is shared by all blocks, so only one
 * block follows a drag at a time.
 */
using UnityEngine;
using System.Collections;

public class Block : MonoBehaviour {
	public Vector2 _Index;
	public Vector3 _Origin = new Vector3();
	public GameObject _DestroyEffect; 
	public GameObject Overlay; 
	public enum BlockMove{Not,Left,Right,Up,Down}

	[System.Serializable]
	public class BlockType{
		public int _Id;
		public int _Swap;
		public int _Drop;
		public int _Break;
		public int _BreakGrade;
		public BlockManager.BlockMaterial _Material;
		public BlockManager.BlockDestroyType _Type;
		public int _BreakScore;
	}
	
	public BlockType _Type;
	public UISprite _BlockSprite;
	
	Vector3 _TouchPos = new Vector3(0,0,0);
	Vector2 _TouchDirection = new Vector2(0,0);
	/// <summary>
	/// Drag distance in screen pixels that counts as a swap; Start rescales it to the screen
	/// height.
	/// </summary>
	int _MinMove = 128;
	/// <summary>
	/// Half of _MinMove; in 8-direction mode, a second axis dragged further than this makes the
	/// swap diagonal.
	/// </summary>
	float min = 0f;
	
	public bool EFFOTHER=false;
	public GameObject _OtherEffect;
	
	BlockMove _BlockMove = BlockMove.Not;
	Vector3 _EffOther_Pos = new Vector3(0,100,-80);

	public static bool _TOUCH = false;
	Vector3 _TouchPoint = new Vector3(0,0,0);
	
	/// <summary>
	/// Seconds that effects live, and the delay before Hide deactivates a destroyed block.
	/// </summary>
	static float _DestroyTime = 1.0f;

	
	GameObject tmp;
	GameObject tmp2;
	public GameObject Item;
	Vector3 _ItemPos = new Vector3(0,0,-30);
	GameObject ov4;
	GameObject ov5l;
	
	public GameObject Lock;
	public bool LockChk = false;
	public GameObject Web;
	public bool WebChk = false;
	public GameObject Freezer;
	public bool FreezerChk = false;
	/// <summary>
	/// Hits the freezer takes before it is removed; also the last character of the freezer sprite
	/// name.
	/// </summary>
	int _FreezerGrade = 0;
	public GameObject Target;
	Vector3 _TargetPos = new Vector3(0,0,-15);
	
	//Blink 관련.

	bool FLICKER=false;
	
	/// <summary>
	/// Fixed queue of pending moves. The slot after the newest entry holds pixel -1 as an end
	/// marker, so at most 29 moves fit.
	/// </summary>
	public MovePos[] _List_MovePos;
	/// <summary>
	/// Slot where MoveSet writes next; 0 means no move is running.
	/// </summary>
	int _Index_MovePos =0;
	int _Index_Cur = 0;
	float setDelay = 0f;
	
	public GameObject _Arrow;
	
	/// <summary>
	/// One queued move. pixel picks its kind: 0 is a plain fall, -10 a bounce tween, -1 the end
	/// marker, and any other value an overshoot depth. Start_Y and Travel_Range are filled in when
	/// the move starts.
	/// </summary>
	public struct MovePos{
		public Vector3 Pos;
		public float pixel;
		public float Duration;
		public AnimationCurve Curve;
		public float Travel_Range;
		public float Acc;
		public float Start_Y;
		public bool diagonal;
	};

	float alpha = 1;
	Vector3 mark_pos = new Vector3();

	void Awake () {
		_List_MovePos = new MovePos[30];
		_BlockSprite = gameObject.transform.FindChild("Background").GetComponent<UISprite>();
	}
	
	// Use this for initialization
	void Start () {
		_Origin = transform.localPosition;
		// For example, with BlockManager._MinMove at 128 on a screen 990 pixels high this gives
		// 64, and min becomes 32.
		_MinMove = (int)(BlockManager._MinMove*Screen.height/1980f);
		min = _MinMove*0.5f;
		FLICKER = false;
		
		_BlockSprite.gameObject.SetActive(true);

		if(Target != null)
			Target.SetActive(false);
	}


	/// <summary>
	/// Runs every frame while this block owns the drag. If the button is released before any move,
	/// the block goes to HoldBlock. Otherwise the offset from the press point becomes a one-cell
	/// step, and BlockSwap swaps with the neighbour at _Index plus that step.
	/// </summary>
	IEnumerator TouchBlock() {
		while(_TOUCH) {
			yield return null;
			
			if(Input.GetMouseButtonUp(0)) {
				if(_BlockMove==BlockMove.Not)
					BlockManager.obj.HoldBlock(this);
				_TOUCH=false;
			}
			else if(!BlockManager.HOLD) {
				
				if(!BlockManager._8DIRECTION){
					Vector2 tmp = Vector2.zero;
					_TouchPos = Input.mousePosition - _TouchPoint;
					
					_TouchDirection.x = Mathf.Abs((int)_TouchPos.x);
					_TouchDirection.y = Mathf.Abs((int)_TouchPos.y);
					
					// Only the larger axis counts, and equal sizes give no step. For example, with
					// _MinMove 64 an offset of (20,-90) gives the step (0,-1).
					if(_TouchDirection.x<_TouchDirection.y) {
						_TouchPos.x = 0;
						
						if(_TouchPos.y<0&& _TouchDirection.y>_MinMove) {
							tmp.y = -1;
						}
						else if(_TouchPos.y>0 && _TouchDirection.y>_MinMove) {
							tmp.y = 1;
						}
						else {
							tmp.y = 0;
						}
					}
					else if(_TouchDirection.x>_TouchDirection.y) {
						_TouchPos.y = 0;
						
						if(_TouchPos.x<0&& _TouchDirection.x>_MinMove) {
							tmp.x = -1;
						}
						else if(_TouchPos.x>0 && _TouchDirection.x>_MinMove) {
							tmp.x = 1;
						}
						else {
							tmp.x = 0;
						}
					}

					// Clearing _TOUCH ends this loop, so another block can start a drag.
					if(tmp != Vector2.zero) {
						_TOUCH = false;
						BlockManager.obj.BlockSwap(_Index,_Index+tmp);
					}
				
				}
				else {
					Vector2 tmp = Vector2.zero;
					_TouchPos = Input.mousePosition - _TouchPoint;
					_TouchDirection.x = Mathf.Abs((int)_TouchPos.x);
					_TouchDirection.y = Mathf.Abs((int)_TouchPos.y);

					// The -1 values only record that some axis passed _MinMove; the sign tests
					// below overwrite them.
					if(_TouchDirection.y>_MinMove) {
						tmp.y = -1;
					}
					if(_TouchDirection.x>_MinMove) {
						tmp.x = -1;
					}
					
					// Each axis beyond min gets its own sign, so a diagonal needs a full move on
					// one axis and half as much on the other. With _MinMove 64 and min 32, an
					// offset of (100,-40) gives (1,-1), but (100,-20) gives (1,0).
					if(tmp != Vector2.zero) {
						if(_TouchPos.y<0 && _TouchDirection.y>min) {
							tmp.y = -1;
						}
						else if(_TouchPos.y>0 && _TouchDirection.y>min) {
							tmp.y = 1;
						}

						if(_TouchPos.x<0 && _TouchDirection.x>min) {
							tmp.x = -1;
						}
						else if(_TouchPos.x>0 && _TouchDirection.x>min) {
							tmp.x = 1;
						}

						_TOUCH = false;
						BlockManager.obj.BlockSwap(_Index,_Index+tmp);
					}
				}
			}
		}
	}
	
	void BlockTouch() {
		// Touches are ignored on blank cells, while paused, during a monster attack or hit, and
		// after the stage ends.
		if(gameObject.tag=="Blank" || BlockManager.PAUSE || MonsterManager.MONSTER_ATK || MonsterManager._MONSTER_HIT || BlockManager.END)
			return;
		
		if(_BlockSprite.transform.localScale.x == 0)
			Debug.Log(gameObject.tag+" : Block Setting Error");
		
		if(BlockManager.HOLD) {
			BlockManager.obj.HoldBlock(this);
		}
		
		// A drag starts only on a swappable block, and only when no other block holds the shared
		// _TOUCH flag.
		if(!BlockManager.NOT_MOVE && _Type._Swap == 1 && !_TOUCH) {
			_TOUCH = true;
			_BlockMove = BlockMove.Not;
			_TouchPoint = Input.mousePosition;
			StartCoroutine(TouchBlock());
		}
	}

	/// <summary>
	/// Applies one hit. eff is the destroy effect, eff_obj is the obstacle effect or null, and
	/// All_DESTROY decides whether a block whose grade reaches zero is removed or only loses its
	/// target mark. A lock, web or freezer takes the hit before the block's own grade does.
	/// </summary>
	public void BlockDestroy(GameObject eff,GameObject eff_obj, bool All_DESTROY) {
		// Normal effects do nothing to blocks whose destroy type is Not.
		if(eff.tag=="Normal" && _Type._Type==BlockManager.BlockDestroyType.Not)
			return;
		// Normal hits on BrakeGrade blocks skip the destroy effect; any other hit ends a flicker
		// and shows the sprite.
		if(!(eff.tag=="Normal" && _Type._Type==BlockManager.BlockDestroyType.BrakeGrade)) {
			//What!??(소멸시의 블록이미지 보이기)
			FLICKER = false;
			_BlockSprite.gameObject.SetActive(true);

			//특수블록은 해당 오브젝트를 생성해서 플레이해준다.
			if(eff == BlockManager.obj._DestroyEffect_Normal) {
				BlockManager.obj.EffNormalPlay(transform.localPosition);
			}
			else if(eff == BlockManager.obj._DestroyEffect_Special4) {
				BlockManager.obj.EffSpecial4Play(transform.localPosition);
			}
			else if(eff == BlockManager.obj._DestroyEffect_Special5L) {
				BlockManager.obj.EffSpecial5LPlay(transform.localPosition);
			}
			else if(eff == BlockManager.obj._DestroyEffect_Special5 || eff==BlockManager.obj._DestroyEffect_Special4_Base) {
				BlockManager.obj.EffSpecial5Play(transform.localPosition);
				
			}
			else {
				tmp = Instantiate(eff) as GameObject;
				tmp.transform.parent = BlockManager.obj.transform;
				tmp.transform.localPosition = transform.transform.localPosition;
				tmp.transform.localScale = Vector3.one;
				Destroy(tmp,_DestroyTime);
			}
		}

		if(gameObject.tag=="Blank")
			return;
		
		if(eff_obj!=null) {
			Destroy(tmp2,_DestroyTime);
			
			if(eff_obj==BlockManager.obj._DestroyEffect_Wood) {
				SoundManager.obj.Sound_ObjWood();
				BlockManager.obj.EffWoodPlay(transform.localPosition);
				
			}
			if(eff_obj==BlockManager.obj._DestroyEffect_Stone) {
				SoundManager.obj.Sound_ObjStone();
				BlockManager.obj.EffStonePlay(transform.localPosition);
			}
			else if(eff_obj==BlockManager.obj._DestroyEffect_Locker) {
				SoundManager.obj.Sound_ObjLocker();
				BlockManager.obj.EffLockPlay(transform.localPosition);
			}
			else if(eff_obj==BlockManager.obj._DestroyEffect_Freezer) {
				SoundManager.obj.Sound_ObjFreezer();
				BlockManager.obj.EffFreezerPlay(transform.localPosition);
			}
			else if(eff_obj==BlockManager.obj._DestroyEffect_Web) {
				SoundManager.obj.Sound_ObjWeb();
				BlockManager.obj.EffWebPlay(transform.localPosition);
			}
			else if(eff_obj==BlockManager.obj._DestroyEffect_Ice) {
				SoundManager.obj.Sound_ObjIce();
				BlockManager.obj.EffIcePlay(transform.localPosition);
			}


		}
		// An obstacle takes the hit: this cell of _DestroyList is set to 0, and the overlay is
		// removed or weakened while the block keeps its own grade.
		if(LockChk) {
			_Type._BreakScore = 0;
			BlockManager.obj._DestroyList[(int)_Index.x,(int)_Index.y] =0;
			DelTarget();
			DelLock(null);
		}
		else if(WebChk) {
			BlockManager.obj._DestroyList[(int)_Index.x,(int)_Index.y] =0;
			DelTarget();
			DelWeb(null);
		}
		else if(FreezerChk) {
			BlockManager.obj._DestroyList[(int)_Index.x,(int)_Index.y] =0;
			// A freezer at grade 2 drops to 1, and its sprite name now ends in 1; the next hit
			// takes it to 0 and removes it.
			if(--_FreezerGrade<=0) {
				DelTarget();
				DelFreezer(null);
			}
			else {
				string spriteName = Freezer.gameObject.GetComponent<UISprite>().spriteName;
				spriteName = spriteName.Substring(0,spriteName.Length-1);
				Freezer.gameObject.GetComponent<UISprite>().spriteName = spriteName+_FreezerGrade;
				DelTarget();
			}
		}
		else if(--_Type._BreakGrade<=0) {
			if(EFFOTHER) {
				// The extra effect rises to _EffOther_Pos over half of _DestroyTime, fades over
				// the second half and is destroyed at 1.2 times _DestroyTime.
				tmp2 = Instantiate(_OtherEffect) as GameObject;
				tmp2.transform.parent = transform;
				tmp2.transform.localPosition = Vector3.zero;
				tmp2.transform.localScale = Vector3.one;
				TweenPosition.Begin(tmp2,_DestroyTime*0.5f,_EffOther_Pos);
				TweenAlpha.Begin(tmp2,_DestroyTime*0.5f,0).delay = _DestroyTime*0.5f;
				Destroy(tmp2,_DestroyTime*1.2f);
				
				if(gameObject.tag == "Red") {
					SoundManager.obj.Sound_Potion();
				}
			}
			if(All_DESTROY) {
				// Shrinks the sprite and reports the removal for combos, deferred when the effect
				// is the normal one. Then it drops the item overlay and hides the object after
				// _DestroyTime.
				TweenScale.Begin(_BlockSprite.gameObject,BlockManager._WaitTime*0.5f,Vector3.zero);
				if(_Type._Type!=BlockManager.BlockDestroyType.BrakeGrade && gameObject.tag!="Blank") {
					if(eff == BlockManager.obj._DestroyEffect_Normal) {
						PlayerInfo.obj.ComboCheckWait(gameObject.tag,transform.localPosition);
					}
					else {
						PlayerInfo.obj.ComboCheck(gameObject.tag,transform.localPosition,0f);
					}
				}
				if(Overlay!=null) {
					Overlay.SetActive(false);
					Overlay = null;
				}
				StartCoroutine(Hide());
			}
			else {
				DelTarget();
			}
		}
		else {
			// Hits remain: the last character of the sprite name is replaced by the grade left, so
			// a name ending in 3 ends in 2 after a hit.
			string spriteName = _BlockSprite.spriteName;
			spriteName = spriteName.Substring(0,spriteName.Length-1);
			DelTarget();
			Destroy(tmp,_DestroyTime);
			_BlockSprite.spriteName = spriteName+_Type._BreakGrade;
		}
	}
	/// <summary>
	/// Waits out _DestroyTime so the shrink tween and effects can play before the object turns off.
	/// </summary>
	IEnumerator Hide() {
		yield return new WaitForSeconds(_DestroyTime);
		gameObject.SetActive(false);
	}
	

	/// <summary>
	/// Replaces any earlier item overlay with a new copy of eff and sets the destroy type that
	/// later hits test.
	/// </summary>
	public void SetItem(GameObject eff, BlockManager.BlockDestroyType type) {
		if(Overlay!=null) {
			Overlay.SetActive(false);
			Overlay = null;
		}

		Overlay = Instantiate(eff) as GameObject;
		Overlay.transform.parent = transform;
		Overlay.transform.localScale = Vector3.one;
		Overlay.transform.localPosition = _ItemPos;
		_Type._Type = type;
	}

	/// <summary>
	/// Creates the lock overlay once, hidden, for SetLock to show.
	/// </summary>
	void LockSetting() {
		if(Lock==null) {
			Lock = Instantiate(BlockManager.obj._BlockS_Overlay_Lock) as GameObject;
			Lock.transform.parent = gameObject.transform;
			Lock.transform.localPosition = new Vector3(0,0,0);
			Lock.transform.localScale = new Vector3(1,1,1);
			Lock.SetActive(false);
			LockChk = false;
		}
	}

	/// <summary>
	/// While locked, _BreakScore is 5, and the next hit only removes the lock and sets the score to
	/// 0.
	/// </summary>
	public void SetLock(GameObject locktype) {
		if(Lock==null)
			LockSetting();

		DelTarget();
	
		_Type._BreakScore = 5;
		Lock.SetActive(true);
		LockChk = true;
	}
	
	public void DelLock(GameObject eff) {
		if(Lock != null) {
			if(eff!=null) {
				tmp2 = Instantiate(eff) as GameObject;
				tmp2.transform.parent = transform;
				tmp2.transform.localPosition = Vector3.zero;
				tmp2.transform.localScale = Vector3.one;
			}
			_Type._BreakScore = 0;
			Lock.SetActive(false);
			LockChk = false;
		}
	}
	
	void WebSetting(GameObject type) {
		if(Web==null) {
			Web = Instantiate(type) as GameObject;
			Web.transform.parent = gameObject.transform;
			Web.transform.localPosition = new Vector3(0,0,0);
			Web.transform.localScale = new Vector3(1,1,1);
			Web.SetActive(false);
			WebChk = false;
		}
	}
	
	/// <summary>
	/// A web stops swapping and falling until DelWeb runs. Grade only picks the sprite, since one
	/// hit in BlockDestroy removes the web.
	/// </summary>
	public void SetWeb(GameObject type,int Grade) {
		if(Web==null)
			WebSetting(type);
			
		DelTarget();
		string spriteName = Web.gameObject.GetComponent<UISprite>().spriteName;
		spriteName = spriteName.Substring(0,spriteName.Length-1);
		Web.gameObject.GetComponent<UISprite>().spriteName = spriteName+Grade;
		
		_Type._Swap = 0;
		_Type._Drop = 0;
		
		_Type._BreakScore = 7;
		Web.SetActive(true);
		WebChk = true;
	}
	
	/// <summary>
	/// Sets _Swap and _Drop back to 1, not to whatever values they had before the web.
	/// </summary>
	public void DelWeb(GameObject eff) {
		if(Web != null) {
			if(eff!=null) {
				tmp2 = Instantiate(eff) as GameObject;
				tmp2.transform.parent = transform;
				tmp2.transform.localPosition = Vector3.zero;
				tmp2.transform.localScale = Vector3.one;
			}
			_Type._Swap = 1;
			_Type._Drop = 1;
			_Type._BreakScore = 0;
			Web.SetActive(false);
			WebChk = false;
		}
	}
	void FreezerSetting(GameObject type) {
		if(Freezer==null) {
			Freezer = Instantiate(type) as GameObject;
			Freezer.transform.parent = gameObject.transform;
			Freezer.transform.localPosition = new Vector3(0,0,0);
			Freezer.transform.localScale = new Vector3(1,1,1);
			Freezer.SetActive(false);
			FreezerChk = false;
		}
	}
	
	/// <summary>
	/// A freezer stops swapping and falling and takes Grade hits, counted in _FreezerGrade, before
	/// it is removed.
	/// </summary>
	public void SetFreezer(GameObject type,int Grade) {
		if(Freezer==null)
			FreezerSetting(type);
			
		DelTarget();
		string spriteName = Freezer.gameObject.GetComponent<UISprite>().spriteName;
		spriteName = spriteName.Substring(0,spriteName.Length-1);
		Freezer.gameObject.GetComponent<UISprite>().spriteName = spriteName+Grade;
		
		_FreezerGrade = Grade;
		
		_Type._Swap = 0;
		_Type._Drop = 0;
		
		_Type._BreakScore = 7;
		Freezer.SetActive(true);
		FreezerChk = true;
	}
	
	public void DelFreezer(GameObject eff) {
		if(Freezer != null) {
			if(eff!=null) {
				tmp2 = Instantiate(eff) as GameObject;
				tmp2.transform.parent = transform;
				tmp2.transform.localPosition = Vector3.zero;
				tmp2.transform.localScale = Vector3.one;
			}
			_Type._Swap = 1;
			_Type._Drop = 1;
			_Type._BreakScore = 0;
			Freezer.SetActive(false);
			FreezerChk = false;
		}
	}

	/// <summary>
	/// Creates the target mark on first use and only reactivates it after that; DelTarget hides it
	/// without destroying it.
	/// </summary>
	public void SetTarget(GameObject eff) {
		if(Target==null) {
			Target = Instantiate(eff) as GameObject;
			Target.transform.parent = transform;
			Target.transform.localPosition = _TargetPos;
			Target.transform.localScale = Vector3.one;
		}
		else {
			Target.SetActive(true);
		}
	}
	
	public void DelTarget() {
		if(Target!=null) {
			Target.SetActive(false);
		}
	}

	public void BlockFlicker() {
		if(_Type._Break==1) {
			StartCoroutine(BlinkSet());
		}
	}

	/// <summary>
	/// Toggles the sprite every 0.1 seconds until FLICKER is cleared (BlockDestroy does this), then
	/// leaves it visible.
	/// </summary>
	IEnumerator BlinkSet() {
		FLICKER = true;
		while(FLICKER) {
			_BlockSprite.gameObject.SetActive(_BlockSprite.gameObject.activeInHierarchy?false:true);
			yield return new WaitForSeconds(0.1f);
		}
		_BlockSprite.gameObject.SetActive(true);
	}

	/// <summary>
	/// Blinks by alpha: each finished 0.1-second tween calls EndEvent again and flips alpha between
	/// 1 and 0, until FLICKER is false.
	/// </summary>
	void EndEvent() {
		if(FLICKER) {
			alpha = alpha==1?0:1;
			TweenAlpha tweener = TweenAlpha.Begin(_BlockSprite.gameObject,0.1f,alpha);
			tweener.eventReceiver = gameObject;
			tweener.callWhenFinished = "EndEvent";
		}
	}

	//Use Move(newer)
	IEnumerator Acceleration(MovePos movePos) {
		// Base step per frame, where negative means down: Travel_Range spread over
		// Duration/deltaTime frames. For example, 256 units over 0.5 s at 0.02 s a frame gives
		// -10.24 per frame.
		float move = -(movePos.Travel_Range/(movePos.Duration/Time.deltaTime));
		float t = 0;
		
		Vector3 v = Vector3.zero;

		while(transform.localPosition.y > movePos.Pos.y-movePos.pixel) {
			move = -(movePos.Travel_Range/(movePos.Duration/Time.deltaTime));
			// Adds Acc times a factor that starts at 2 and grows by one for every 128 units
			// already fallen.
			t = move + (movePos.Acc*(int)(((movePos.Start_Y-transform.localPosition.y)/128)+2));
			yield return null;
			
			//블럭이 가속도에 의해서 내려가면서 최종 pos보다 낮게 도착할 경우 pos조정.
			if(t+transform.localPosition.y < movePos.Pos.y-movePos.pixel) {
				v.y = (movePos.pixel)*(int)(((movePos.Start_Y-transform.localPosition.y)/128)+1);
				transform.localPosition = movePos.Pos - v;
				break;
			}
			transform.localPosition += new Vector3(0,t,0);
		}

		// pixel 0 is a plain fall, so the block snaps to the target and finishes.
		if(movePos.pixel == 0) {
			transform.localPosition = movePos.Pos;
			MoveEnd();
		}

		else {

			// Otherwise the block rises by the size of the last base step each frame until it is
			// above the target, then snaps to it, which makes the bounce.
			while(transform.localPosition.y <= movePos.Pos.y) {
				yield return null;
				t = move;
				transform.localPosition -= new Vector3(0,t,0);
			}

			transform.localPosition = movePos.Pos;
			MoveEnd();
		}

	}
	/// <summary>
	/// Queues a move and raises BlockManager._WaitCnt, which MoveEnd lowers as each move finishes.
	/// Only the first move starts at once; MoveEnd starts the rest in order.
	/// </summary>
	public void MoveSet(Vector3 pos ,float delay,float pixel,float acc,bool diagonal) {
		BlockManager._WaitCnt++;
		_List_MovePos[_Index_MovePos].Duration = delay;
		_List_MovePos[_Index_MovePos].pixel = pixel;
		_List_MovePos[_Index_MovePos].Pos = pos;
		_List_MovePos[_Index_MovePos].Acc = acc;
		_List_MovePos[_Index_MovePos].diagonal = diagonal;
		
		_List_MovePos[_Index_MovePos+1].pixel = -1; //end

		if(_Index_MovePos == 0) {
			if(diagonal) { //Itemblock
				Move2(_List_MovePos[_Index_Cur]);
			}
			else if(pixel == 0) {//Move
				Move(_List_MovePos[_Index_Cur]);
			}
			else if(pixel == -10) {//fix Bouce
				TweenPosition tweener = TweenPosition.Begin(gameObject,_List_MovePos[_Index_Cur].Duration,_List_MovePos[_Index_Cur].Pos);
				tweener.method = UITweener.Method.BounceIn;
				tweener.eventReceiver = gameObject;
				tweener.callWhenFinished = "MoveEnd";
				Destroy(tweener,_List_MovePos[_Index_Cur].Duration*1.2f);
			}
			else {//bouce
				BounceMove(_List_MovePos[_Index_Cur]);
			}
		}
		_Index_MovePos++;
	}

	/// <summary>
	/// Called when a move finishes, from Acceleration or as a tween callback. It starts the next
	/// slot, or resets both indexes when it reaches the end marker.
	/// </summary>
	void MoveEnd() {
		_Index_Cur++;
		BlockManager._WaitCnt--;
		if(_List_MovePos[_Index_Cur].pixel!=-1) {
			if(_List_MovePos[_Index_Cur].diagonal) {
				Move2(_List_MovePos[_Index_Cur]);
			}
			else if(_List_MovePos[_Index_Cur].pixel == 0) {
				Move(_List_MovePos[_Index_Cur]);
			}
			else if(_List_MovePos[_Index_Cur].pixel == -10) {
				TweenPosition tweener = TweenPosition.Begin(gameObject,_List_MovePos[_Index_Cur].Duration,_List_MovePos[_Index_Cur].Pos);
				tweener.method = UITweener.Method.BounceIn;
				tweener.eventReceiver = gameObject;
				tweener.callWhenFinished = "MoveEnd";
				Destroy(tweener,_List_MovePos[_Index_Cur].Duration*1.2f);
			}

			else {
				BounceMove(_List_MovePos[_Index_Cur]);
			}
		}
		else {
			_Index_MovePos = 0;
			_Index_Cur = 0;
		}
	}
	
	/// <summary>
	/// Item moves tween straight to Pos; the start height and range are set on a copy that the
	/// tween never reads.
	/// </summary>
	void Move2(MovePos movePos) {
		movePos.Start_Y = transform.localPosition.y;
		movePos.Travel_Range = transform.localPosition.y - movePos.Pos.y;
		TweenPosition tweener = TweenPosition.Begin(gameObject,movePos.Duration,movePos.Pos);
		tweener.eventReceiver = gameObject;
		tweener.callWhenFinished = "MoveEnd";
	}
	/// <summary>
	/// movePos is a copy, so the start height and range set here reach only this Acceleration run.
	/// </summary>
	void Move(MovePos movePos) {
		movePos.Start_Y = transform.localPosition.y;
		movePos.Travel_Range = transform.localPosition.y - movePos.Pos.y;
		StartCoroutine(Acceleration(movePos));
	}
	
	/// <summary>
	/// Stores the duration and target for BounceMove2, which tweens to that target in a fifth of
	/// the duration and then calls MoveEnd.
	/// </summary>
	public void BounceMove(MovePos movePos) {
		setDelay = movePos.Duration;
		mark_pos = movePos.Pos;
		movePos.Start_Y = transform.localPosition.y;
		movePos.Travel_Range = transform.localPosition.y - movePos.Pos.y;
		StartCoroutine(Acceleration(movePos));
	}
	void BounceMove2() {
		TweenPosition tweener = TweenPosition.Begin(gameObject,setDelay*0.2f,mark_pos);
		tweener.eventReceiver = gameObject;
		tweener.callWhenFinished = "MoveEnd";
	}
	/// <summary>
	/// With NOT_OVERLAP the tracked arrow is destroyed first; otherwise arrows pile up. Each arrow
	/// is named Arrow, so ArrowDel removes every one of them, tracked or not.
	/// </summary>
	public void ArrowSet(GameObject eff,Vector3 pos,Vector3 move_pos,Vector3 spin,bool NOT_OVERLAP) {
		if(NOT_OVERLAP && _Arrow!=null)
			Destroy(_Arrow);
		
		_Arrow = Instantiate(eff) as GameObject;
		_Arrow.transform.parent = transform;
		_Arrow.transform.localPosition = pos;
		_Arrow.name = "Arrow";
		_Arrow.transform.localRotation = Quaternion.Euler(spin);
		_Arrow.transform.localScale = Vector3.one;
	}
	public void ArrowDel() {
		foreach (Transform child in transform) {
			if(child.name == "Arrow") {
				Destroy(child.gameObject);
			}
        }
	}
}
