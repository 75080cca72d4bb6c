/*
 * Controls a flying enemy with 1 hp. While the game is not paused, it moves forward each frame at
 * move_speed scaled by the current level, and each Update then checks for death. When hp reaches
 * zero, Dai spawns _dogTag at its position, plays the drop sound and calls Dlete, which destroys
 * it and adds kill counts and 50 score. Player contact stops it, gareki contact launches it with
 * random impulses, and deletion areas remove it with no reward.
 */
using UnityEngine;

namespace GameMain
{
    public class CrowEnemy : MonoBehaviour
    {
        public float move_speed = 0.5f;
        public float power;

        Rigidbody rb;
        BoxCollider ColliderMesh;

        bool moveFlg = true;
        private int hp;
        public GameObject _dogTag;


        void Awake()
        {
        }

        void Start()
        {
            ColliderMesh = GetComponent<BoxCollider>();
            rb = this.gameObject.GetComponent<Rigidbody>();
            // hp is set here, not in the Inspector, so a single Bullet hit (1) or ShotBullet hit
            // (20) brings it to zero.
            hp = 1;
        }
        void Update()
        {

            // As in Enemy_Ctl, every crow writes Time.timeScale each frame from
            // GameManager.isStop, and the same branch gates Move.
            if (!GameManager.isStop)
            {
                Move();
                Time.timeScale = 1;
            }
            else
            {
                Time.timeScale = 0;
            }
            // Dai has no run-once flag. It relies on Destroy finishing at the end of this frame,
            // so Update never runs again for a dead crow.
            Dai();
        }

        /// <summary>
        /// 移動
        /// </summary>
        private void Move()
        {
            if (moveFlg)
            {
                // The per-frame distance is move_speed times the level factor: with the default
                // 0.5, Level_2 gives 0.6 and Level_Final gives 1.0. A level value without a case
                // leaves the crow in place.
                switch (GameManager.levelcount)
                {
                    case Level.Level_1:
                        transform.position += this.transform.forward * move_speed;
                        break;
                    case Level.Level_2:
                        transform.position += this.transform.forward * move_speed * 1.2f;
                        break;
                    case Level.Level_3:
                        transform.position += this.transform.forward * move_speed * 1.3f;
                        break;
                    case Level.Level_4:
                        transform.position += this.transform.forward * move_speed * 1.6f;
                        break;
                    case Level.Level_Final:
                        transform.position += this.transform.forward * move_speed * 2.0f;
                        break;
                }
            }
            else
            {
                //移動を止める
                this.gameObject.GetComponent<Rigidbody>().velocity = Vector3.zero;
                this.gameObject.GetComponent<Rigidbody>().angularVelocity = Vector3.zero;
            }
        }

        /// <summary>
        /// HPがなくなったら消える
        /// </summary>
        void Dai()
        {
            if (hp <= 0)
            {
                // The collider and gravity are switched off before the drop, and Dlete then
                // destroys the object in the same frame.
                ColliderMesh.enabled = false;
                //物理演算オフ
                rb.useGravity = false;

                //アイテム生成
                Instantiate(_dogTag, gameObject.transform.position += new Vector3(0, 0, 0), gameObject.transform.rotation);

                SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("DropDogTag");

                Dlete();
            }
        }
        /// <summary>
        /// オブジェクト削除と評価表に使用する用のカウント
        /// </summary>
        public void Dlete()
        {
            // Destroy is deferred, so the counters and score below are still updated after this
            // call.
            Destroy(this.gameObject);
            //評価表で使用するためのカウント
            GameManager.enemy_kille_count++;
            
            //ボス戦での倒した数のカウント
            GameManager.nextBosscountKill++;

            //スコアのカウント
            GameManager.Score += 50;
        }

        /// <summary>
        /// 当たり判定
        /// </summary>
        /// <param name="col"></param>
        private void OnCollisionEnter(Collision col)
        {
            if (col.gameObject.tag == "Player")
            {
                moveFlg = false;
                rb.isKinematic = true;
                rb.useGravity = false;
                // After touching the Player, the crow stops moving for good, and turning its
                // collider into a trigger means it no longer pushes physically against the Player.
                ColliderMesh.isTrigger = true;
            }
            if (col.gameObject.tag == "gareki")
            {
                
                if (ColliderMesh != null)
                {
                    ColliderMesh.isTrigger = false;
                }

                // These impulse ranges along world up, forward and right match Enemy_Ctl's gareki
                // reaction.
                var randU = UnityEngine.Random.Range(500.0f, 650.0f);
                var randZ = UnityEngine.Random.Range(300.0f, 350.0f);
                var randX = UnityEngine.Random.Range(200.0f, 450.0f);

                SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("futtobi");
                if (rb != null)
                {
                    rb.freezeRotation = false;
                    //上に打ち上げる
                    rb.AddForce(Vector3.up * randU, ForceMode.Impulse);
                    rb.AddForce(Vector3.forward * randZ, ForceMode.Impulse);
                    rb.AddForce(Vector3.right * randX, ForceMode.Impulse);
                }
            }
            if(col.gameObject.tag == "Bullet")
            {
                hp -= 1;
                SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("hit");
            }
        }
        /// <summary>
        /// トリガーの当たり判定
        /// </summary>
        /// <param name="collision"></param>
        private void OnTriggerEnter(Collider collision)
        {
            if (collision.gameObject.tag == "OnEnemyDel" || collision.gameObject.tag == "DelArea")
            {
                // A deletion area removes the crow without Dlete, so there is no drop, count or
                // score.
                Destroy(this.gameObject);
            }
            if (collision.gameObject.tag == "ShotBullet")
            {
                hp -= 20;
                SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("hit");
            }
        }
    }
}
