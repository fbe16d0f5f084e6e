/*
 * Moves the main camera between racers during selection. Setup snaps to the chosen racer. PickNext
 * and PickLast step the index with wrap-around and start SwitchRacer, which eases the camera over
 * and then tells the select UI which racer is shown.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class RaceSelectCamera : MonoBehaviour
{
	int		_Sel;			
	USRaceSelect _USSelect;
	
	Vector3	_pos2;		
	Vector3	_at;
	Vector3	_at2;	

	List<Racer>	_Racers;

	public void Setup(List<Racer> Racers, USRaceSelect uiSelect, int sel)
	{	
		_USSelect = uiSelect;
		_Racers = Racers;
		_Sel = sel;

		Lookat(_Sel);
		_at = _at2;

		transform.position = _pos2;
		transform.LookAt(_at, Vector3.up);

		_USSelect.OnRacerSelected(_Sel);
	}

	void Lookat(int sel)
	{
		var racer = _Racers[sel];
		_at2 = racer.transform.position;
		// The camera stands 7 units in front of the racer and 2 up, looking back at it.
		_pos2 = _at2 + racer.transform.forward * 7 + Vector3.up * 2;		
	}

	public void PickNext()
	{
		_Sel++;
		if (_Sel >= _Racers.Count)
			_Sel = 0;

		Lookat(_Sel);

		StartCoroutine("SwitchRacer");
	}

	public void PickLast()
	{
		_Sel--;
		if (_Sel < 0)
			_Sel = _Racers.Count - 1;

		Lookat(_Sel);

		StartCoroutine("SwitchRacer");
	}

	IEnumerator SwitchRacer()
	{
		while (true)
		{			
			transform.position = Sdk.Tools.lerp(transform.position, _pos2, Time.deltaTime * 8);
			_at = Sdk.Tools.lerp(_at, _at2, Time.deltaTime * 8.5f);
			transform.LookAt(_at);

			float dis = (_pos2 - transform.position).magnitude;
			if (dis <= 0.005f)
				break;

			yield return null;
		}

		transform.position = _pos2;
		transform.LookAt(_at2);

		_USSelect.OnRacerSelected(_Sel);
	}	
}
