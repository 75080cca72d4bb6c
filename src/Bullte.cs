/*
 * Fires a bullet along its negative local X axis at 35 units per second, setting the velocity once
 * in Awake. Hitting an object tagged Crow, Enemy or gareki hides and stops it, disables its
 * collider, shows the hit effect and destroys it 0.3 seconds later. A DelBullet hit removes it at
 * once without the effect.
 */
using UnityEngine;


//弾の動きを制御する
public class Bullte : MonoBehaviour {

    //HitEfect
    [SerializeField]
    private GameObject HitEfect = null;

    //弾のスピード
    private float speed = 35f;

	/// <summary>
	/// 初期化
	/// </summary>
	void Awake () {
        GetComponent<Rigidbody>().velocity = transform.right.normalized * (-speed);
	}

    // Update is called once per frame
    void Update () {
		
	}

    void OnCollisionEnter(Collision col)
    {
        if (col.gameObject.tag == "Crow" || col.gameObject.tag == "Enemy" || col.gameObject.tag == "gareki")
        {
            GetComponent<MeshRenderer>().enabled = false;
                GetComponent<Rigidbody>().velocity = transform.right.normalized * 0;
            this.gameObject.GetComponent<BoxCollider>().enabled = false;
            HitEfect.SetActive(true);
            // 弾を消滅
            Destroy(this.gameObject,0.3f);
        }

        if (col.gameObject.tag == "DelBullet")
        {
            GetComponent<MeshRenderer>().enabled = false;
            GetComponent<Rigidbody>().velocity = transform.right.normalized * 0;
            this.gameObject.GetComponent<BoxCollider>().enabled = false;

            // 弾を消滅
            Destroy(this.gameObject);
        }
    }
}
