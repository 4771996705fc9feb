/*
 * Plays the game's sounds from one object kept across scene loads: one-shot effects through a pool
 * of cloned Sound objects, and background music with fades. Effect methods hand a ClipSetup to
 * PlayClipSetup, which does nothing when effects are muted and otherwise takes the next pool slot
 * in rotation. Win and lose sounds use slot 0, which the rotation never returns. Music is loaded
 * by resource name, faded by coroutines, replaced by a random berserk track while berserk is on,
 * and held back while a level-win or unlock jingle plays. Mute flags persist in PlayerPrefs.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class SoundManager : MonoBehaviour {

  public static SoundManager obj;

  [System.Serializable]
  public class ClipSetup{
    public AudioClip _Clip ;
    public float _Vol = 1.0f;
  }

  //공통 SE
  public Sound _Sound_obj  ;
  public ClipSetup _Clip_CardFlip     ;
  public ClipSetup _Clip_ClearItemEff ;
  public ClipSetup _Clip_Dust         ;
  public ClipSetup _Clip_Bump         ;
  public ClipSetup _Clip_Match        ;
  public ClipSetup _Clip_Move         ;
  public ClipSetup _Clip_Bounce       ;

  //특수 효과(블럭)
  public ClipSetup _Clip_Special4Base ;
  public ClipSetup _Clip_Special4    ;
  public ClipSetup _Clip_Special5     ;
  public ClipSetup _Clip_Special5L    ;
  public ClipSetup _Clip_MakeSpecial  ;
  public ClipSetup _Clip_Overlay      ;

  //Item-사용시(이펙트)
  public ClipSetup _Clip_Potion,
      _Clip_Weaken,
      _Clip_Bow,
      _Clip_Shield,
      _Clip_Poison,
      _Clip_PoisonTurn,
      _Clip_Sword;

  public ClipSetup  _Clip_Atk_Hit  ,
                 _Clip_Atk_Bite ,
                 _Clip_Atk_Claw ,
                 _Clip_Atk_Slash,
                 _Clip_Atk_Smash;

  //유저
  public ClipSetup _Clip_Die       ;
  public ClipSetup _Clip_GetItem   ;
  
  //보상상자 & 보너스 점수
  public ClipSetup _Clip_ChestOpen,
                   _Clip_BonusScore;
  
  //게임Loose 후 LifeCharge
  public ClipSetup _Clip_Continue  ;

  public ClipSetup _Clip_HitMonster_01,
                   _Clip_HitMonster_02,
                   _Clip_HitMonster_03;

  public ClipSetup _Clip_ObjWood,
                   _Clip_ObjStone,
                   _Clip_ObjIce,
                   _Clip_ObjFreezer,
                   _Clip_ObjLocker,
                   _Clip_ObjWeb;

  //게임 결과
  public ClipSetup _Clip_Win       ;
  public ClipSetup _Clip_Lose      ;

  //로드
  public ClipSetup _Clip_Load      ;

  //스킬
  public ClipSetup _Clip_SkillCast ;
  public ClipSetup _Clip_Skill_Earthquake ;
  public ClipSetup _Clip_Monster_Target;
  public ClipSetup _Clip_TargetMax ;


  public ClipSetup _Clip_World_LevelFailed,
                   _Clip_World_LevelSelected,
                   _Clip_World_LevelOpened,
                   _Clip_World_LevelOpenedExplosion,
                   _Clip_World_NoHeart,
                   _Clip_World_ButtonClicked,
                   _Clip_World_ModalClosed,
                   _Clip_World_ModalSlideIn,
                   _Clip_World_LevelWin,
                   _Clip_World_SkillSelected,
                   _Clip_World_SkillUpgraded,
                   _Clip_World_SkillUpgradedExplosion,
                   _Clip_World_UnlockLevel,
                   _Clip_World_BreakGameMode,
                   _Clip_World_StoreProductType,
                   _Clip_World_StoreItem,
                   _Clip_World_SelectBooster;

  //Sound Pool----------------------------------
  Sound[]  List;
  /// <summary>
  /// Last pool slot used by NextPoolIndex; slot 0 is held apart for the win and lose sounds.
  /// </summary>
  int      index;

  //Sounds-States
  public bool  MUTE_EFF = false,
               MUTE_BGM = false;

	/// <summary>
	/// Builds the pool before any effect can play: Length clones of the _Sound_obj template,
	/// parented here so they survive scene loads along with this object.
	/// </summary>
	void Awake(){
    obj = this;
    List  = new Sound[Length];
    for( int i = 0; i < List.Length; i++ ){
      GameObject newObj = GameObject.Instantiate(_Sound_obj.gameObject) as GameObject;
      newObj.transform.parent = this.transform;

      List[i]  = newObj.GetComponent<Sound>();
    }

    DontDestroyOnLoad( this.gameObject );

    // A missing key reads as 0, so both channels start unmuted on first run.
    MUTE_BGM = PlayerPrefs.GetInt("SoundMute_BGM") == 1 ? true : false;
    MUTE_EFF = PlayerPrefs.GetInt("SoundMute_EFF") == 1 ? true : false;
  }

	// Update is called once per frame
	void Update () {
    // While a UI input holds selection, typed letters go to it instead of triggering the key
    // shortcuts below.
    if( UIInput.selection != null ) {
      return;
    }

    if( Input.GetKeyDown(KeyCode.M) ){
      obj.MuteSet_BGM();
    }

    if( Input.GetKeyDown(KeyCode.S) ){
      Application.CaptureScreenshot(System.DateTime.Now.ToString("yyyy_MM_dd-HH_mm_ss") + ".png");
    }

    if( Input.GetKeyDown(KeyCode.T) ){
      Singleton<WorldMap>.Instance.PlayLevel(new Level.Info(999), GameModeData.ModeType.Normal, null);
    }

    if( Input.GetKeyDown(KeyCode.Keypad1) ){
      Loading.Load("Intro", false);
    }
	}

  public void MuteSet_EFF(){
    // Flips the flag and stores it at once as 1 or 0 under the same key Awake reads.
    MUTE_EFF = MUTE_EFF ? false : true;

    PlayerPrefs.SetInt("SoundMute_EFF", (MUTE_EFF ? 1 : 0));
    PlayerPrefs.Save();
  }

  public void MuteSet_BGM(){
    MUTE_BGM = MUTE_BGM ? false : true;

    PlayerPrefs.SetInt("SoundMute_BGM", (MUTE_BGM ? 1 : 0));
    PlayerPrefs.Save();

    //BGM
    if( MUTE_BGM ) {
      if( _BGM != null ) _BGM.gameObject.SetActive(false);
      if( _Berserk != null ) _Berserk.gameObject.SetActive(false);
    }
    else{
      if( _Berserk != null ) _Berserk.gameObject.SetActive(true);
      else if( _BGM != null ) _BGM.gameObject.SetActive(true);
    }
  }

  /// <summary>
  /// Rotates through slots 1 to Length-1 and skips 0: with Length 30 it returns 1, 2, ... 29, then
  /// 1 again, so every 29 calls a slot is handed out again.
  /// </summary>
  int NextPoolIndex(){
    index  = index + 1 < List.Length ? index + 1 : 1 ;
    return index;
  }


  //메서드화-----------------------------------------------
  //바위
  public void Sound_Bump(){
    PlayClipSetup(_Clip_Bump);
  }
  
  public void Sound_Dust(){
    PlayClipSetup(_Clip_Dust);
  }

  public void Sound_ClearItemEff(){
    PlayClipSetup(_Clip_ClearItemEff);
  }
  
  public void Sound_CardFlip(){
    PlayClipSetup(_Clip_CardFlip);
  }

  public void Sound_Monster_Target(){
    PlayClipSetup(_Clip_Monster_Target);
  }

  //상자 개봉
  public void Sound_ChestOpen(){
    PlayClipSetup(_Clip_ChestOpen);
  }
        
  //스킬
  public void Sound_Skill_Earthquake(){
    PlayClipSetup(_Clip_Skill_Earthquake);
  }
    
  public void Sound_SkillCast(){
    PlayClipSetup(_Clip_SkillCast);
  }

  //Stageload
  public void Sound_Load(){
    BgmStop();
    PlayClipSetup(_Clip_Load);
  }

  //게임결과
  public void Sound_Win(){
    if( _Berserk != null ) {
      Berserk_Stop();
    }
    
    if( !MUTE_EFF ){
      // NextPoolIndex never returns slot 0, so a burst of pooled effects cannot take over the
      // result sound.
      List[0].Play(_Clip_Win);
    }
  }

  public void Sound_Lose(){
    if( _Berserk != null ) {
      Berserk_Stop();
    }

    if( !MUTE_EFF ){
      List[0].Play(_Clip_Lose);
    }
  }

  public void Sound_TargetMax(){
    PlayClipSetup(_Clip_TargetMax);
  }

  public void Sound_ObjStone(){
    PlayClipSetup(_Clip_ObjStone);
  }

  public void Sound_ObjWood(){
    PlayClipSetup(_Clip_ObjWood);
  }

  public void Sound_ObjIce(){
    PlayClipSetup(_Clip_ObjIce);
  }

  public void Sound_ObjLocker(){
    PlayClipSetup(_Clip_ObjLocker);
  }

  public void Sound_ObjFreezer(){
    PlayClipSetup(_Clip_ObjFreezer);
  }

  public void Sound_ObjWeb(){
    PlayClipSetup(_Clip_ObjWeb);
  }
  
  //몬스터 히트 사운드
  public void Sound_MonsterHit(){
    // Integer Range excludes the upper bound, so each of the three hit clips has a one-in-three
    // chance.
    switch(UnityEngine.Random.Range(0, 3)){
      case 0: PlayClipSetup(_Clip_HitMonster_01); break;
      case 1: PlayClipSetup(_Clip_HitMonster_02); break;
      case 2: PlayClipSetup(_Clip_HitMonster_03); break;
    }
  }

  //보너스 점수 획득
  public void Sound_BonusScore(){
    PlayClipSetup(_Clip_BonusScore);
  }
  
  //계속하기
  public void Sound_Continue(){
    PlayClipSetup(_Clip_Continue);
  }
  
  //유저
  public void Sound_Die(){
    PlayClipSetup(_Clip_Die);
  }
  
  //유저
  public void Sound_GetItem(){
    PlayClipSetup(_Clip_GetItem);
  }
  
  //커서 내려치기 효과
  public void Sound_Atk_Smash(){
    PlayClipSetup(_Clip_Atk_Smash);
  }
  
  //커서 타격 효과
  public void Sound_Atk_Hit(){
    PlayClipSetup(_Clip_Atk_Hit);
  }

  //커서 문대기
  public void Sound_Atk_Bite(){
    PlayClipSetup(_Clip_Atk_Bite);
  }
  
  //커서 할퀴기
  public void Sound_Atk_Claw(){
    PlayClipSetup(_Clip_Atk_Claw);
  }
  
  //커서 베기
  public void Sound_Atk_Slash(){
    PlayClipSetup(_Clip_Atk_Slash);
  }

  //공격 스킬
  public void Sound_Sword(){
    PlayClipSetup(_Clip_Sword);
  }

  //보조
  public void Sound_Bow(){
    PlayClipSetup(_Clip_Bow);
  }
  
  //몬스터 방해
  public void Sound_Poison(){
    PlayClipSetup(_Clip_Poison);
  }
  
  public void Sound_PoisonTurn(){
    PlayClipSetup(_Clip_PoisonTurn);
  }
  
  //몬스터 방어력 감소
  public void Sound_Weaken(){
    PlayClipSetup(_Clip_Weaken);
  }
  
  //방어력 추가
  public void Sound_Shield(){
    PlayClipSetup(_Clip_Shield);
  }
  
  public void Sound_Potion(){
    PlayClipSetup(_Clip_Potion);
  }
  
  //블럭 이동하는거
  public void Sound_Move(){
    PlayClipSetup(_Clip_Move);
  }
  
  //블럭 제자리 되돌아가는거
  public void Sound_Bounce(){
    PlayClipSetup(_Clip_Bounce);
  }
  
  //4블럭 5블럭
  public void Sound_MakeSpecial(){
    PlayClipSetup(_Clip_MakeSpecial);
  }
  
  //3블럭 매치
  public void Sound_Match(){
    PlayClipSetup(_Clip_Match);
  }
  
  //선키운 블럭 생성
  public void Sound_Special4Base(){
    PlayClipSetup(_Clip_Special4Base);
  }
  
  //버스터 블록
  public void Sound_Special4(){
    PlayClipSetup(_Clip_Special4);
  }
  
  //스페셜 폭탄
  public void Sound_Special5(){
    PlayClipSetup(_Clip_Special5);
  }
  
  //스페셜 L 폭탄
  public void Sound_Special5L(){
    PlayClipSetup(_Clip_Special5L);
  }

  //기본 블럭 오버레이 효과
  public void Sound_Overlay(){
    PlayClipSetup(_Clip_Overlay);
  }
  
  #region Warning Sound-----
  //타겟 몬스터 체력 얼마 안남았을 때 효과
  public Sound   _HpWarning;
  public UISprite _Warning_Sprite;  
                  public Color    _Warning_Color;
  /// <summary>
  /// True from the first step of Warning until Sound_HpWarning_Stop; a repeat call to
  /// Sound_HpWarning_Play while it is set does nothing, so only one loop runs.
  /// </summary>
  bool            WARNING = false ;


  public void Sound_HpWarning_Play(){
    if( WARNING == false ) {
      StartCoroutine(Warning());
    }
  }

  IEnumerator Warning(){
    WARNING = true;

    if( _Warning_Sprite == null ) {
      // Falls back to finding the sprite by object name when none was assigned in the inspector.
      _Warning_Sprite  = GameObject.Find("Back_HpWarning").GetComponent<UISprite>();
    }   

    _Warning_Sprite.color = Color.white;
    // Tweens the sprite from white to red over 0.7 s and names EndEvent on this object as the
    // callback, which drives the rest of the loop.
    _Tween = TweenColor.Begin(_Warning_Sprite.gameObject, 0.7f, Color.red);
    _Tween.eventReceiver = gameObject;
    _Tween.callWhenFinished = "EndEvent";

    while( WARNING ) yield return null;
  }

  TweenColor _Tween;

  /// <summary>
  /// Runs when each tween ends: while the warning is on it plays the warning sound and restarts the
  /// flash, so both repeat about every 0.7 s, the first sound coming only after the first flash;
  /// once stopped it leaves the sprite white and ends the chain.
  /// </summary>
  void EndEvent(){
    if( WARNING ){
      if( !MUTE_EFF ){
        _HpWarning.Play();
      }

      _Warning_Sprite.color = Color.white;
      _Tween = TweenColor.Begin(_Warning_Sprite.gameObject, 0.7f, Color.red);
      _Tween.eventReceiver = gameObject;
      _Tween.callWhenFinished = "EndEvent";
    }
    else{
      _Warning_Sprite.color = Color.white;
    }
  }

  /// <summary>
  /// Only clears the flag; the tween under way still finishes, and its EndEvent sees the flag off
  /// and does not restart.
  /// </summary>
  public void Sound_HpWarning_Stop(){
    WARNING = false;

    if( _Warning_Sprite != null ) {
      _Warning_Sprite.color  = Color.white;
    }
  }
  #endregion

  #region BGM-----
  public Sound _BGM;
  /// <summary>
  /// Resource name Berserk_Stop passes to BgmPlay to resume level music.
  /// </summary>
  public string _LevelBgmName;
  public Sound _Berserk;

  /// <summary>
  /// While true, BgmPlay ignores requests, so level music cannot start over the berserk track.
  /// </summary>
  bool BERSERK = false ;

  //------bgm-------------------------------------
  //BGM play
  public void BgmPlay( string name ){
    if( BERSERK == false ) {
      GameObject obj = Resources.Load("Sound/BGM/"+name) as GameObject;
      obj = GameObject.Instantiate(obj) as GameObject;

      // Both copies come through Instantiate and carry the same clone suffix; if the requested
      // track is already current and not fading, the new copy is discarded and the music continues
      // uninterrupted.
      if( _BGM != null && obj.name == _BGM.name && _BGM.FADEOUT == false ) {
        Destroy(obj);
      }
      else{
        // Kept inactive until FadeIn activates it; with music muted it stays inactive, and
        // MuteSet_BGM can switch it on later without a fade.
        obj.SetActive(false);
        _BGM = obj.GetComponent<Sound>();
        _BGM.transform.parent = transform;

        if( !MUTE_BGM ){
          StartCoroutine(FadeIn(_BGM));
        }
      }
    }
  }
  //BGM Stop
  public void BgmStop(){
    if( _BGM != null ) {
      StartCoroutine(FadeOut(_BGM));
    }
  }


  //deactive가 BGM 자르듯 없어지는 효과 방지용
  IEnumerator FadeIn(Sound set){
    while( BGM_OVERLAP ) yield return null;

    // The wait above lets a jingle tracked by PlayEnd finish before this track becomes audible.
    set.gameObject.SetActive(true);

    AudioSource source = set.GetComponent<AudioSource>();
    float vol = source.volume;
    // Ramps in ten equal steps, one every 0.1 s: a prefab volume of 0.8 rises by 0.08 per step and
    // is reached after about one second.
    float add = vol/10.0f;
    source.volume = 0.0f;

    // Stops early once FadeOut has marked this Sound, so the two coroutines never both change the
    // volume.
    while(source.volume < vol && set.FADEOUT == false){
      source.volume += add;
      yield return new WaitForSeconds(0.1f);
    }

    if( set.FADEOUT == false ){
      source.volume = vol;
    }
  }

  //deactive가 BGM 자르듯 없어지는 효과 방지용
  IEnumerator FadeOut(Sound set){
    // With music muted there is nothing audible to fade, so the object is destroyed at once.
    if( set != null && MUTE_BGM ){
      Destroy(set.gameObject);
    }

    if( set != null && !MUTE_BGM ) {
      // Activated in case FadeIn is still waiting on BGM_OVERLAP with the object inactive.
      set.gameObject.SetActive(true);
      // Stops a waiting or running FadeIn and makes BgmPlay stop treating this as the current
      // track.
      set.FADEOUT = true;

      AudioSource source = set.GetComponent<AudioSource>();

      // Each step removes a tenth of the starting volume and the loop ends at or below 0.1, so a
      // start of 1.0 takes about nine steps and a start of 0.1 or less is destroyed at once.
      float add = source.volume/10.0f;

      while( source != null && 0.1f < source.volume ){
        source.volume -= add;
        yield return new WaitForSeconds(0.1f);
      }

      if( source != null ) {
        Destroy(source.gameObject);
      }
    }
  }

  //Play Berserk BGM
  public void Berserk_Play(){
    BERSERK = true;
    StartCoroutine(FadeOut(_BGM));

    GameObject obj;
    // Range(0, 100) yields 0 to 99, so each berserk track is chosen half the time.
    if( UnityEngine.Random.Range(0, 100) < 50 ){
      obj = Resources.Load( "Sound/BGM/bgm_berserk_fear") as GameObject;
    }
    else{
      obj = Resources.Load( "Sound/BGM/bgm_berserk_epicBattle") as GameObject;
    }

    obj = GameObject.Instantiate(obj) as GameObject;
    obj.SetActive(false);
    _Berserk  = obj.GetComponent<Sound>();
    _Berserk.transform.parent = transform;

    if( !MUTE_BGM ){
      StartCoroutine(FadeIn(_Berserk));
    }
  }

  //Stop Berserk BGM
  public void Berserk_Stop(){
    BERSERK = false;
    StartCoroutine(FadeOut(_Berserk));

    // Level music resumes only while BlockManager.END is false; otherwise the berserk track just
    // fades out.
    if( BlockManager.END == false ) {
      BgmPlay(_LevelBgmName);
    }
  }

  //선딜레이 제거
  public void Berserk_Stop2(){
    // Unlike Berserk_Stop it does not resume level music, and it does nothing when there is no
    // berserk track.
    if( _Berserk != null ) {
      BERSERK = false;
      StartCoroutine(FadeOut(_Berserk));
    }
  }
  #endregion

  //Sounf Pool----------------------------------------
  public  int   Length  = 30 ;

  void PlayClipSetup( ClipSetup clipSetup ){
    // Muted effects return before a slot is taken, so muting does not advance the rotation.
    if( !MUTE_EFF ){
      int i = NextPoolIndex();
      List[i].Play(clipSetup);
    }
  }

  //----------- World Map 사운드 Hook 메서드 --------------
  /// <summary>
  /// 레벨/스킬의 Lock을 해제하면 재생할 사운드(레벨 오픈: levelOpened / skillUpgraded)
  /// </summary>
  /// <param name="clipName">Clip name.</param>
  public void PlayClip(string clipName) {
    ClipSetup clipSetup = null;

    // Only these four names are recognised; any other logs a warning and plays nothing.
    if( clipName == "levelOpened") {
      clipSetup = _Clip_World_LevelOpened;

    } else if( clipName == "levelOpened_Explosion" ) {
      clipSetup = _Clip_World_LevelOpenedExplosion;

    } else if( clipName == "skillUpgraded" ) {
      clipSetup = _Clip_World_SkillUpgraded;

    } else if( clipName == "skillUpgraded_Explosion") {
      clipSetup = _Clip_World_SkillUpgradedExplosion;

    } else {
			Debug.LogWarning( string.Format( "SoundManager> invalid clip name: {0}", clipName ));
      return;
    }
    
    PlayClipSetup(clipSetup);
  }
  
  /// <summary>
  /// 레벨에서 졌을 때(UI_WorldMap_LevelFailed/start)
  /// </summary>
  public void World_LevelFailed() {
    PlayClipSetup(_Clip_World_LevelFailed);
  }
  
  /// <summary>
  /// 레벨 선택(UI_WorldMap_Level_ButtonsRowSet_Opened/Button_Level_Selected)
  /// </summary>
  public void World_LevelSelected() {
    PlayClipSetup(_Clip_World_LevelSelected);
  }

  /// <summary>
  /// 하트가 없음(WorldMap/PlayLevel)
  /// </summary>
  public void World_NoHeart() {
    PlayClipSetup(_Clip_World_NoHeart);
  }
  
  /// <summary>
  /// 버튼 선택(월드맵: 우측 하단 gem/ star / heart , 우측 상단 gold / modal 종료)
  /// </summary>
  public void World_ButtonClicked() {
    PlayClipSetup(_Clip_World_ButtonClicked);
  }
  
  /// <summary>
  /// Modal을 단을 때(UI_WorldMap_SkillPopup, UI_WorldMap_BoosterPopup)
  /// </summary>
  public void World_ModalColsed() {
    PlayClipSetup(_Clip_World_ModalClosed);
  }
  
  /// <summary>
  /// Modal이 등장할 때(UI_WorldMap_SkillPopup, UI_WorldMap_BoosterPopup)
  /// </summary>
  public void World_ModalSlideIn() {
    PlayClipSetup(_Clip_World_ModalSlideIn);
  }
  
  /// <summary>
  /// 레벨에서 이겼을 때(UI_WorldMap_LevelWin/start)
  /// </summary>
  public void World_LevelWin() {

    // Bypasses PlayClipSetup and its mute check so PlayEnd always runs; muting is applied there by
    // zeroing the slot's volume.
    int i = NextPoolIndex();
    List[i].Play(_Clip_World_LevelWin);
    StartCoroutine(PlayEnd(i));
  }

  /// <summary>
  /// 스킬 선택/선택 해제(Skilltile/Button_Skill/DisSelect, Select)
  /// </summary>
  public void World_SkillSelected() {
    PlayClipSetup(_Clip_World_SkillSelected);
  }
  
  /// <summary>
  /// 레벨 Lock해제(UI_WorldMap_Level_ButtonsRowSet_Unlocked_Dialog/action)
  /// </summary>
  public void World_LevelUnlocked() {

    int i = NextPoolIndex();
    List[i].Play(_Clip_World_UnlockLevel);
    StartCoroutine(PlayEnd(i));
  }

  public void World_BreakGameMode() {
    PlayClipSetup(_Clip_World_BreakGameMode);
  }

  /// <summary>
  /// 상점 KEY/Gem 선택(UI_WorldMap_Store_ProductTypeSelected)
  /// </summary>
  public void World_StoreProductType() {
    PlayClipSetup(_Clip_World_StoreProductType);
  }
  
  /// <summary>
  /// 상점 item선택(UI_WorldMap_Store_ProductItems/child)
  /// </summary>
  public void World_StoreItem() {
    PlayClipSetup(_Clip_World_StoreItem);
  }

  /// <summary>
  /// Booster선택 Modal에서 Booster선택(UI_WorldMap_SelectBoosterPopup/ButtonBase_Booster)
  /// </summary>
  public void World_SelectBooster() {
    PlayClipSetup(_Clip_World_SelectBooster);
  }

  /// <summary>
  /// True while a level-win or unlock jingle plays; FadeIn waits on it so new music does not start
  /// over the jingle.
  /// </summary>
  bool BGM_OVERLAP = false;

  IEnumerator PlayEnd(int i){
    // StartCoroutine runs this up to its first yield immediately, so the flag is set and a muted
    // slot is silenced in the same frame the clip starts.
    BGM_OVERLAP = true;

    AudioSource source = List[i].GetComponent<AudioSource>();
    source.volume      = MUTE_EFF ? 0 : source.volume;
    
    while( source.isPlaying ) yield return null;

    // Cleared only once the AudioSource reports it has stopped, polled every frame.
    BGM_OVERLAP = false;
  }
}
