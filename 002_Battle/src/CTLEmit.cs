using UnityEngine;

/// <summary>
/// Emit controller on an effect (the function icons' circle, FunctionModule.ShowCircle): the
/// particle systems under it emit for _time2stop seconds, then stop; below 0 they never stop.
/// </summary>
public class CTLEmit : MonoBehaviour
{
	public float _time2stop = 1f;

	void Update()
	{
		if (_time2stop < 0)
			return;
		_time2stop -= Time.deltaTime;
		if (_time2stop <= 0)
		{
			_time2stop = -1f;
			foreach (ParticleSystem ps in GetComponentsInChildren<ParticleSystem>())
				ps.enableEmission = false;
		}
	}
}
