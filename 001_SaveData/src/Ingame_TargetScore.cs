/*
 * Drives three chained score bars, one per star target read from PlayerInfo._TargetInfo, and
 * lights each star when its bar fills. Start gives each bar the range between the previous target
 * and its own, so the bars fill one after another, and labels each with its target. SetScore feeds
 * the running score into the bar at _CurrentIndex and moves to the next bar once the current one
 * is full.
 */
using UnityEngine;

public class Ingame_TargetScore : MonoBehaviour
{
	public EnergyBar[]	_TargetScore_obj;
	public UIFillProgressBar[] _Star;
	public TweenAlpha[]	_OutGlow;
	public float _OutGlowDuration = 0.5f;
	private int[] _TargetScore = new int[3];
	public UILabel[] _TargetScore_Label;
	private int _CurrentIndex;
	public GameObject			_MaxEffect;

	void Start()
	{

		// Start reads indices 0 to 2 directly and _OutGlow has three slots, so _TargetScore_obj
		// needs exactly three bars; any inspector values in _Star and _OutGlow are replaced here.
		_Star = new UIFillProgressBar[_TargetScore_obj.Length];
		_OutGlow = new TweenAlpha[3];


		_Star[0] = _TargetScore_obj[0].GetComponent<UIFillProgressBar>();
		_TargetScore[0] = PlayerInfo._TargetInfo[0];
		_TargetScore_obj[0].valueCurrent = 0;
		_TargetScore_obj[0].valueMax = _TargetScore[0]-1;


		_Star[1] = _TargetScore_obj[1].GetComponent<UIFillProgressBar>();
		_TargetScore[1] = PlayerInfo._TargetInfo[1];
		// With targets 1000, 2000 and 3000, bar 0 covers 0 to 999, bar 1 covers 1000 to 1999, and
		// bar 2 covers 2000 to 3000 with an inclusive top.
		_TargetScore_obj[1].valueCurrent = _TargetScore_obj[1].valueMin = _TargetScore[0];
		_TargetScore_obj[1].valueMax = _TargetScore[1]-1;


		_Star[2] = _TargetScore_obj[2].GetComponent<UIFillProgressBar>();

		_TargetScore[2] = PlayerInfo._TargetInfo[2];
		_TargetScore_obj[2].valueCurrent = _TargetScore_obj[2].valueMin = _TargetScore[1];
		_TargetScore_obj[2].valueMax = _TargetScore[2];




		_TargetScore_Label = new UILabel[_TargetScore_obj.Length];
		for(int i = 0; i < _TargetScore_Label.Length; i ++)
		{
			_TargetScore_Label[i] = _TargetScore_obj[i].transform.FindChild("Label").GetComponent<UILabel>();
			_OutGlow[i] = _TargetScore_obj[i].transform.FindChild("OutGlow").GetComponent<TweenAlpha>();
			
			// Integer division picks the format, so 950 shows as "950" and 2500 as "2K".
			if((_TargetScore[i]/1000) == 0 )
			{
				_TargetScore_Label[i].text = _TargetScore[i].ToString();
			}
			else
			{
				_TargetScore_Label[i].text = (_TargetScore[i]/1000)+"K";
			}
		}
	}



	public void SetScore(int score)
	{
		if(_CurrentIndex < 3)
		{


			// The full check runs before the new score is written, so a filled bar is noticed on
			// the following call: bar 0 at 999 of 999 spawns the effect, sets glow 0 to full, and
			// this score goes to bar 1.
			if(_TargetScore_obj[_CurrentIndex].valueCurrent >= _TargetScore_obj[_CurrentIndex].valueMax)
			{
				GameObject e = Instantiate(_MaxEffect) as GameObject;
				e.transform.parent = _Star[_CurrentIndex].transform;
				e.transform.localPosition = Vector2.zero;
				e.transform.localScale = Vector3.one;
				SoundManager.obj.Sound_TargetMax();
				_OutGlow[_CurrentIndex].duration = _OutGlowDuration;
				_OutGlow[_CurrentIndex++].gameObject.SetActive(true);
				for(int i = 0; i < _CurrentIndex && i < 3; i++)
				{
					_OutGlow[i].value = 1;
				}
			}

			// After the third star _CurrentIndex is 3, and later scores are ignored.
			if(_CurrentIndex < 3)
			{
				_TargetScore_obj[_CurrentIndex].valueCurrent = score;
			}


		}
	
	}
}
