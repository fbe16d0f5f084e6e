/*
 * Button behaviour driven by NGUI-style message callbacks. A click reaches TouchCenter.OnClick
 * only when no tutorial limit or new-function screen blocks it and the button is not a long-touch
 * one; long-touch buttons report presses instead. It can also shift the first child label down
 * while the button is pressed.
 */
using UnityEngine;

namespace Sdk
{
public class Click : MonoBehaviour
{
	const string TAG = "Click ";
	public bool isMoveLabel = false;
	public byte OnPressLabelYOffset = 3;
	public bool isAlowLongTouch = false;
	
	UILabel btnLabel = null;
	Vector3 labelinitialPos;
	
	void Start()
	{
		// Only the first child holding a UILabel is used, and its local position at Start becomes
		// the rest position.
		if(isMoveLabel)
		{
			foreach(Transform t in gameObject.transform)
			{
				btnLabel = t.GetComponent<UILabel>();
				if(btnLabel != null)
				{
					labelinitialPos = btnLabel.transform.localPosition;
					break;
				}
			}
		}
	}

	void OnClick()
	{
		// Objects on layer 30 skip both the tutorial check and the new-function check and go
		// straight to the long-touch test.
		if(gameObject.layer != 30)
		{
			
			string strTeachId = UI_Teach.CheckClickLimit(TAG + "OnClick()", gameObject);
			if(!string.IsNullOrEmpty(strTeachId))
			{
				return ;
			}

			if(null != FunctionModule.curNewFunctionModule)	//当前是否是新手界面
			{
				return;
			}
			
		}
		
		if(isAlowLongTouch)		//这个按钮是否允许长按
			return;
		
		TouchCenter.OnClick(gameObject);
	}
	
	void OnPress(bool isPress)
	{
		if(isMoveLabel)
		{
			if(btnLabel != null)
			{
				if(isPress)
				{
					Vector3 pos;
					pos.x = labelinitialPos.x;
					// With a rest y of 10 and an offset of 3, the pressed label sits at y 7;
					// release restores the saved position.
					pos.y = labelinitialPos.y - OnPressLabelYOffset;
					pos.z = labelinitialPos.z;
					btnLabel.transform.localPosition = pos;						
				}
				else
				{										
					btnLabel.transform.localPosition = labelinitialPos;					
				}
			}
		}
		
		if(isAlowLongTouch)		//这个按钮是否允许长按
			TouchCenter.OnPress(gameObject);
	}

	void OnEnable()
	{
		// Resets a label left shifted if the button was disabled while pressed. On the first
		// enable Start has not run yet, so btnLabel is null and nothing happens.
		if(isMoveLabel && btnLabel)
		{
			btnLabel.gameObject.transform.localPosition = labelinitialPos;
		}
	}
}
}
