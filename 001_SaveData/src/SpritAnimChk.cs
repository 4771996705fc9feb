/*
 * Restarts a sprite animation on Reset and deactivates the object once it stops.
 */
using UnityEngine;

public class SpritAnimChk : MonoBehaviour {

  public UISpriteAnimation sprite;

  public void Reset(){
    sprite.Reset();
    gameObject.SetActive( true );
  }
  
  void Update () {
    if( !sprite.isPlaying )
      gameObject.SetActive( false );
  }
}
