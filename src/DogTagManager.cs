/*
 * Drives a dropped tag pickup. Each physics step pushes the body down by _downMovespeed and spins
 * it 5 degrees about y. After the tag touches the object named DogTagMoveLine, it stops using
 * gravity, locks its y position and slides toward negative x. It is destroyed when a Player enters
 * its trigger.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DogTagManager : MonoBehaviour
{

    
    private bool _moveFlg;
    public float _downMovespeed;

    public Rigidbody rd;

    private void Awake()
    {
        
    }

    void FixedUpdate()
    {

        
        rd.AddForce(Vector3.down * _downMovespeed);

        //yを軸に回転
        this.transform.Rotate(new Vector3(0, 5, 0));

        if (_moveFlg)
        {

            rd.AddForce(Vector3.down * 0);

            // Once the flag is set, a new coroutine starts every step. MoveItem does all its work
            // before its only yield, so each step shifts the tag 0.3 units along -x.
            StartCoroutine(MoveItem());
        }
    }

    IEnumerator MoveItem()
    {

        //重力をオフに
        rd.useGravity = false;

        //Y座標を固定
        rd.constraints = RigidbodyConstraints.FreezePositionY;


        //左右移動
        this.transform.position += new Vector3(-0.3f, 0, 0);


        yield return null;
    }

    /// <summary>
    /// 当たり判定
    /// </summary>
    /// <param name="collision"></param>
    private void OnTriggerEnter(Collider collision)
    {
        if (collision.gameObject.name == "DogTagMoveLine")
        {
            _moveFlg = true;
        }
        if (collision.gameObject.CompareTag("Player"))
        {
            Destroy(this.gameObject);
        }
    }
}
