/*
 * Plays a short pop on a mesh: Start sets a mirrored scale of 150, InEffect raises the material
 * alpha toward 0.8 over about a third of a second, then after 0.3 s OutEffect fades it out over
 * about a quarter second while the scale grows from 150 to 600.
 */
using UnityEngine;
using System.Collections;

public class Race321 : MonoBehaviour 
{
	private const float kFinalAlpha = 0.8f; // 0.8f
	private float _factor;
	private Material _mat;
	private void Awake()
	{
		_mat = GetComponent<MeshRenderer>().material;
	}
	// Use this for initialization
	void Start ()
	{
		_factor = 0.0f;
		transform.localScale = new Vector3(-1.0f, 1.0f, -1.0f) * 150.0f;
		StartCoroutine("InEffect");
	}
	private IEnumerator InEffect()
	{
		while(true)
		{
			_factor += Time.deltaTime * 3.0f;
			_factor = Mathf.Min(1.0f, _factor);
			if( _factor < 1.0f )
			{
				_mat.color = new Color(1.0f, 1.0f, 1.0f, kFinalAlpha * _factor);
				yield return null;
			}
			else break;
		}
		Invoke("OnOutStart", 0.3f);
	}
	private void OnOutStart()
	{
		_factor = 0.0f;
		StartCoroutine("OutEffect");
	}
	private IEnumerator OutEffect()
	{
		while(true)
		{
			_factor += Time.deltaTime * 4.0f;
			_factor = Mathf.Min(1.0f, _factor);
			if( _factor < 1.0f )
			{
				float fac = 1.0f - _factor;
				_mat.color = new Color(1.0f, 1.0f, 1.0f, kFinalAlpha * fac);
				// As fac falls from 1 to 0, the lerp moves from 1.5 to 6, so the scale grows from
				// 150 to 600 as it fades.
				transform.localScale = new Vector3(-1.0f, 1.0f, -1.0f) * 100.0f * Mathf.Lerp(6.0f, 1.5f, fac);
				yield return null;
			}
			else break;
		}
	}
}
