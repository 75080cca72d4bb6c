// Host part: Unity's physics keeps the player standing on the stage. Here this script on the stage
// does it each physics step: at or below the ground height (a little under the player's start, as
// Player_Ctl's ground test expects) it holds the player there, stops its fall, and reports the
// contact with the stage (OnCollisionEnter on landing, OnCollisionStay while it stays).
using UnityEngine;

namespace Host
{
    public class Ground : MonoBehaviour
    {
        public Rigidbody player;
        public float height = -7.3f;
        bool standing;

        void FixedUpdate()
        {
            if (player == null || !player.gameObject.activeInHierarchy) return;
            Vector3 p = player.transform.position;
            if (p.y > height)
            {
                standing = false;
                return;
            }
            player.transform.position = new Vector3(p.x, height, p.z);
            Vector3 v = player.velocity;
            if (v.y < 0) player.velocity = new Vector3(v.x, 0, v.z);
            Physics.ReportContact(player.gameObject, gameObject, false, standing);
            standing = true;
        }
    }
}
