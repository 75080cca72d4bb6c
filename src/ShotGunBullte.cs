/*
 * Moves a bullet at a fixed speed and destroys it when it enters a trigger tagged "DelBullet".
 */
using UnityEngine;

public class ShotGunBullte : MonoBehaviour
{
    public Collider thisCol;
    //着弾エフェクト
    [SerializeField] private GameObject HitEfect;
    float speed = 50f;

    private void Awake()
    {
        // Velocity is set once in Awake along the negative local right axis, at 50 units per
        // second.
        GetComponent<Rigidbody>().velocity = transform.right.normalized * -speed;

    }

    // Update is called once per frame
    void Update()
    {

    }

    private void OnTriggerEnter(Collider col)
    {

        //削除
        if (col.gameObject.tag == "DelBullet")
        {
            thisCol.isTrigger = false;


            Destroy(gameObject);

        }

    }
}
