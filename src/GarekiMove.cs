using UnityEngine;
using GameMain;

public class GarekiMove : MonoBehaviour {

      /// <summary>
      /// Movement per fixed step, indexed by the Level value, so it needs one entry per Level, 5 in
      /// all.
      /// </summary>
      float[] move_speed = new float[]{ 0.1f, 0.4f, 0.4f, 0.42f, 0.45f }; //ベルトレーン移動値

    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    void FixedUpdate()
    {
        Move();
    }

    void Move()
    {
        this.transform.position -= transform.right * move_speed[(int)GameManager.levelcount];
    }

    void OnTriggerEnter(Collider col)
    {
       // Debris is destroyed only when it enters a trigger tagged OnEnemyDel.
       if(col.gameObject.tag == "OnEnemyDel")
       {
           Destroy(gameObject);
       }
    }
}
