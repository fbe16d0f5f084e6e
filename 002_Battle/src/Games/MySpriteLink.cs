using UnityEngine;

namespace Games
{
	/// <summary>
	/// Links a model to its sprite: a touch on the model finds the sprite, and the sprite's Update
	/// and FixedUpdate run each frame through the model it has now (a model it has replaced does
	/// not run it).
	/// </summary>
	public class MySpriteLink : MonoBehaviour
	{
		public MySprite MySprite;

		void Update()
		{
			if (MySprite != null && MySprite.Obj_Model == gameObject)
			{
				MySprite.Update();
			}
		}

		void FixedUpdate()
		{
			if (MySprite != null && MySprite.Obj_Model == gameObject)
			{
				MySprite.FixedUpdate();
			}
		}
	}
}
