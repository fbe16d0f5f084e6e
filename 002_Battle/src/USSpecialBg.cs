/*
 * Lays out a background from two or four mirrored copies of NGUI sprites so that they together
 * cover a w by h area. The layout runs once, in edit mode as well, on the frame after _isUpdataNow
 * is set, and _dir picks one of three layout methods. Each method takes the UISprite from the
 * configured objects, switches it to Filled and turns each copy by rotation. The two-sprite
 * layouts also resize the halves, while the four-sprite layout only repositions. Missing objects,
 * missing sprites or a non-positive w or h only log a message and leave the transforms unchanged.
 */
using UnityEngine; 


[ExecuteInEditMode]
public class USSpecialBg : MonoBehaviour 
{
	/// <summary>
	/// Values of _dir; any value other than 1 or 2 falls through to the four-sprite layout in
	/// Update.
	/// </summary>
	public enum Direction
	{
		Dir_Horizontal = 1,	
		Dir_Vertical = 2,
		Dir_HV = 3,
	}
	
	public GameObject _specialBg1;
	public GameObject _specialBg2;
	public GameObject _specialBg3;
	public GameObject _specialBg4;
	public bool _isUpdataNow;
	
	/// <summary>
	/// _defW and _defH are the reference size that SetSpecialBgHV measures its corner offsets from;
	/// only that method reads them.
	/// </summary>
	private float _defW = 330;
	private float _defH = 301;
	private float _overlapSize = 6;	//重叠的宽度，为了解决图片两边接缝处背景不一致的问题
	
	//显示区域的宽高
	public float w = 330f;
	public float h = 301f;
	
	public USSpecialBg.Direction _dir = USSpecialBg.Direction.Dir_Vertical;
	
	void Update ()
	{
		// One layout pass per request: clearing the flag afterwards keeps Update from rewriting
		// the transforms every frame, so setting _isUpdataNow again is how a change to w, h or
		// _dir gets applied.
		if (_isUpdataNow)
		{
			if (_dir == Direction.Dir_Horizontal)
			{
				SetSpecialBgHorizontal();
			}
			else if (_dir == Direction.Dir_Vertical)
			{
				SetSpecialBgVertical();		
			}
			else
			{
				SetSpecialBgHV();		
			}
			_isUpdataNow = false;
		}
	}

	private void SetSpecialBgVertical()
	{
		if (_specialBg1 != null && _specialBg2 != null)
		{
			if (w > 0 && h > 0)
			{
				UISprite _uiSpe1 = _specialBg1.GetComponent<UISprite>();
				UISprite _uiSpe2 = _specialBg2.GetComponent<UISprite>();
				// When the first object has no UISprite, this object's own UISprite takes its
				// place; the second one gets that fallback only when the first was found.
				if (_uiSpe1 == null)
				{
					_uiSpe1 = gameObject.GetComponent<UISprite>();
				}
				else if (_uiSpe2 == null)
				{
					_uiSpe2 = gameObject.GetComponent<UISprite>();
				}
				if (_uiSpe1 != null && _uiSpe2 != null)
				{
					_uiSpe1.type = UISprite.Type.Filled;
					_uiSpe2.type = UISprite.Type.Filled;
					_uiSpe1.transform.localEulerAngles = new Vector3(0, 0, 0);
					// The second half is turned 180 degrees about z, so the two copies face each
					// other across the seam.
					_uiSpe2.transform.localEulerAngles = new Vector3(0, 0, 180);
					_uiSpe1.fillDirection = UISprite.FillDirection.Vertical;
					_uiSpe2.fillDirection = UISprite.FillDirection.Vertical;
					_uiSpe1.invert = true;
					_uiSpe2.invert = true;
					
					// The midpoint of the two current y positions survives reruns because both
					// halves are placed symmetrically around it. Example: h = 301 puts the halves
					// 75.25 above and below it, each with a y scale of 156.5.
					float _center = (_uiSpe1.transform.localPosition.y + _uiSpe2.transform.localPosition.y)/2;
					_uiSpe1.transform.localPosition = new Vector3(_uiSpe1.transform.localPosition.x, _center + h/4 , _uiSpe1.transform.localPosition.z);
					_uiSpe2.transform.localPosition = new Vector3(_uiSpe2.transform.localPosition.x, _center - h/4 , _uiSpe2.transform.localPosition.z);
					
					_uiSpe1.transform.localScale = new Vector3(_uiSpe1.transform.localScale.x, h/2 + _overlapSize, _uiSpe1.transform.localScale.z);
					_uiSpe2.transform.localScale = new Vector3(_uiSpe2.transform.localScale.x, h/2 + _overlapSize, _uiSpe2.transform.localScale.z);
				}
				else
				{
					Sdk.Print.printString("两个背景图片的UISprite为NULL,不是UISprite");	
				}
			}
			else
			{
				Sdk.Print.printString("两个背景图片为NULL或设置宽高为0");	
			}
		}
		else
		{
			Sdk.Print.printString("两个背景图片为NULL或设置宽高为0");	
		}
	}
	
	
	private void SetSpecialBgHorizontal()
	{
		if (_specialBg1 != null && _specialBg2 != null)
		{
			if (w > 0 && h > 0)
			{
				UISprite _uiSpe1 = _specialBg1.GetComponent<UISprite>();
				UISprite _uiSpe2 = _specialBg2.GetComponent<UISprite>();
				if (_uiSpe1 == null)
				{
					_uiSpe1 = gameObject.GetComponent<UISprite>();
				}
				else if (_uiSpe2 == null)
				{
					_uiSpe2 = gameObject.GetComponent<UISprite>();
				}
				if (_uiSpe1 != null && _uiSpe2 != null)
				{
					_uiSpe1.type = UISprite.Type.Filled;
					_uiSpe2.type = UISprite.Type.Filled;
					_uiSpe1.transform.localEulerAngles = new Vector3(0, 0, 0);
					// Turning about y instead of z mirrors the second copy left to right.
					_uiSpe2.transform.localEulerAngles = new Vector3(0, 180, 0);
					_uiSpe1.fillDirection = UISprite.FillDirection.Horizontal;
					_uiSpe2.fillDirection = UISprite.FillDirection.Horizontal;
					_uiSpe1.invert = true;
					_uiSpe2.invert = true;
					
					// Same scheme as the vertical layout on the x axis: w = 330 places the halves
					// 82.5 to either side of the midpoint, each 171 wide.
					float _center = (_uiSpe1.transform.localPosition.x + _uiSpe2.transform.localPosition.x)/2;
					_uiSpe1.transform.localPosition = new Vector3(_center + w/4 , _uiSpe1.transform.localPosition.y, _uiSpe1.transform.localPosition.z);
					_uiSpe2.transform.localPosition = new Vector3(_center - w/4 , _uiSpe2.transform.localPosition.y, _uiSpe2.transform.localPosition.z);
					
					_uiSpe1.transform.localScale = new Vector3(w/2 + _overlapSize, _uiSpe1.transform.localScale.y, _uiSpe1.transform.localScale.z);
					_uiSpe2.transform.localScale = new Vector3(w/2 + _overlapSize, _uiSpe2.transform.localScale.y, _uiSpe2.transform.localScale.z);
				}
				else
				{
					Sdk.Print.printString("两个背景图片的UISprite为NULL,不是UISprite");	
				}
			}
			else
			{
				Sdk.Print.printString("两个背景图片为NULL或设置宽高为0");	
			}
		}
		else
		{
			Sdk.Print.printString("两个背景图片为NULL或设置宽高为0");	
		}
	}
	
