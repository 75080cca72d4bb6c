/*
 * Runs one boss enemy whose kind comes from the static GameManager.bosscount. Start picks its mesh
 * and HP, wraps its animator in an override controller and draws a first behavior. While alive,
 * Update feeds BossAI the timing and behavior ranges for its level. BossAI waits a random delay,
 * then idles or calls Attack, which swaps the attack clip, records a firing slot in randomPos and
 * resPos and sets the Attack trigger; InstansBullet later spawns the bullet for that slot. Once hp
 * is zero or less, Update starts Dlete a single time to drop dog tags, update static counters and
 * destroy the boss.
 */
using UnityEngine;
using System.Collections;
using GameMain;


//エネミーの動きと移動を制御する
public class BossCtr : MonoBehaviour
{

    //animator
    private Animator anim;

    //エネミーの子供のアニメーター
    private Animator Boss_Anim;

    //エネミーのりジットボディ
    private Rigidbody rb;

    //エナメーの頭の名前設定
    public TextMesh NameText;

    //削除のフラグ
    private bool m_delflg;

    /// <summary>
    /// Attack reads indices 0 to 2 here, and Boss_1 always uses index 1, so at least three clips
    /// are needed.
    /// </summary>
    [SerializeField]
    private AnimationClip[] _clip;

    private AnimatorOverrideController _overrideController;

    //エネミーのコライダー
    private BoxCollider ColliderMesh;

    //振る舞いを列挙
    enum ENEMYBEHAVIOR : int
    {
        /// <summary>
        /// Start and BossAI cast random integers to this enum; only NON and ATTACK have a case in
        /// BossAI.
        /// </summary>
        NON,
        ATTACK,
        CHARGE,
    }

    /// <summary>
    /// Cast from randomPos in Attack and used as the index into _bulletPos, so DOWN, MIDLE and UP
    /// map to slots 0, 1 and 2.
    /// </summary>
    private enum RESPORNPOS : int
    {
        DOWN,MIDLE,UP
    }

    //エネミーの現在の振る舞いを調べる
    private ENEMYBEHAVIOR behavior;


    //ボスの生成位置
    private RESPORNPOS resPos;


    public GameObject[] _bulletPos;
    /// <summary>
    /// Each _bulletBoss array is indexed by randomPos: Boss_1 needs an entry at index 1, Boss_2 at
    /// 0 and 1, and the other levels at 0 to 2.
    /// </summary>
    public GameObject[] _bulletBoss1;
    public GameObject[] _bulletBoss2;
    public GameObject[] _bulletBoss3;
    public GameObject[] _bulletBoss4;
    public GameObject[] _bulletBossFinal;

    /// <summary>
    /// Name of the clip in the base controller that ChangeClip replaces through the override
    /// controller, so it must match a clip there.
    /// </summary>
    private string _overrideClipNameAtttack = "SG_attack";


    /// <summary>
    /// Seconds accumulated since the last decision; BossAI acts once this passes _randomBhTime and
    /// then resets it to zero.
    /// </summary>
    private float _bhTime;

    private float _randomBhTime;


    private const float _zeroTime = 0.0f;


    private int _bhNo;

    /// <summary>
    /// The four range arrays are indexed by boss level, 0 for Boss_1 through 4 for Boss_Final, so
    /// each needs five entries. minBh and maxBh go to the integer Random.Range, whose upper bound
    /// is excluded: 0 and 2 give NON or ATTACK.
    /// </summary>
    public float[] minTime;

    public float[] maxTime;

    public int[] minBh;

    public int[] maxBh;


    //ボスのHP
    private int hp;

    //ゲーム管理
    private GameObject _gameManagerObj;
    private GameManager _gameMgr;

    public void InitName(string name)
    {
        NameText.text = name;
    }


    /// <summary>
    /// Set by Attack and read by InstansBullet; it picks both the bullet prefab and, through
    /// resPos, the spawn point.
    /// </summary>
    private int randomPos;

