/*
 * Battle touch listener: clicking btnExit quits the battle and returns true; other clicks and all
 * presses return false.
 */
using UnityEngine;
using Battle;

public class MyTouchListener:Sdk.TouchListener
{
 	public bool OnMyClick( GameObject gameObject )
	{	
		//点击战斗控制界面
		if( gameObject.name.Equals( "btnExit" ) )
		{
			Battle.Battle.quit();
			return true;
		}	
		
		return false;
	}
	
	public bool OnMyPress( GameObject gameObject )
	{
		return false;
	}
	
	public new string ToString()
	{
		return "Battle listener";
	}
}