	private void SetSpecialBgHV()
	{
		if (_specialBg1 != null && _specialBg2 != null && _specialBg3 != null && _specialBg4 != null)
		{
			if (w > 0 && h > 0)
			{
				UISprite _uiSpe1 = _specialBg1.GetComponent<UISprite>();
				UISprite _uiSpe2 = _specialBg2.GetComponent<UISprite>();
				UISprite _uiSpe3 = _specialBg3.GetComponent<UISprite>();
				UISprite _uiSpe4 = _specialBg4.GetComponent<UISprite>();
				if (_uiSpe1 != null && _uiSpe2 != null && _uiSpe3 != null && _uiSpe4 != null)
				{
					_uiSpe1.type = UISprite.Type.Filled;
					_uiSpe2.type = UISprite.Type.Filled;
					_uiSpe3.type = UISprite.Type.Filled;
					_uiSpe4.type = UISprite.Type.Filled;
					_uiSpe1.transform.localEulerAngles = new Vector3(0, 0, 0);
					_uiSpe2.transform.localEulerAngles = new Vector3(0, 180, 0);
					_uiSpe3.transform.localEulerAngles = new Vector3(0, 0, 180);
					_uiSpe4.transform.localEulerAngles = new Vector3(0, 180, 180);
					// Each sprite shows a quarter of a radial fill, and the four rotations (none,
					// about y, about z, about both) give that quarter its four orientations.
					_uiSpe1.fillDirection = UISprite.FillDirection.Radial360;
					_uiSpe2.fillDirection = UISprite.FillDirection.Radial360;
					_uiSpe3.fillDirection = UISprite.FillDirection.Radial360;
					_uiSpe4.fillDirection = UISprite.FillDirection.Radial360;
					_uiSpe1.fillAmount = 0.25f;
					_uiSpe2.fillAmount = 0.25f;
					_uiSpe3.fillAmount = 0.25f;
					_uiSpe4.fillAmount = 0.25f;
					_uiSpe1.invert = false;
					_uiSpe2.invert = false;
					_uiSpe3.invert = false;
					_uiSpe4.invert = false;
					
					// Offsets shrink as w and h approach the reference size: w = 330 gives 0, so
					// all four sit on the centre, while w = 200 moves them 65 to each side.
					float _outCoorX = _defW/2 - w/2;
					float _outCoorY = _defH/2 - h/2;
					// x comes from sprites 1 and 2 and y from sprites 1 and 4, the pairs that end
					// up on opposite sides of that axis, so a rerun finds the same centre.
					float _centerX = (_uiSpe1.transform.localPosition.x + _uiSpe2.transform.localPosition.x)/2;
					float _centerY = (_uiSpe1.transform.localPosition.y + _uiSpe4.transform.localPosition.y)/2;
					// Sprite 1 gets +x and -y offsets, 2 gets -x and -y, 3 gets -x and +y, and 4
					// gets +x and +y.
					_uiSpe1.transform.localPosition = new Vector3(_centerX + _outCoorX , _centerY - _outCoorY , _specialBg1.transform.localPosition.z);
					_uiSpe2.transform.localPosition = new Vector3(_centerX - _outCoorX , _centerY - _outCoorY , _specialBg2.transform.localPosition.z);
					_uiSpe3.transform.localPosition = new Vector3(_centerX - _outCoorX , _centerY + _outCoorY , _specialBg3.transform.localPosition.z);
					_uiSpe4.transform.localPosition = new Vector3(_centerX + _outCoorX , _centerY + _outCoorY , _specialBg4.transform.localPosition.z);			
				}
				else
				{
					Sdk.Print.printString("四个背景图片的UISprite为NULL,不是UISprite");	
				}	
			}
			else
			{
				Sdk.Print.printString("四个背景图片为NULL或设置宽高为0");	
			}
		}
		else
		{
			Sdk.Print.printString("四个背景图片为NULL或设置宽高为0");	
		}
	}
}
