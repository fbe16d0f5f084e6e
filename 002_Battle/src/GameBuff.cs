/*
 * Runs a timed item buff (only experience doubling is defined) through a countdown registered with
 * MyTimeManager. Using an item sends request 754 to the server. A success reply starts or resets
 * the countdown from the stored time. When the continuous-use flag is on, NextStart looks for the
 * same kind of item in the main role's bag once the countdown is gone or timed out, and sends the
 * request again. Times are held in milliseconds and handed to the timer in whole seconds, and
 * Clear unregisters the countdown and drops the item references.
 */
using System;
using Sdk;


/// <summary>
/// 道具BUFF类
/// </summary>
public class GameBuff : NetListener, NetListenerEx
{
	private const string TAG = "道具BUFF类";
	public enum BuffType
	{
		Type_MoreExp = 8, //经验翻倍
	}
	
	private BuffType _type;
	
	private MyTimeManager.MyTime _myTime;//道具使用间隔时间
	private bool _isContinuousUse = false;//是否继续使用,只有在界面打开后
	private Item _useItem;//普通使用道具
	private Item _continuousUseItem;//continuous-use,连续使用
	/// <summary>
	/// Milliseconds. It is set before the request is sent and read again when the server reply
	/// restarts the countdown.
	/// </summary>
	private long _time = 0;//道具时间
	
	public GameBuff(Item item)
	{
		_useItem = item;
		_continuousUseItem = item;
	}
	
	public BuffType Type
	{
		set{_type = value;}
		get{return _type;}
	}
	
	public MyTimeManager.MyTime MyTime
	{
		set{_myTime = value;}
		get{return _myTime;}
	}
	
	public bool IsContinuousUse
	{
		set{_isContinuousUse = value;}
		get{return _isContinuousUse;}
	}
	
	private Item UseItem
	{
		set{_useItem = value;}
		get{return _useItem;}
	}
	
	private Item ContinuousUseItem
	{
		set{_continuousUseItem = value;}
		get{return _continuousUseItem;}
	}
	
	private long Time
	{
		set{_time = value;}
		get{return _time;}
	}
	
	/// <summary>
	/// Builds a buff whose countdown starts at once, with no server request. The type is set before
	/// StartGameBuff because the timer listener is created with the type as its act.
	/// </summary>
	public static GameBuff CreateGameBuff(BuffType type, Item item, long time)
	{
		GameBuff gameBuff = new GameBuff(item);
		gameBuff._type = type;
		gameBuff.StartGameBuff(item, time);
		return gameBuff;
	}
	
	private void StartGameBuff(Item item, long time)
	{
		_time = time;
		// A non-positive time falls back to the item's consume entry at index 2, read as seconds,
		// so 600 becomes 600000 ms.
		if (time <= 0 && item != null)
		{
			int[] items = item.GetConsumeItem_function();
			if (items != null && items.Length > 2)
			{
				_time = items[2] * 1000;
			}
		}
		
		// Without a positive time, no countdown is created or reset.
		if (_time > 0)
		{
			if (_myTime == null)
			{
				// The countdown length in seconds is the whole-second part plus one, so 30500 ms
				// gives 31.
				_myTime = new MyTimeManager.MyTime(
					_time / 1000 + 1, 
					new MyGameListener((int)_type, string.Empty, this), 
					0 );
				MyTimeManager.GetInstance().AddTime(_myTime);
			}
			else
			{
				// An existing countdown is reset in place rather than registered a second time.
				_myTime.SetMyTime(_time / 1000 + 1, 
					0 );
			}
		}
	}
	
	// 开启经验翻倍
	public static void StartGameBuff(BuffType type, Item item, long time, Role role)
	{
		// Only updates a buff the role already has; if there is none, nothing happens. With a null
		// item the fields change but no request is sent.
		if (type == BuffType.Type_MoreExp && role.Buff_MoreExp != null)
		{
			role.Buff_MoreExp._useItem = item;
			role.Buff_MoreExp._continuousUseItem = item;
			role.Buff_MoreExp.Time = time;
			
			if(item != null && time <= 0)
			{
				int[] items = item.GetConsumeItem_function();
				if (items != null && items.Length > 2)
				{
					// The entry is in seconds, as in the instance StartGameBuff. The stored Time is
					// reused on the server reply.
					role.Buff_MoreExp.Time = items[2] * 1000;
				}
			}
			
			if (item != null)
				role.Buff_MoreExp.SendUseConsumeHpMpItem(item);
		}
	}
	
	public class MyGameListener : GameListener
	{
		public MyGameListener(int act = 0, string strData = "", object objEx=null) : base(act, strData, objEx)
		{}
		
		public override void callBack(int act, string strData, object objEx)
		{
		}
	}
	
