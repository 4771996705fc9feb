/*
 * Sets the sibling UILabel's font, style and size for the language reported by MySystemInfo and,
 * unless applyFontOnly is set, fills its text from the string table by stringID. Start runs
 * Refresh once and then disables the component, so later language changes need an explicit Refresh
 * call.
 */
using UnityEngine;

public class LanguageStingToLabel2 : MonoBehaviour 
{
	public string stringID;
	public bool applyFontOnly;
	public Font Font_Kor;
	public int	Font_Kor_Size;
	public Font Font_Eng;
	public int	Font_Eng_Size;
	
	public Font Font_Jap;
	public int	Font_Jap_Size;
	
	public Font Font_Cha;
	public int	Font_Cha_Size;
	
	private Vector3 appliedPosition = Vector3.zero;
	
	void Start()
	{
		Refresh(); 
		
		// Disabling only stops Unity callbacks; Refresh is public and can still be called.
		this.enabled = false;
	}
	
	void MovePosition( Vector3 pos )
	{
		transform.localPosition += pos;
		appliedPosition = pos;
	}
	
	void ResetMovePosition()
	{
		transform.localPosition -= appliedPosition;
		appliedPosition = Vector3.zero;
 	}
	
	public void Refresh()
	{
		UILabel _label = gameObject.GetComponent<UILabel>();
		
		if( _label )
		{
			// Undoes any offset recorded by MovePosition before restyling, so repeated refreshes
			// do not stack shifts.
			ResetMovePosition();
			
			switch(MonoSingleton<MySystemInfo>.Instance.languageType)
			{
			case MySystemInfo.LanguageType.korean:
				_label.trueTypeFont = Font_Kor;
				_label.fontStyle = FontStyle.Normal;
				// A size of zero means keep the label's current font size.
				if(Font_Kor_Size != 0) { _label.fontSize = Font_Kor_Size; }
				break;
			case MySystemInfo.LanguageType.English:
				_label.trueTypeFont = Font_Eng;
				_label.fontStyle = FontStyle.Normal;			
				if(Font_Eng_Size != 0) { _label.fontSize = Font_Eng_Size; }
				break;
			case MySystemInfo.LanguageType.Japan:
				{
					if(Font_Jap == null)
					{
						// With no Japanese font assigned, the font comes from a FontSetting on a
						// prefab loaded from Resources, and Font_Jap_Size is not applied in that
						// case.
						GameObject _fontContainer = Resources.Load("Font/JapanFont") as GameObject;
						_label.trueTypeFont = _fontContainer.GetComponent<FontSetting>().Font;
	          	  	}
					else
					{
						_label.trueTypeFont = Font_Jap;	
						if(Font_Jap_Size != 0) { _label.fontSize = Font_Jap_Size; }
					}
					_label.fontStyle = FontStyle.Normal;
					break;
				}
			case MySystemInfo.LanguageType.China:
				{
					if(Font_Cha == null)
					{
						GameObject _fontContainer = Resources.Load("Font/ChinaFont") as GameObject;
						_label.trueTypeFont = _fontContainer.GetComponent<FontSetting>().Font;
	          	  	}
					else
					{
						_label.trueTypeFont = Font_Cha;	
						if(Font_Cha_Size != 0) { _label.fontSize = Font_Cha_Size; }
					}
					_label.fontStyle = FontStyle.Normal;
					break;
				}
			}
			
			if(applyFontOnly == false)
			{
				_label.text = MonoSingleton<StringTable>.Instance.Get(stringID);
			}
		}
	}
}