    /// <summary>
    /// Needs an object tagged GameMgr in the scene; the override controller is installed here
    /// before any ChangeClip call writes to it.
    /// </summary>
    private void Start()
    {
        //ゲームマネージャオブジェクトを取得
        _gameManagerObj = GameObject.FindWithTag("GameMgr");
        //ゲームマネージャコンポーネントを取得
        _gameMgr = _gameManagerObj.GetComponent<GameManager>();

        //firstpassで宣言していたアニメーションコンロトーラーを取ってくる
        anim = GetComponent<Animator>();

        //ランタイムアニメーションコントローラーを取ってくる
        _overrideController = new AnimatorOverrideController();

        //アニメーションコントローラーを作る、
        _overrideController.runtimeAnimatorController = anim.runtimeAnimatorController;

        //アニメーターをくっつける
        anim.runtimeAnimatorController = _overrideController;




        //メッシュ変更
        MeshSelect(GameMain.GameManager.bosscount);

        //アニメータ取得
        Boss_Anim = GetComponent<Animator>();

        //コライダー取得
        ColliderMesh = GetComponent<BoxCollider>();
        rb = gameObject.GetComponent<Rigidbody>();

        //初期値に	Non  を指定 	（なにもしないという意味)
        behavior = ENEMYBEHAVIOR.NON;

        // The first decision comes after 0.5 to 1.5 seconds, and the first behavior is NON or
        // ATTACK since the integer range excludes 2.
        _randomBhTime = Random.Range(0.5f, 1.5f);

        //0～1までの乱数を代入
        _bhNo = Random.Range(0, 2);

        //代入した値で更新
        behavior = (ENEMYBEHAVIOR)_bhNo;

        //ボス種別からＨＰを設定する
        SetHP();
    }



    /// <summary>
    /// ボスの種類で形状を決める
    /// </summary>
    [SerializeField]
    public SkinnedMeshRenderer _skinMesh;

    [SerializeField]
    public Mesh[] _bossMesh;

    /// <summary>
    /// _bossMesh needs an entry for every BossLevel value used, indexed by its integer value.
    /// </summary>
    public void MeshSelect(GameManager.BossLevel meshNo)
    {
        _skinMesh.sharedMesh = _bossMesh[(int)meshNo];
    }


