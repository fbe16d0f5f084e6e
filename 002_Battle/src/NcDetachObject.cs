/*
 * Created on a parent object through Create, which stores a linked object. Effect speed changes
 * are passed on to that linked object only when they are applied at runtime.
 */
using UnityEngine;

public class NcDetachObject : NcEffectBehaviour
{
	public GameObject	m_LinkGameObject;

	public static void	Create( GameObject parentObj, GameObject linkObject )
	{
		NcDetachObject comp = parentObj.AddComponent<NcDetachObject>();
		comp.m_LinkGameObject	= linkObject;
	}

	public override void OnUpdateEffectSpeed( float fSpeedRate, bool bRuntime )
	{
		if ( bRuntime == true )
			AdjustSpeedRuntime( m_LinkGameObject, fSpeedRate );
	}

}
