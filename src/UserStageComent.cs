/*
 * Scrolling greeting text: InitTextData shows "name : coment", Update moves the object along its
 * right axis by 0.1 units per frame, and touching a trigger tagged OnEnemyDel destroys it.
 */
using UnityEngine;

public class UserStageComent : MonoBehaviour
{
    [SerializeField]
    TextMesh ComentText;
    float move_speed = 0.1f; //移動スピード

    //挨拶文の初期化
    public void InitTextData(string name , string coment)
    {
        ComentText.text = name + " : " + coment;
    }

    void Update()
    {
        //現在の座標に方向✕スピードを足して毎フレーム座標を求める
        transform.position += transform.right * move_speed;
    }

    //挨拶文の消去トリガー
    void OnTriggerEnter(Collider col)
    {
        if(col.gameObject.CompareTag("OnEnemyDel"))
        {
            Destroy(gameObject);
        }
    }
}
