/*
 * Fades a sprite's alpha from 0 up to 1 at 1/_duration per second, holds it for _viewTime seconds,
 * then fades it back down and repeats. After each hold it loads scene levelIndex if that is 0 or
 * more. With FADE off, the colour is written only at the ends. AlphaFadeOut switches to a 2-second
 * fade-down that does not climb back up.
 */
using UnityEngine;

public class SpritFade : MonoBehaviour
{
	public UnityEngine.SpriteRenderer _sprite;
	
	public float _duration=10;
	
	public float _viewTime=1;
	
	bool STOP=false;
	public bool FADE=true;
	Color _color=Color.white;
	
	public int levelIndex=-1;
	
	float _curTime=0.0f;
	float _speed=0.0f;
	
	bool DOWN=false;
	
	bool FADE_OUT=false;
	
	
	// Use this for initialization
	void Start ()
    {
		_speed=1/_duration;
		_color.a=0;
	}
	
    void OnEnable()
    {
        _curTime = 0;
        _speed = 1 / _duration;
        FADE_OUT = false;
        DOWN = false;
    }

	// Update is called once per frame
	void Update ()
    {	
		if(!STOP){
			
			_curTime+=(_speed*Time.deltaTime);
			
			if(DOWN || FADE_OUT){
				AlphaDown();
			}
			else{
				AlphaUp();
			}
		}
		else
		{
			// During the hold, _curTime counts raw seconds instead of fade progress.
			if((_curTime+=Time.deltaTime)>=_viewTime){
				STOP=false;
				_curTime=0;
				
				if(levelIndex>=0)
					Application.LoadLevel(levelIndex);
			}
		}
	}
	
	public void AlphaDown(){
		_color.a=1-_curTime;
		
		if(FADE || FADE_OUT){
			_sprite.color=_color;
		}	
		
		if(_color.a<=0 && !FADE_OUT ){
			_sprite.color=_color;
			DOWN=false;
			_curTime=0;
		}
	}
	
	public void AlphaUp(){
		_color.a=_curTime;
		
		if(FADE){
			_sprite.color=_color;
		}	
		if(_color.a>=1){
			_sprite.color=_color;
			DOWN=true;
			_curTime=0;
			STOP=true;
		}
	}
	
	public void AlphaFadeOut(){
		_speed=0.5f;
		_curTime=0;
		_sprite.color=Color.white;
		FADE_OUT=true;
	}
	
}
