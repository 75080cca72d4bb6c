/*
 * Moves this object along its own right axis each physics step, faster while the player slides.
 * While spawning is on, it also spawns the first MallEnemy prefab at its own position on a fixed
 * random interval. Awake finds the Player-tagged object and its Player_Ctl, whose sriding flag
 * picks the speed. Trigger zones tagged OnEnemyStart and OnEnemyEnd switch spawning on and off,
 * and OnEnemyDel destroys the object.
 */
using System.Collections.Generic;

using UnityEngine;

namespace GameMain {
  public class MallObje : MonoBehaviour {
    public const float move_speed01 = 0.08f;
    public float Mall_EnemyTime;
    public float OnEnemyTime;
    private GameObject _player;
    private Player_Ctl _playercs;

    //時間経過で敵が出現するかどうかのフラグ
    public bool Enemy_flg;

    [SerializeField]
    private List<GameObject> MallEnemy = new List<GameObject>();

    private void Awake() {
      Enemy_flg = false;
      // Picked once per object, so each copy keeps its own interval, somewhere between 3.0 and 8.5
      // seconds.
      OnEnemyTime = Random.Range(3.0f, 8.5f);

      _player = GameObject.FindWithTag("Player");
      _playercs = _player.GetComponent<Player_Ctl>();
    }

    private void Start() {
    }

    private void Update() {
    }

    private void FixedUpdate() {
      if ( !GameManager.GameOver && _player != null ) {
        Move();
      }
      // Runs outside the game-over check, so the spawn timer keeps counting after game over.
      OnEnemy();
    }

    private void OnEnemy() {
      // The timer grows even while Enemy_flg is false, so if it has already passed OnEnemyTime, a
      // spawn happens on the first step after the flag turns on.
      Mall_EnemyTime += Time.deltaTime;
      if ( Mall_EnemyTime > OnEnemyTime && Enemy_flg ) {
        Instantiate(MallEnemy[0], transform.position, transform.rotation);
        Mall_EnemyTime = 0;
      }
    }

    private void Move() {
      if ( _playercs.sriding ) {
        // 0.08 × 3.5 gives 0.28 units per physics step instead of 0.08.
        transform.position += transform.right * move_speed01 * 3.5f;
      }
      else {
        transform.position += transform.right * move_speed01;
      }
    }

    private void OnTriggerEnter(Collider col) {
      if ( col.gameObject.CompareTag("OnEnemyStart") ) {
        Enemy_flg = true;
      }
      if ( col.gameObject.CompareTag("OnEnemyEnd") ) {
        Enemy_flg = false;
      }
      if ( col.gameObject.CompareTag("OnEnemyDel") ) {
        Destroy(gameObject);
      }
    }
  }
}
