/*
 * Enemy projectile that Awake sends along its negative local right axis at 25 units per second.
 * Hitting a Player hides the mesh, stops the bullet, disables its box collider, shows HitEfect and
 * removes it 0.3 s later. Entering a DelBullet trigger removes it at once with no effect shown.
 */
using UnityEngine;

public class EnemyBullet : MonoBehaviour
{
    private float speed = 25;
    [SerializeField]
    GameObject HitEfect;
    /// <summary> 弾のメッシュ </summary>
    public MeshRenderer _mesh;
    void Awake()
    {
        GetComponent<Rigidbody>().velocity = this.transform.right.normalized * -speed;
    }
    void Update()
    {
        
    }
    
    private void OnCollisionEnter(Collision col)
    {
        if(col.gameObject.tag == "Player")
        {
            _mesh.enabled = false;
            GetComponent<Rigidbody>().velocity = this.transform.right.normalized * 0;
            gameObject.GetComponent<BoxCollider>().enabled = false;
            HitEfect.SetActive(true);
            Destroy(this.gameObject,0.3f);
        }
    }

    private void OnTriggerEnter(Collider col)
    {
        if(col.gameObject.tag =="DelBullet")
        {
            _mesh.enabled = false;
            GetComponent<Rigidbody>().velocity = this.transform.right.normalized * 0;
            gameObject.GetComponent<BoxCollider>().enabled = false;
            Destroy(this.gameObject);
        }
    }
}