	// 停止道具，移除监听
	private void Clear()
	{
		// Does nothing when there is no countdown, so the item references and the flag then stay
		// as they are.
		if (_myTime != null)
		{
			MyTimeManager.GetInstance().RemoveTime(_myTime);
			_myTime = null;
			_useItem = null;
			_continuousUseItem = null;
			_isContinuousUse = false;
		}
	}
	
	// 发送使用道具消耗生命值、内力值consume
	private void SendUseConsumeHpMpItem(Item item)
	{
		// Stored so the reply handler knows which item to name and restart with.
		_useItem = item;
		
		short act = 754;
		DataOutputStream send = new DataOutputStream();
		send.writeShort(act);
		send.writeLong(GameData.GetServerTime());
		send.writeUTF(GameData.sessionId != null ? GameData.sessionId : string.Empty);
		send.writeInt( 0 );//0-模拟客户端发送 
		send.writeInt(_useItem.Id);
		string sendDebugInfo = "发送使用红蓝道具 id = " + _useItem.Id;
		
		Print.printString(TAG + "SendUseConsumeHpMpItem=" + sendDebugInfo);
		
		GameData.httpSender.send(act, send.toByteArray(), this, 
			sendDebugInfo, null, true, 4000);
	}
	
	public void callBack(int act, int result, string strData)
	{
	}
	
	public void callBack(int act, int result, string strData, string sendDebugInfo, object objEx)
	{
		try
		{
			Print.printString(TAG + "联网监听act=" + act + "(" + sendDebugInfo 
				+ "),result=" + result
				+ ",strData=" + strData);
			// Result 0 for act 754 restarts the countdown from the stored time, result 1 shows the
			// server's text, and any other result is only logged.
			if (result == 0)
			{
				//使用道具成功
				if (act == 754)
				{
					StartGameBuff(_useItem, _time);
					
					UI_Alert.ShowAlert("成功使用道具：" + _useItem.GoodsName, 
						1f);
				}
			}
			else if (result == 1)//提示消息
			{
				UI_Alert.ShowAlert(strData, 1f);
			}
		}
		catch (Exception e)
		{
			Print.printString(TAG + "异常=" + e.StackTrace);
		}
	}

	/// <summary>
	/// 获取指定功能道具
	/// </summary>
	public static Item GetSpecificFunctionItem(Goods.GOODS_TYPE type, int num)
	{
		// Returns the first bag item that matches both goods type and number.
		Item item = null;
		//判断背包中有没有同指定功能道具
		if (GameData.mainRole._bagGoods != null)
		{
			for (int i = 0; i < GameData.mainRole._bagGoods.Length; i++)
			{
				if (GameData.mainRole._bagGoods[i].GoodsType == type && GameData.mainRole._bagGoods[i].Number == num)
				{
					item = (Item)GameData.mainRole._bagGoods[i];
					break;
				}
			}
		}
		if (item == null)
		{
			// This Item is built only to get a name for the alert; the caller still receives null.
			item = new Item(type, num, 0);
			UI_Alert.ShowAlert("背包中没有：" + item.GoodsName + "，不能自动使用！", 
				1f);
			return null;
		}
		return item;
	}
	
	
	//下一次开始
	public static void NextStart(BuffType type)
	{
		if (type == BuffType.Type_MoreExp)
		{
			GameBuff gameBuff = GameData.mainRole.Buff_MoreExp;
			if (gameBuff == null)
				return;
			
			if (gameBuff._isContinuousUse)
			{
				// Acts only once the countdown is gone or timed out, so a running buff is left
				// alone.
				if (gameBuff._myTime == null || gameBuff._myTime.IsTimeOut)
				{
					if (gameBuff._isContinuousUse)
					{	//有道具可以使用
						Item itemSpecific = null;
						// The bag is matched on the type and number of the last used item, not on
						// the same object, so any matching stack continues the buff.
						if (gameBuff._useItem != null && GameData.mainRole._bagGoods != null)
						{
							for (int i = 0; i < GameData.mainRole._bagGoods.Length; i++)
							{
								Goods goods = GameData.mainRole._bagGoods[i];
								if (goods.GoodsType == gameBuff._useItem.GoodsType 
									&& goods.Number == gameBuff._useItem.Number)
								{
									itemSpecific = (Item)goods;
									break;
								}
							}
						}
						
						if(itemSpecific == null)
						{
							string missingName = gameBuff._useItem != null ? gameBuff._useItem.GoodsName : string.Empty;
							UI_Alert.ShowAlert("背包中没有道具：" + missingName + "，不能继续使用！", 
								1f);
							// Running out of the item ends continuous use through Clear.
							gameBuff.Clear();
							return;
						}
						
						gameBuff.SendUseConsumeHpMpItem(itemSpecific);
					}
					else
					{
						gameBuff.Clear();
					}
				}
			}
		}
	}
}
