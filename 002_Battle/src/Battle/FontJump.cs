/*
 * Makes an object hop up once after a delay and then settle back at its starting height. Start
 * records the starting height and time. After delay seconds, each Update moves the object by speed
 * and lowers speed by 0.5, so it rises, falls, and snaps to startY once it drops below it.
 */
using UnityEngine;

namespace Battle
{
    public class FontJump : MonoBehaviour
    {
        float startTime;
        public float delay;
        bool move = false;
        private float startY;
        float speed = 4;
        float gravity = -50f;

        // Use this for initialization
        void Start()
        {
            this.move = true;
            startY = base.gameObject.transform.localPosition.y;
            startTime = Time.time;
        }

        void Update()
        {
            if (move && Time.time - startTime >= delay) {
                // The change is per frame, not per second. Starting from 4, the moving frames add
                // 3.5, 3.0, 2.5 and so on, reaching 14 above the start after eight frames. On the
                // sixteenth frame the object would go 4 below the start, so it snaps back and
                // stops.
                speed += gravity * 0.01f;
                float localY = base.gameObject.transform.localPosition.y + speed;
                base.gameObject.transform.localPosition = new Vector3(base.gameObject.transform.localPosition.x, localY, base.gameObject.transform.localPosition.z);
                if (localY < startY) {
                    localY = startY;
                    base.gameObject.transform.localPosition = new Vector3(base.gameObject.transform.localPosition.x, localY, base.gameObject.transform.localPosition.z);
                    this.move = false;
                }
            }
        }
    }
}
