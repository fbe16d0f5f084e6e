/*
 * Slides two sprites like a curtain: showing moves the upper one down and the lower one up by 98
 * from their Awake positions, and hiding returns them, each through a per-frame coroutine.
 */
using System.Collections;
using UnityEngine;

public class CMUICurtain : MonoBehaviour
{
	public UISprite _Upper;
	public UISprite _Lower;

	Vector3 _posBirthUpper;
	Vector3 _posBirthLower;

	float _Pos = 0f;
	float _PosTarget = 0f;

	public float _Damp = 5f;

	void Awake()
	{
		_posBirthLower = _Lower.transform.localPosition;
		_posBirthUpper = _Upper.transform.localPosition;
	}

	public void ShowCurtain()
	{
		_PosTarget = 98f;

		StartCoroutine("UpdateCurtain");
	}

	public void HideCurtain()
	{
		_PosTarget = 0f;

		StartCoroutine("UpdateCurtain");
	}

	IEnumerator UpdateCurtain()
	{
		while(true)
		{
			// With _Damp at 5 and 60 fps, each frame closes about 8% of the remaining gap.
			_Pos = Mathf.Lerp(_Pos, _PosTarget, Time.deltaTime * _Damp);

			Vector3 p = _Upper.transform.localPosition;
			p.y = _posBirthUpper.y - _Pos;
			_Upper.transform.localPosition = p;

			p = _Lower.transform.localPosition;
			p.y = _posBirthLower.y + _Pos;
			_Lower.transform.localPosition = p;

			if(Mathf.Abs(_Pos - _PosTarget) > 0.05f) yield return null;
			else
			{
				// Lerp never quite reaches the target, so the offset is snapped and applied
				// exactly.
				_Pos = _PosTarget;

				p = _Upper.transform.localPosition;
				p.y = _posBirthUpper.y - _Pos;
				_Upper.transform.localPosition = p;

				p = _Lower.transform.localPosition;
				p.y = _posBirthLower.y + _Pos;
				_Lower.transform.localPosition = p;

				break;
			}
		}
	}
}
