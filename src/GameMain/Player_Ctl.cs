/*
 * Controls the player in the main game: mouse swipes or the s and a keys make it slide or jump, a
 * UI button fires the current weapon, and contact with hazards ends the run. Start puts an
 * AnimatorOverrideController over the existing controller. RealtimeMotion can then replace the
 * Run, Jump and Attack clips and show the matching weapon model whenever wepon.nowWepon differs
 * from the cached TypeWepon. Attack_flg gates firing: each attack path clears it, and a timed
 * coroutine or AttackOn sets it again. On a fatal contact the handlers set daed_flg and one cause
 * flag; a UniRx stream waiting for daed_flg then sends the matching message to rytryManager and
 * requests GameManager.MODE.EndGame.
 */
using System;
using System.Collections;

using UniRx;

using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace GameMain {
  public class Player_Ctl : MonoBehaviour {
    private Animator Player_Anim;
    //ランキングで登録した名前がここに入る
    [SerializeField]
    private TextMesh PlayerName;

    [SerializeField]
    private GameObject bullet;

    [SerializeField]
    private GameObject shotGunBullte;

    //ピストル以外のモデルをもたせておく
    [SerializeField]
    private GameObject[] Wepon;

    /// <summary>
    /// Gates shooting: each attack path clears it, and Attack_Span (0.2 s), ShotGunAttack_Span (0.4
    /// s) or AttackOn sets it again.
    /// </summary>
    private bool Attack_flg;
    //弾の生成位置
    [SerializeField]
    private GameObject BulletPos;

    //弾の生成
    [SerializeField]
    private Wepon wepon;

    private BoxCollider Col;

    /// <summary>
    /// Set true by OnCollisionStay with a Stage object and set false in Update once the local y
    /// reaches the height stored at Start; jumping and sliding both require it.
    /// </summary>
    private bool isGround;

    private Rigidbody rd;
    //ジャンプの高さを調整する
    public float jumpMove;

    //ジャンプする前の位置を取っておくよう
    private Vector3 posBeforeJump;

    //ダウンフラグ
    private bool daed_flg;

    //元の当たり判定の中心位置
    private const float colcen_x = 0.0f;

    private const float colcen_y = 0.09f;

    private const float colcen_z = 0.0f;

    //元の当たり判定の大きさ
    private const float colsize_x = 0.11f;

    private const float colsize_y = 0.16f;

    private const float colsize_z = 0.23f;

    //かがむ時の当たり判定 中心位置
    private float changecolcen_x;

    private const float changecolcen_y = 0.03f;

    private const float changecolcen_z = 0.0f;

    //かがむ時の当たり判定　大きさ
    private const float changecolsize_x = 0.11f;

    private const float changecolsize_y = 0.02f;

    private const float changecolsize_z = 0.23f;

    //下向きにかける力
    public float DownGravity = 100f;

    /// <summary>
    /// True from Sliding until OffSliding; it blocks new jumps and slides, and MallObje reads it to
    /// move 3.5 times faster.
    /// </summary>
    public bool sriding;

    //武器持ち替えによる歩きモーションの変更
    private bool MotionFlg = true;

    /// <summary>
    /// Name of the weapon last applied to the animator; Update compares it with wepon.nowWepon to
    /// detect a switch.
    /// </summary>
    private string TypeWepon;

    /// <summary>
    /// These keys name the base clips that RealtimeMotion replaces through the override controller.
    /// </summary>
    private string overrideClipNameRun = "Run";

    private string overrideClipNameJump = "Jump";

    private string overrideClipNameShot = "Attack";

    //クリップ
    [SerializeField]
    private AnimationClip[] clip;

    private AnimatorOverrideController overrideController;
    /// <summary>
    /// Held while the shoot button is down; the shotgun and machine-gun coroutines fire only while
    /// it is true, and PushUp clears it.
    /// </summary>
    private bool ButtonPush;

    [SerializeField]
    private RetryManager rytryManager;

    private string EnemyComent;

    private string SetEnemyName;

    [SerializeField]
    private GameManager _gameMgr;

    /// <summary>
    /// Cause-of-death flags: the collision handlers set one of them, and the death stream reads
    /// them to choose the retry message.
    /// </summary>
    public bool nonEnemy;
    public bool nonCrow;
    public bool nonGareki;
    public bool nonWall;

    private void Start() {
      UserDatas.UserData rankApi = new UserDatas.UserData();
      rankApi.InitStatus();

      Enemy_Ctl.MovFlg = true;
      PlayerName.text = rankApi.UserName;

      //プレイヤーのアニメーション取得
      Player_Anim = GetComponent<Animator>();

      //ランのアニメーション変更用
      overrideController = new AnimatorOverrideController();
      //CharacterAnimatorをベースに変更
      overrideController.runtimeAnimatorController = Player_Anim.runtimeAnimatorController;
      // With the override controller in place, the clip replacements made later in RealtimeMotion
      // take effect without editing the base controller's states.
      Player_Anim.runtimeAnimatorController = overrideController;

      //rootモーションをオフにする アニメーション制御の競合回避
      Player_Anim.applyRootMotion = false;

      //電車に乗っている場合、かがむと命中しちゃうので
      Col = GetComponent<BoxCollider>();

      // Taken before the first Update, where MotionFlg is still true, so the first frame applies
      // this weapon's clips and model.
      TypeWepon = wepon.nowWepon;

      Attack_flg = true;

      //ロッドボディ
      rd = GetComponent<Rigidbody>();

      //ジャンプ前の座標を入れる
      posBeforeJump = rd.transform.localPosition;

      //音楽流す
      SingletonMonoBehaviour<AudioManager>.Instance.LoopOn();

      Wepon[0].SetActive(true);

      // Fires once, on the first frame after daed_flg becomes true, because First completes the
      // stream after one match; the message calls follow the flag order, and the end-game mode is
      // requested last.
      Observable.EveryUpdate()
                   .First(x => {
                     bool transceiver = true;
                     return daed_flg == transceiver;
                   })
                   .Subscribe(x => {
                     if ( nonEnemy )//敵にあたった
                     {
                       rytryManager.EnemyMessegeGet(SetEnemyName);
                     }
                     if ( nonCrow )//カラスにあたった
                     {
                       rytryManager.EnemyComentTextSet("カーカー", "カラスだよ");
                     }
                     if ( nonGareki )//道路にあたった
                     {
                       rytryManager.EnemyComentTextSet("ジャンプで避けろ", "瓦礫事故発生！");
                     }
                     if ( nonWall )//壁にあたった
                     {
                       rytryManager.EnemyComentTextSet("スライディングで避けろ", "壁に激突！！");
                     }
                     GameManager.modeReq = GameManager.MODE.EndGame;
                   }).AddTo(this);

      //クリックした場所の座標取得する streamを返す
      var cursorDownTriger = Observable.EveryUpdate()
                                     .Where(_ => Input.GetMouseButtonDown(0) && !EventSystem.current.IsPointerOverGameObject())
                                     .Select(_ => Input.mousePosition);

      //1秒以内にマウスが開放されたイベントを検知する
      var cursorUpTriger = Observable.EveryUpdate()
                                   .TakeUntil(Observable.Timer(TimeSpan.FromSeconds(1)))
                                   .Where(_ => Input.GetMouseButtonUp(0))
                                   .Select(_ => Input.mousePosition)
                                   .Take(1);

      // Each press that is not over UI starts a fresh subscription to cursorUpTriger, so its
      // one-second limit counts from that press, and a later release produces nothing. The vector
      // is start minus end in screen pixels, so a downward swipe gives a positive y. Example:
      // press at (100, 400) and release at (110, 300) give (-10, 100), about 100.5 long, mostly
      // vertical and positive, so the player slides.
      cursorDownTriger
      .SelectMany(startPos => cursorUpTriger
                              .Select(endPos => startPos - endPos))
      .Subscribe(v => {
        // Movements shorter than 50 pixels count as taps and are ignored.
        if ( v.magnitude < 50 ) return;

        // Mostly horizontal swipes take no action.
        if ( Math.Abs(v.x) > Mathf.Abs(v.y) ) {
        }

        else {
          if ( v.y > 0 ) //下方向
          {
            if ( !daed_flg && isGround && !sriding ) {
              Sliding();
              // A slide started by swipe ends itself after 0.5 seconds through Sliding_false,
              // which restores the collider.
              Invoke("Sliding_false", 0.5f);
            }
          }

          else {
            if ( !daed_flg && isGround && !sriding ) {
              JumpMode();
              // A single upward impulse of jumpMove; the extra downward force in FixedUpdate pulls
              // the player back.
              rd.AddForce(Vector3.up * jumpMove, ForceMode.Impulse);//ジャンプ
            }
          }
        }
      }).AddTo(this);
    }

    private void Update() {
      if ( MotionFlg ) {
        // Applied one frame after a weapon switch, because the check below only raises the flag.
        RealtimeMotion(TypeWepon);
        MotionFlg = false;
      }

      // A switch seen here updates TypeWepon and raises MotionFlg, so the new clips and model are
      // applied at the start of the next Update.
      if ( TypeWepon != wepon.nowWepon ) {
        TypeWepon = wepon.nowWepon;
        MotionFlg = true;
      }

      //プレイヤーの座標がジャンプ前の座標以上なら
      if ( posBeforeJump.y <= rd.transform.localPosition.y ) {
        // Any height at or above the starting height counts as airborne until a Stage contact sets
        // isGround again.
        isGround = false;
      }

      // Keyboard versions of the swipes: s slides and a jumps, with the same down, ground and
      // sliding checks.
      if ( Input.GetKeyDown("s") ) {
        if ( !daed_flg && isGround && !sriding )//ダウンフラグ　0でなければ実行しない
        {
          Sliding();
        }
      }
      else if ( Input.GetKeyDown("a") ) {
        if ( !daed_flg && isGround && !sriding )//ダウンフラグ　0でなければ実行しない
        {
          JumpMode();
          rd.AddForce(Vector3.up * jumpMove, ForceMode.Impulse);//ジャンプ
        }
      }
    }

    private void FixedUpdate() {
      // ForceMode.Acceleration ignores mass, so DownGravity is added as downward acceleration on
      // every physics step.
      rd.AddForce(Vector3.down * DownGravity, ForceMode.Acceleration);
    }

    public void OnPushShot() {
      // Set before the weapon checks so the shotgun and machine-gun coroutines see the button as
      // held.
      ButtonPush = true;

      //ランかスキーで走ってるなら弾打てる
      if ( wepon.shotWeponCheck(TypeWepon) && Attack_flg == true ) {
        if ( TypeWepon == "ピストル" ) {
          StartCoroutine(Gun());
        }

        if ( wepon.shotWeponCheck(TypeWepon) && TypeWepon == "ショットガン" ) {
          StartCoroutine(IE_ShotGun());
        }

        if ( wepon.shotWeponCheck(TypeWepon) && TypeWepon == "マシンガン" ) {
          StartCoroutine(IE_MasingunShot());
        }
      }
    }

    public void PushUp() {
      ButtonPush = false;
    }

    /// <summary>
    /// Unlike the other weapons, this path does not call nowBulletDecrement: each accepted press
    /// spawns one bullet, and Attack_Span reopens fire 0.2 s later.
    /// </summary>
    private IEnumerator Gun() {
      //滑ってる間は実行しない
      if ( !Player_Anim.GetCurrentAnimatorStateInfo(0).IsName("BaseLayer.Sliding") ) {
        wepon.TextUpdate();
        Attack();
        SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("Shot");

        ////弾の生成
        Instantiate(bullet, BulletPos.transform.position, BulletPos.transform.rotation);

        //0.2秒後にAttack_flgをfalseからtrueにしてもう一度弾を撃てるようにする
        StartCoroutine(Attack_Span());
        yield return null;
      }
    }

    private IEnumerator IE_ShotGun() {
      if ( !Player_Anim.GetCurrentAnimatorStateInfo(0).IsName("BaseLayer.Sliding") ) {
        // Fires only if nowBulletDecrement returns true and the button is still held; otherwise
        // nothing changes, including Attack_flg.
        if ( wepon.nowBulletDecrement(wepon.nowWepon) && ButtonPush ) {
          Attack();
          wepon.TextUpdate();
          SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("ShotGun");

          ////弾の生成
          Instantiate(shotGunBullte, BulletPos.transform.position, BulletPos.transform.rotation);

          //0.4秒後にAttack_flgをfalseからtrueにしてもう一度弾を撃てるようにする
          StartCoroutine(ShotGunAttack_Span());
        }
        else {
          yield return null;
        }
      }
    }

    private IEnumerator IE_MasingunShot() {
      if ( !Player_Anim.GetCurrentAnimatorStateInfo(0).IsName("BaseLayer.Sliding") ) {
        // Fires every 0.1 seconds until rounds run out, the button is released, or the weapon
        // changes. Attack_flg stays off meanwhile, so a press during the wait starts no second loop.
        AttackOff();
        while ( true ) {
          // nowBulletDecrement is evaluated first, so it is called on every pass, including the
          // pass that ends the loop because the button was released or the weapon changed.
          if ( wepon.nowBulletDecrement(wepon.nowWepon) && ButtonPush && wepon.nowWepon == "マシンガン" ) {
            //弾の生成
            Instantiate(bullet, BulletPos.transform.position, BulletPos.transform.rotation);
            SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("Shot");
            wepon.TextUpdate();
            yield return new WaitForSeconds(0.1f);
          }
          else {
            break;
          }
        }
        // Fire reopens as soon as the loop ends, with no further cooldown.
        AttackOn();
      }
    }

    /// <summary>
    /// 走るアニメーション、ジャンプアニメーションをランに戻す、
    /// ロードした時点の続きから再開
    /// </summary>
    private void RealtimeMotion(string TypeWepon) {
      // The current weapon name is read straight from wepon and replaces the argument.
      TypeWepon = wepon.nowWepon;

      //レイヤーの数だけ配列化
      AnimatorStateInfo[] animatorStateInfos = new AnimatorStateInfo[Player_Anim.layerCount];

      //現在のレイヤーのアニメーションを全て取得
      for ( int i = 0; i < Player_Anim.layerCount; i++ ) {
        // Each layer's state is saved before the clips change, so the replay below can continue
        // from the same point.
        animatorStateInfos[i] = Player_Anim.GetCurrentAnimatorStateInfo(i);
      }

      //ピストル持ってるなら
      if ( TypeWepon == "ピストル" ) {
        //指定した武器のモデルON
        Wepon[0].SetActive(true);
        Wepon[1].SetActive(false);
        Wepon[2].SetActive(false);
        //走る、ジャンプのアニメーションを差し替える
        overrideController[overrideClipNameRun] = clip[0];
        overrideController[overrideClipNameJump] = clip[6];
        // Only the pistol replaces the Attack clip; the machine gun and shotgun keep whichever
        // Attack clip was set last.
        overrideController[overrideClipNameShot] = clip[7];

        //アニメーションの修正適応
        Player_Anim.Update(0);

        //アニメーションの差し替えを反映する
        for ( int i = 0; i < Player_Anim.layerCount; i++ ) {
          // Update(0) applies the overrides, and Play with the saved state hash and normalized
          // time resumes each layer where it was instead of restarting it.
          Player_Anim.Play(animatorStateInfos[i].nameHash, i, animatorStateInfos[i].normalizedTime);
        }
      }

      //マシンガン
      if ( TypeWepon == "マシンガン" ) {
        // Each weapon branch shows one of Wepon[0..2] and hides the other two, so Wepon needs at
        // least three entries and clip at least eight.
        Wepon[0].SetActive(false);
        Wepon[1].SetActive(true);
        Wepon[2].SetActive(false);
        overrideController[overrideClipNameRun] = clip[1];
        overrideController[overrideClipNameJump] = clip[2];
        Player_Anim.Update(0);

        //アニメーションの差し替えを反映する
        for ( int i = 0; i < Player_Anim.layerCount; i++ ) {
          Player_Anim.Play(animatorStateInfos[i].nameHash, i, animatorStateInfos[i].normalizedTime);
        }
      }

      //ショットガン
      if ( TypeWepon == "ショットガン" ) {
        Wepon[0].SetActive(false);
        Wepon[1].SetActive(false);
        Wepon[2].SetActive(true);
        overrideController[overrideClipNameRun] = clip[4];
        overrideController[overrideClipNameJump] = clip[5];
        Player_Anim.Update(0);
        //アニメーションの差し替えを反映する
        for ( int i = 0; i < Player_Anim.layerCount; i++ ) {
          Player_Anim.Play(animatorStateInfos[i].nameHash, i, animatorStateInfos[i].normalizedTime);
        }
      }
    }

    //走るモード切り替え コメントアウト中
    private void Dash_Mode() {
      Player_Anim.SetBool("Dash", true);
    }

    private void JumpMode() {
      // Sets only the trigger and the sound; the caller applies the jump force.
      Player_Anim.SetTrigger("Jump");
      SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("Jump");
    }

    //攻撃アニメーションを再生する
    private void Attack() {
      //武器によって攻撃モーションを変える
      if ( TypeWepon == "ピストル" ) {
        Player_Anim.SetTrigger("Attack");
      }

      else if ( TypeWepon == "ショットガン" ) {
        Player_Anim.SetTrigger("ShotGunAttack");
      }

      // Runs for every weapon name, so even a name with no trigger above disables fire until a
      // cooldown or AttackOn restores it.
      AttackOff();
    }

    //滑りのアニメーションを再生する
    private void Sliding() {
      sriding = true;
      Player_Anim.SetTrigger("Sliding");

      SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("zusa");

      // Lowers the box center from 0.09 to 0.03 and shrinks its height from 0.16 to 0.02, keeping
      // width and depth.
      Col.center = new Vector3(changecolcen_x, changecolcen_y, 0f);
      Col.size = new Vector3(colsize_x, changecolsize_y, colsize_z);
    }

    public void Sliding_false() {
      // OffSliding has no wait before its reset, so the reset happens as soon as the coroutine
      // starts.
      StartCoroutine(OffSliding());
    }

    private IEnumerator OffSliding() {
      sriding = false;

      ColDefalut();
      yield break;
    }

    public void ColDefalut() {
      // Restores the standing box (center 0.09, height 0.16), then places the player at a fixed
      // position facing -180 degrees about y, so every slide end also resets where the player
      // stands.
      Col.center = new Vector3(colcen_x, colcen_y, 0f);
      Col.size = new Vector3(colsize_x, colsize_y, colsize_z);

      //中央に戻す
      this.gameObject.transform.position = new Vector3(-11.29691f, -7.215f, colcen_z);
      this.gameObject.transform.eulerAngles = new Vector3(0, -180, 0);
    }

    //弾の連射を少し調整するメソッド
    private IEnumerator Attack_Span() {
      yield return new WaitForSeconds(0.2f);
      Attack_flg = true;
    }

    public void SetEnemyComent(string textmasse) {
      EnemyComent = textmasse;
    }

    private IEnumerator ShotGunAttack_Span() {
      yield return new WaitForSeconds(0.4f);
      Attack_flg = true;
    }

    public void AttackOn() {
      Attack_flg = true;
    }

    private void AttackOff() {
      Attack_flg = false;
    }

    private void OnCollisionEnter(Collision col) {
      // Every hazard checks the down flag, so a contact after death neither repeats the death nor
      // changes its cause.
      if ( !daed_flg && col.gameObject.tag == "Enemy" ) {
        GameManager.GameOver = true;
        Player_Anim.SetTrigger("Down");
        AttackOff();
        SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("PlayerDeath");
        SingletonMonoBehaviour<AudioManager>.Instance.StopBGM();
        daed_flg = true;
        nonEnemy = true;
        // Only enemy and boss deaths hide the name label and stop Enemy_Ctl movement; debris, crow
        // and wall deaths leave both as they are.
        PlayerName.gameObject.SetActive(false);
        Enemy_Ctl.MovFlg = false;

        // The hit object's name is what the death stream later passes to EnemyMessegeGet.
        SetEnemyName = col.gameObject.name;
      }

      if ( !daed_flg && col.gameObject.tag == "gareki" ) {
        GameManager.GameOver = true;
        Player_Anim.SetTrigger("Down");
        AttackOff();
        SingletonMonoBehaviour<AudioManager>.Instance.StopBGM();
        daed_flg = true;
        nonGareki = true;
        if ( daed_flg ) {
          SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("PlayerDeath");
        }
      }
      if ( !daed_flg && col.gameObject.tag == "Crow" ) {
        GameManager.GameOver = true;
        Player_Anim.SetTrigger("Down");
        AttackOff();
        SingletonMonoBehaviour<AudioManager>.Instance.StopBGM();
        daed_flg = true;
        nonCrow = true;
        if ( daed_flg ) {
          SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("PlayerDeath");
        }
      }

      if ( !daed_flg && col.gameObject.tag == "wall" ) {
        GameManager.GameOver = true;
        Player_Anim.SetTrigger("Down");
        AttackOff();
        SingletonMonoBehaviour<AudioManager>.Instance.StopBGM();
        daed_flg = true;
        nonWall = true;
        if ( daed_flg ) {
          SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("PlayerDeath");
        }
      }

      if ( col.gameObject.tag == "Stage" ) {
        // The landing sound plays on each new Stage contact, except while sliding.
        if ( !sriding ) {
          SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("Onstage");
        }
      }
    }

    private void OnTriggerEnter(Collider col) {
      if ( !daed_flg && col.gameObject.tag == "Boss" ) {
        // A boss hit also raises BossDamage but otherwise reuses the enemy cause, so the retry
        // message gets the boss object's name.
        GameManager.BossDamage = true;
        GameManager.GameOver = true;
        Player_Anim.SetTrigger("Down");
        AttackOff();
        SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("PlayerDeath");
        SingletonMonoBehaviour<AudioManager>.Instance.StopBGM();
        daed_flg = true;

        nonEnemy = true;
        PlayerName.gameObject.SetActive(false);
        Enemy_Ctl.MovFlg = false;

        SetEnemyName = col.gameObject.name;
      }
      // Dog tags are collected whether or not the player is down; each pickup passes 2 to
      // GetDogtag.
      if ( col.gameObject.tag == "DogTag" ) {
        SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("GetDogTag");
        _gameMgr.GetDogtag(2);
      }
    }

    private void OnCollisionStay(Collision col) {
      if ( col.gameObject.tag == "Stage" ) {
        // Stays true while any Stage object is touching; Update clears it based on height.
        isGround = true;
      }
    }
  }
}
