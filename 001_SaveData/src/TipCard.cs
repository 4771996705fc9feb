/*
 * Shows a tip card that slides down into view on creation, displays one page of TipList at a time
 * with a page counter, and turns pages on a horizontal swipe with wraparound at both ends. Hide,
 * also triggered by Escape, slides the card back up, sends _Function to _Target and destroys the
 * card half a second later.
 */
using UnityEngine;

public class TipCard : MonoBehaviour {

  public GameObject[] TipList;
  public UILabel      Page;

  int index = 0;

  public GameObject _Target;
  public string     _Function;
  public float      _Duration = 0.25f;

  Vector3 StartPos    = new Vector3( 0.0f, 2250.0f, -50.0f ) ;

  Vector3 _TouchPos       = new Vector3();
  Vector2 _TouchDirection = new Vector2();
  Vector3 _TouchPoint     = new Vector3();
  float   _MinMove        = 100.0f;

  //-----------------------------------------------	
  //init---------------------------------
  void Awake(){
    transform.localPosition = StartPos;
    TweenPosition.Begin( gameObject, _Duration, new Vector3( 0.0f, 420.0f, -50.0f ) );
    SetCard();

    // Scales the swipe threshold by screen height against 1980: a 1080-pixel screen gives
    // 100*1080/1980, truncated to 54.
    _MinMove = (int)( _MinMove * Screen.height / 1980 );
  }

  //결과창에서 돌아올때 불리는곳
  public void SetMessage( GameObject target, string func ){
    _Target    = target ;
    _Function  = func  ;
  }
  //----------------------
  //기본 메서드------------------------------------
  public void View(){
    TweenPosition.Begin(gameObject, _Duration, new Vector3( 0.0f, 420.0f, -50.0f ) );
  }
  
  public void Hide() {
    TweenPosition.Begin(gameObject, _Duration, StartPos );
    // _Target must be set before Hide; a missing receiver method is silently ignored.
    _Target.SendMessage(_Function, _Target, SendMessageOptions.DontRequireReceiver);
    Destroy( gameObject, 0.5f );
  }
  //------------------------------

// 카드 셋팅 ------------------------------------------------------------------------------	
  void SetCard() {
    TipList[index].SetActive( true );

    for( int i = 0; i < TipList.Length; i++ ){
      TipList[i].SetActive( i != index ? false : true );
    }

    Page.text  = (index + 1) + " / " + TipList.Length ;
  }

  public void Next() {
    // Wraps from the last page to the first; Prev wraps the other way.
    index = index + 1 < TipList.Length ? index + 1 : 0 ;
    SetCard();
  }

  public void Prev() {
    index = index - 1 > -1 ? index - 1 : TipList.Length -1 ;
    SetCard();
  }
//--------------------------------------------
//좌우 스윙 인식기---------------------------------
  void Update () {
    if( Input.GetMouseButtonDown(0) ){
      _TouchPoint   = Input.mousePosition ;
    }
    else
    if( Input.GetMouseButtonUp(0) ){
      _TouchPos        = Input.mousePosition - _TouchPoint;
      _TouchDirection.x= Mathf.Abs( (int)_TouchPos.x ) ;
      
      // A leftward drag longer than _MinMove turns forward and a rightward one turns back; shorter
      // drags and vertical movement do nothing.
      if( _TouchPos.x < 0 && _TouchDirection.x > _MinMove ){
        Next();
      }else
      if( _TouchPos.x > 0 && _TouchDirection.x > _MinMove ){
        Prev();
      }
    }

    if( Input.GetKeyDown(KeyCode.Escape) ) Hide();
  }
}
