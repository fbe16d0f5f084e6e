/*
 * Drives the award camera along fixed positions: Setup puts it at a start pose, then UpdateCamera
 * moves it linearly to a second point over two seconds while the field of view eases toward 45.
 * Setup4Award later eases the camera from that second point to a third point, with the factor
 * closing a share of the remaining gap each frame, so it slows as it nears the end.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class RaceAwardCamera : MonoBehaviour 
{
	public float _Radius = 8.0f;	//半径
	public float _RotSpeed = 30.0f;	//旋转速度

	private Vector3		_Target;	//原点	
	private float		_Rot;		//旋转参数
	private float		_camFactor;	//内外摄像机因子

	public void Setup (List<Racer> Racers)
	{
		transform.position = new Vector3(17.56916f, 7.466444f, 48.2697f);
		transform.rotation = Quaternion.Euler(17.80114f, 199.2912f, 359.5237f);
		camera.fieldOfView = 35.0f;
		_camFactor = 0.0f;
		StartCoroutine("UpdateCamera");
	}
	private IEnumerator UpdateCamera()
	{
		while(true)
		{
			Vector3 pos = new Vector3(17.56916f, 7.466444f, 48.2697f);
			Vector3 pos2 = new Vector3(19.60565f, 8.194657f, 54.31714f);
			_camFactor += Time.deltaTime * 0.5f;
			_camFactor = Mathf.Min(1.0f, _camFactor);
			transform.position = Sdk.Tools.lerp(pos, pos2, _camFactor);
			// The field of view is lerped from its current value each frame with a growing factor,
			// so it reaches exactly 45 once the factor hits 1.
			camera.fieldOfView = Mathf.Lerp(camera.fieldOfView, 45.0f, _camFactor);
			if( _camFactor < 1.0f )
				yield return null;
			else break;
		}
	}

	public void Setup4Award ()
	{
		_camFactor = 0.0f;
		StartCoroutine("Update4Award");
	}
	private IEnumerator Update4Award()
	{
		while(true)
		{
			Vector3 pos = new Vector3(19.60565f, 8.194657f, 54.31714f);
			Vector3 pos2 = new Vector3(16.84413f, 8.171478f, 55.29162f);
			// The factor closes a share of the remaining gap to 1 each frame instead of growing by
			// a fixed step.
			_camFactor = Mathf.Lerp(_camFactor, 1.0f, Time.deltaTime * 5.0f);
			transform.position = Sdk.Tools.lerp(pos, pos2, _camFactor);
			if( _camFactor < 1.0f )
				yield return null;
			else break;
		}
	}
}
