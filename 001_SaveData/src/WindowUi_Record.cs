/*
 * Window whose only behaviour is a record button handler that asks the recording controller to
 * replay the last captured play.
 */
using UnityEngine;

public class WindowUi_Record : WindowUi
{
	//---------- Static Values,Fields,Properties.
	
	
	
	
	//---------- Values,Fields,Properties.
	public UISprite recordStatus;
	
	#region - WindowUis's methods -
	protected override void OnWindowInit()
	{
		
	}
	
	protected override void OnWindowPrevShow()
	{
		
	}
	
	protected override void OnWindowShow()
	{
		
	}
	
	protected override void OnWindowPrevHide()
	{
		
	}
	
	protected override void OnWindowHide()
	{
		
	}
	
	protected override void OnAlphaChanged(float alpha)
	{
		
	}
	#endregion
	
	public void OnRecordClicked(GameObject obj)
	{
		// The replay is requested the same way whichever object raised the click.
		MonoSingleton<EveryplayController>.Instance.RecPlayLast();
	}
}