    void Update()
    {
        
        // m_delflg ensures Dlete is started and SlowDown called only once, even though hp stays at
        // or below zero on later frames.
        if (hp <= 0 && m_delflg == false)
        {

            StartCoroutine(Dlete());
            m_delflg = true;
            _gameMgr.SlowDown();
        }

        if (m_delflg == false)
        {


            // Each level passes its own index into the four range arrays; a level not listed
            // leaves the boss idle.
            switch (GameManager.bosscount)
            {
                case GameManager.BossLevel.Boss_1:
                    BossAI(minTime[0], maxTime[0], minBh[0], maxBh[0]);
                    break;
                case GameManager.BossLevel.Boss_2:
                    BossAI(minTime[1], maxTime[1], minBh[1], maxBh[1]);
                    break;

                case GameManager.BossLevel.Boss_3:
                    BossAI(minTime[2], maxTime[2], minBh[2], maxBh[2]);
                    break;

                case GameManager.BossLevel.Boss_4:
                    BossAI(minTime[3], maxTime[3], minBh[3], maxBh[3]);
                    break;

                case GameManager.BossLevel.Boss_Final:
                    BossAI(minTime[4], maxTime[4], minBh[4], maxBh[4]);
                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// アニメーションクリップを変更する
    /// </summary>
    /// <param name="clip"></param>
    public void ChangeClip(AnimationClip clip)
    {
        //オーバーレイコントローラーが使うアニメーションに切り替え
        //アニメーターステートがどのアニメーションを再生しているか保存する
        
        AnimatorStateInfo[] stateInfo = new AnimatorStateInfo[anim.layerCount];

        // The state of every layer is saved first, because changing a clip in the override
        // controller can reset the animator's playback.
        for (int i = 0; i < anim.layerCount; i++)
        {
            stateInfo[i] = anim.GetCurrentAnimatorStateInfo(i);
        }

        //オーバーライドコントローラーで指定しているクリップを差し替える
        _overrideController[_overrideClipNameAtttack] = clip;

        // A zero-time update applies the new clip before the saved states are replayed below.
        anim.Update(_zeroTime);

        //アニメーターステートにクリップを登録後、元々のステートを再生する
        //アニメーターレイヤー

        for (int i = 0; i < anim.layerCount; i++)
        {
            // Replaying each layer's saved state hash at its saved normalized time resumes the
            // animation where it was instead of restarting it.
            anim.Play(stateInfo[i].nameHash, i, stateInfo[i].normalizedTime);
        }
    }

    /// <summary>
    /// ボス種別からＨＰを割り出す
    /// </summary>
    private void SetHP()
    {
        // HP by level; if bosscount matches none of these cases, hp stays 0 and the next Update
        // treats the boss as dead.
        switch (GameMain.GameManager.bosscount)
        {
            case GameManager.BossLevel.Boss_1:
                hp = 30;
                break;

            case GameManager.BossLevel.Boss_2:
                hp = 80;
                break;

            case GameManager.BossLevel.Boss_3:
                hp = 150;
                break;

            case GameManager.BossLevel.Boss_4:
                hp = 300;
                break;

            case GameManager.BossLevel.Boss_Final:
                hp = 1000;
                break;
        }
    }

    /// <summary>
    /// エネミーの行動
    /// </summary>
    private void BossAI(float nextTimeMin, float nextTimeMax, int nextBhMin, int nextBhMax)
    {
        //ブヘビアタイム / 攻撃してから消えるまで
        _bhTime = _bhTime + Time.deltaTime;

        // With _randomBhTime at 1.2 and about 0.016 seconds per frame, the branch below runs after
        // roughly 75 frames.
        if (_bhTime > _randomBhTime)
        {


            switch (behavior)
            {
                case ENEMYBEHAVIOR.NON:
                    Debug.Log("NON");

                    //ブヘビアの値を更新
                    _randomBhTime = Random.Range(nextTimeMin, nextTimeMax);

                    //乱数を代入
                    _bhNo = Random.Range(nextBhMin, nextBhMax);
                    behavior = (ENEMYBEHAVIOR)_bhNo;

                    //ブヘビアタイムを初期化
                    _bhTime = _zeroTime;
                    break;

                // ATTACK draws the next delay and behavior as NON does, then fires through Attack.
                case ENEMYBEHAVIOR.ATTACK:
                    Debug.Log("ATTACK");

                    //ブヘビアの値を更新
                    _randomBhTime = Random.Range(nextTimeMin, nextTimeMax);

                    //乱数を代入
                    _bhNo = Random.Range(nextBhMin, nextBhMax);
                    behavior = (ENEMYBEHAVIOR)_bhNo;

                    //アニメーションが設定してあったら使用したいので設定
                    Attack();
                    //ブヘビアタイムを初期化
                    _bhTime = _zeroTime;
                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// ここの数字を実行したら撃ちまくります
    /// </summary>
    private void Attack()
    { 
        // Boss_1 always uses clip 1 and slot 1, Boss_2 picks 0 or 1, and later levels pick 0, 1 or
        // 2; a level not listed keeps the previous randomPos.
        switch (GameMain.GameManager.bosscount)
        {
            case GameManager.BossLevel.Boss_1:
                ChangeClip(_clip[1]);
                randomPos = 1;
                break;
            case GameManager.BossLevel.Boss_2:
                randomPos = Random.Range(0, 2);
                ChangeClip(_clip[randomPos]);
                break;
            case GameManager.BossLevel.Boss_3:
                randomPos = Random.Range(0, 3);
                ChangeClip(_clip[randomPos]);
                break;
            case GameManager.BossLevel.Boss_4:
                randomPos = Random.Range(0, 3);
                ChangeClip(_clip[randomPos]);
                break;
            case GameManager.BossLevel.Boss_Final:
                randomPos = Random.Range(0, 3);
                ChangeClip(_clip[randomPos]);
                break;
            default:
                break;
        }

        // The same number becomes the firing height: randomPos 2 gives UP, and InstansBullet then
        // spawns at _bulletPos[2].
        resPos = (RESPORNPOS)randomPos;

        Boss_Anim.SetTrigger("Attack");
    }


    /// <summary>
    /// Reads randomPos and resPos left by the most recent Attack; Boss_1 ignores resPos and always
    /// spawns at _bulletPos[1].
    /// </summary>
    public void InstansBullet()
    {
        switch (GameMain.GameManager.bosscount)
        {
            case GameManager.BossLevel.Boss_1:
                //中
                GameObject Boss_Bullet1 = Instantiate(_bulletBoss1[randomPos], _bulletPos[1].transform.position, Quaternion.identity);
                Boss_Bullet1.name = gameObject.name;
                break;

            case GameManager.BossLevel.Boss_2:
                GameObject Boss_Bullet2 = Instantiate(_bulletBoss2[randomPos], _bulletPos[(int)resPos].transform.position, Quaternion.identity);
                Boss_Bullet2.name = gameObject.name;
                break;

            case GameManager.BossLevel.Boss_3:
                GameObject Boss_Bullet3 = Instantiate(_bulletBoss3[randomPos], _bulletPos[(int)resPos].transform.position, Quaternion.identity);
                Boss_Bullet3.name = gameObject.name;
                break;

            case GameManager.BossLevel.Boss_4:
                GameObject Boss_Bullet4 = Instantiate(_bulletBoss4[randomPos], _bulletPos[(int)resPos].transform.position, Quaternion.identity);
                Boss_Bullet4.name = gameObject.name;
                break;

            case GameManager.BossLevel.Boss_Final:
                GameObject Boss_BulletFinal = Instantiate(_bulletBossFinal[randomPos], _bulletPos[(int)resPos].transform.position, Quaternion.identity);
                Boss_BulletFinal.name = gameObject.name;
                break;

            default:
                break;
        }
    }


    /// <summary>
    /// 倒された時
    /// </summary>
    public IEnumerator Dlete()
    {
        // Set here as well as in Update, so starting Dlete from elsewhere also stops BossAI.
        m_delflg = true;
        SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("ZombieDeath");
        Boss_Anim.SetTrigger("Dai");
        // With the collider disabled no more hits lower hp, and gravity is off while the death
        // animation plays.
        ColliderMesh.enabled = false;
        rb.useGravity = false;

        // From Boss_2 up this starts an extra DropDogTag beside the one below: Boss_2 drops 5 plus
        // _doropDogTagNum[1], while Boss_1 gets only the table amount.
        switch (GameMain.GameManager.bosscount)
        {
            case GameManager.BossLevel.Boss_1:
                SingletonMonoBehaviour<AudioManager>.Instance.PlayBGM("DaedMallGame03");
                break;
            case GameManager.BossLevel.Boss_2:
                SingletonMonoBehaviour<AudioManager>.Instance.PlayBGM("DaedMallGame03");
                StartCoroutine(DropDogTag(5));
                break;
            case GameManager.BossLevel.Boss_3:
                SingletonMonoBehaviour<AudioManager>.Instance.PlayBGM("DaedMallGame01");
                StartCoroutine(DropDogTag(10));
                break;
            case GameManager.BossLevel.Boss_4:
                SingletonMonoBehaviour<AudioManager>.Instance.PlayBGM("DaedMallGame01");
                StartCoroutine(DropDogTag(10));
                break;
            case GameManager.BossLevel.Boss_Final:
                SingletonMonoBehaviour<AudioManager>.Instance.PlayBGM("DaedMallGame01");
                StartCoroutine(DropDogTag(15));
                break;
            default:
                break;
        }

        StartCoroutine(DropDogTag(_doropDogTagNum[(int)GameMain.GameManager.bosscount]));
        // WaitForSeconds follows Time.timeScale, while DropDogTag waits in real time, every 0.5
        // seconds.
        yield return new WaitForSeconds(1.8f);

        GameMain.GameManager.boss_kille_count++;
        GameMain.GameManager.Score += 1000;
        GameMain.GameManager.modeReq = GameMain.GameManager.MODE.Normal;
        // Destroying the object also stops the DropDogTag coroutines started on it, so only tags
        // dropped before this point appear.
        Destroy(this.gameObject);
    }

    [SerializeField]
    public GameObject _dogTag;

    [SerializeField]
    public int[] _doropDogTagNum;


    /// <summary>
    /// ドッグタグドロップ
    /// </summary>
    /// <param name="count"> ドロップする数</param>
    private IEnumerator DropDogTag(int count)
    {
        // The loop has no exit; after count reaches zero it keeps waiting until the object is
        // destroyed.
        while (true)
        {
            yield return new WaitForSecondsRealtime(0.5f);
            if (count != 0)
            {
                count--;
                // Adding a zero vector leaves the position unchanged, so each tag appears at the
                // boss's current position.
                Instantiate(_dogTag, gameObject.transform.position += new Vector3(0, 0, 0), gameObject.transform.rotation);
                SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("DropDogTag");
            }
        }
    }


    /// <summary>
    /// 被弾
    /// </summary>
    /// <param name="col"></param>
    void OnCollisionEnter(Collision col)
    {


        // Each Bullet collision costs 1 HP: a Boss_1 with 30 HP falls after 30 hits, or after 6
        // ShotBullet triggers.
        if (col.gameObject.tag == "Bullet")
        {
            hp -= 1;
            SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("hit");
        }
    }


    /// <summary>
    /// 爆発の当たり判定
    /// </summary>
    /// <param name="collision"></param>
    void OnTriggerEnter(Collider collision)
    {
        // ShotBullet arrives as a trigger, not a collision, and costs 5 HP per entry.
        if (collision.gameObject.tag == "ShotBullet")
        {
            hp -= 5;
            SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("hit");
        }
    }
}
