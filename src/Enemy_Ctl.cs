/*
 * Controls a walking ground enemy. While the shared MovFlg is set and the game is not paused, it
 * creeps forward each frame, and inside the LookAtLine trigger it gets a one-off burst of speed.
 * Collisions and triggers lower hp, stop it at the Player, launch it on gareki, or remove it in
 * deletion areas. When Update sees hp at zero, it drops a dog tag and runs Dlete, which plays the
 * death animation, waits one second, may spawn Item, destroys the enemy and adds to GameManager's
 * kill counts and score.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UserDatas;
using GameMain;
public class Enemy_Ctl : MonoBehaviour
{
    [SerializeField]
    private GameObject Item;
    private Animator Enemy_Anim;
    public float[] move_sp;
    public float[] upmove_sp;
 
    public float power;

    Rigidbody rb;
    BoxCollider ColliderMesh;

    /// <summary>
    /// Static, so one assignment starts or stops every Enemy_Ctl at once.
    /// </summary>
    public static bool MovFlg = false;
    [SerializeField]
    private GameObject _dogTagItem;
    [SerializeField]
    private Transform target;
    public int hp;

    bool m_delflg = false;

    /// <summary>名前の描置ボード</summary>
    public TextMesh NameText;

    UserData _userData = new UserData();


    /// <summary>
    /// Distance moved per Update frame while walking. It is not scaled by deltaTime, so the pace
    /// follows the frame rate; Dlete also uses it for a final step.
    /// </summary>
    float startMove = 0.1f;

    bool moveFlg = true;

    bool speedUpFlg = false;

    public void InitName(string name)
    {
        NameText.text = name;
    }

    private void Awake()
    {
        _userData.InitStatus();
    }
    void Start()
    {
        Enemy_Anim = GetComponent<Animator>();
        ColliderMesh = GetComponent<BoxCollider>();
        rb = this.gameObject.GetComponent<Rigidbody>();

        Enemy_Anim.SetBool("Aruki", true);
    }

    void Update()
    {
        //プレイヤーが近くに来たら移動スタート
        if (Enemy_Ctl.MovFlg)
        {
            // Every moving enemy writes Time.timeScale each frame from GameManager.isStop. Update
            // keeps running at scale 0, which lets it set the scale back to 1 once the pause ends.
            if (!GameManager.isStop)
            {
                Move();
                Time.timeScale = 1;
            }
            else
            {
                Time.timeScale = 0;
            }
        }

        if (hp <= 0)
        {
            // m_delflg limits the tag drop, drop sound and Dlete to a single run, since hp stays
            // at or below zero on every later frame until the object is gone.
            if (m_delflg == false)
            {
                //アイテム生成
                Instantiate(_dogTagItem, gameObject.transform.position += new Vector3(0, 0, 0),gameObject.transform.rotation);
                SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("DropDogTag");
                StartCoroutine(Dlete());
                m_delflg = true;
            }
        }
    }

    /// <summary>
    /// 移動
    /// </summary>
    private void Move()
    {
        if (moveFlg)
        {
            transform.position += this.transform.forward * startMove;
        }
        else
        {
            //移動を止める
            this.gameObject.GetComponent<Rigidbody>().velocity = Vector3.zero;
            this.gameObject.GetComponent<Rigidbody>().angularVelocity = Vector3.zero;
        }
    }

    /// <summary>
    /// すばやい移動
    /// </summary>
    /// <returns></returns>
    IEnumerator MoveSpeedUp()
    {        
        // Each step is a single jump of the position, not a continuous speed. move_sp and
        // upmove_sp are indexed by the integer value of GameManager.levelcount, so both arrays
        // need an entry for every level reached; the wait between the jumps is picked uniformly
        // from 0.5 to 1.5 seconds.
        var ramdomInvoke = UnityEngine.Random.Range(0.5f, 1.5f);
      
        //一定時間後に走り出す
        transform.position += this.transform.forward * move_sp[(int)GameManager.levelcount];
        yield return new WaitForSeconds(ramdomInvoke);

        //レベルの数値によって速さの設定を変更させる
        transform.position += this.transform.forward * upmove_sp[(int)GameManager.levelcount];

        yield break;
    }

    /// <summary>
    /// item出現
    /// </summary>
    public void ItemRespon()
    {
        StartCoroutine(ItemDrop());
    }

    /// <summary>
    /// HPがなくなったら消える
    /// </summary>
    /// <returns></returns>
    public IEnumerator Dlete()
    {
        // Set here as well, so a Dlete started through this public method also blocks the hp check
        // in Update.
        m_delflg = true;

        //死ぬ前に少しだけ移動する
        transform.position += this.transform.forward * startMove;
        
        SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("ZombieDeath");
        Enemy_Anim.SetTrigger("Dai");
        // Disabling the collider stops further hits during the one-second death wait; the Player
        // branch in OnCollisionEnter reads this state.
        ColliderMesh.enabled = false;
        //物理挙動オフ
        rb.useGravity = false;
        yield return new WaitForSeconds(1);
        
        //一定確率でアイテム出現
        ItemRespon();
        // ItemRespon starts ItemDrop just before this, and a coroutine runs up to its first yield
        // immediately, so the roll and any spawn happen before the destroy. Destroy takes effect
        // at the end of the frame, so the counters below still update.
        Destroy(this.gameObject);
        
        //評価表で使用するためのカウント
        GameManager.enemy_kille_count++;
        //ボス戦での倒した数のカウント
        GameManager.nextBosscountKill++;

        //スコアのカウント
        GameManager.Score += 10;
    }

    /// <summary>
    /// Playerとの当たり判定
    /// </summary>
    /// <param name="col"></param>
    private void OnCollisionEnter(Collision col)
    {
        if (col.gameObject.tag == "Player")
        {
            // Touching the Player halts Move for good, since moveFlg is never set back, and
            // kinematic mode keeps the body from being pushed.
            moveFlg = false;
            Enemy_Anim.SetTrigger("Attack");
            rb.isKinematic = true;
            rb.useGravity = false;
        
            if (!ColliderMesh.enabled)
            {
                ColliderMesh.isTrigger = true;
            }
        }

        if (col.gameObject.tag == "gareki")
        {
            if(ColliderMesh != null)
            {
                ColliderMesh.isTrigger = false;
            }

            // Impulse sizes are random per hit along world axes: up 500 to 650, forward 300 to 350
            // and right 200 to 450. freezeRotation is released so the body can tumble.
            var randU = UnityEngine.Random.Range(500.0f, 650.0f);
            var randZ = UnityEngine.Random.Range(300.0f, 350.0f);
            var randX = UnityEngine.Random.Range(200.0f, 450.0f);

            SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("futtobi");
            if (rb != null)
            {
                rb.freezeRotation = false;
                //上に打ち上げる
                rb.AddForce(Vector3.up * randU,ForceMode.Impulse);
                rb.AddForce(Vector3.forward * randZ,ForceMode.Impulse);
                rb.AddForce(Vector3.right * randX,ForceMode.Impulse);
            }
        }
        if (col.gameObject.tag == "Bullet")
        {
            // A Bullet collision costs 1 hp, while a ShotBullet trigger costs 5; death is handled
            // in Update, not here.
            hp-=1;
            SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("hit");
        }
    }

    /// <summary>
    /// トリガーに入った時（すばやい移動する為の判定）
    /// </summary>
    /// <param name="collision"></param>
    private void OnTriggerEnter(Collider collision)
    {
        if(collision.gameObject.name== "LookAtLine")
        {
            this.transform.LookAt(target);
        }
        // A deletion area destroys the enemy without Dlete, so no tag, score or kill count is
        // added.
        if (collision.gameObject.tag == "OnEnemyDel" || collision.gameObject.tag == "DelArea")
        {
            Destroy(this.gameObject);
        }
        if (collision.gameObject.tag == "ShotBullet")
        {
            hp-=5;
            SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("hit");
        }
    }
    /// <summary>
    /// トリガーのなかに入っているとき
    /// </summary>
    /// <param name="collision"></param>
    private void OnTriggerStay(Collider collision)
    {
        // The speed-up also waits until animator layer 0 is in a state other than BaseLayer.Entry.
        if (collision.gameObject.name == "LookAtLine")
        {
            //すばやく動いているかどうか
            if(!speedUpFlg && !Enemy_Anim.GetCurrentAnimatorStateInfo(0).IsName("BaseLayer.Entry"))
            {
                // OnTriggerStay comes every physics step inside LookAtLine; speedUpFlg lets one
                // speed-up start per enemy.
                speedUpFlg = true;
                StartCoroutine(MoveSpeedUp());               
            }
        }
    }

    /// <summary>
    /// アイテム出現
    /// </summary>
    /// <returns></returns>
    IEnumerator ItemDrop()
    {
        //出現確率
        var RandomPar = UnityEngine.Random.Range(0f, 100f);
        // RandomPar is uniform from 0 to 100, so Lucky acts as a percentage; with Lucky 25, about
        // one death in four spawns Item at the enemy's position.
        if (RandomPar < UserData.Lucky)
        {
            //一定確率でアイテム出現
            Instantiate(Item, this.gameObject.transform.position +=new Vector3(0,0,0), this.gameObject.transform.rotation);

        }
        yield return null;
    }
}
