/*
 * Runs one play session of a side-scrolling stage: it spawns enemies, floor pieces and obstacles
 * on timers, raises the level as bosses are killed, and stages boss fights once kill counts pass
 * configured thresholds. FixedUpdate runs a mode state machine. Start moves it from Non through
 * Start to Normal, and Normal mode does all the spawning. Update reads the static kill counters
 * that other scripts write, sets levelcount and requests Boss mode through the static modeReq. A
 * request takes effect only at the end of the next FixedUpdate, which also resets actSeqTime so
 * the Boss and EndGame cases do their one-shot work on their first tick. Names of other players
 * are loaded asynchronously from the NCMB "RankingClass" and are given to spawned enemies and
 * bosses once they arrive.
 */
using System.Collections.Generic;
using UnityEngine;

//NACMB
using NCMB;
using System;
using SceneManagers;
using UniRx;
using UnityEngine.UI;
using MyCameraShake;


namespace GameMain
{
    /// <summary>
    /// Static fields keep their values across scene loads, so Start must reset every one of them
    /// before a new session. Other scripts read and write them directly, for example the kill
    /// counters and GameOver.
    /// </summary>
    public class GameManager : MonoBehaviour
    {

        /// <summary>
        /// Each value's position is the index BossManage uses into _boosCreateFlg and
        /// next_BossCount, so the array lengths and this enum have to stay in step at five entries.
        /// </summary>
        public enum  BossLevel
        {
            Boss_1,
            Boss_2,
            Boss_3,
            Boss_4,
            Boss_Final,
        }

        //リトライPopup
        [SerializeField] GameObject RetryPopUp;
        /// <summary>
        /// Rewritten every Update from the static Score, so other scripts only need to change
        /// Score.
        /// </summary>
        [SerializeField] Text ScoreText;
        //ハイスコア表示
        [SerializeField] Text HightScoreText;

        //フェード
        [SerializeField] GameObject fade;

        //ストップパネル
        [SerializeField] GameObject stopPanel;

        //障害物配置オブジェクト生成位置
        [SerializeField] GameObject MallPoint;

        /// <summary>
        /// Phase-up banner. SetPhaseUp shows it and hides it again 1.5 seconds later.
        /// </summary>
        [SerializeField] GameObject gojPupTxt;

        //シーンローダー
        [SerializeField] SceneMgr SceneLoad;

        //エネミー生成間隔
        float Enemy_Time = 0.0f;

        //ObjeTime
        float MallObjeTime = 0.0f;

        //障害物生成時間
        float GarekiObjeTime = 0.0f;

        //レベル定義
        public static Level levelcount;
        /// <summary>
        /// Chosen by BossManage when a threshold is crossed, shown by Update every frame, and read
        /// by BossManager five seconds later to decide which boss to create.
        /// </summary>
        public static BossLevel bosscount;

        public static int enemy_kille_count = 0;


        //ボス精製HnemyKilled;
        public static int nextBosscountKill;

        //完全倒すKillCount
        public static int boss_kille_count = 0;

        //ゲームオーバーフラグ
        static public bool GameOver = false;

        //得点
        public static int Score;

        //リトライダイアログの格納変数
        private GameObject retryDialog;

        //レベル表示
        public Text Level_strig;

        //ボスレベル表示
        public Text BossLevel_string;

        //ボス表示パネル
        public GameObject _boosPanel;

        //DogTag記録
        private int _dogtag;

        //報酬DogTag
        public int _stacDogTag;

        //次レベルへ
        private int _I_NextFhase = 1;

        //床オブジェクト種類
        private int MallObjeType;

        //床オブジェクト
        [SerializeField]
        List<GameObject> MallObje = new List<GameObject>();

        //障害物フィールドオブジェクト生成
        [SerializeField]
        List<GameObject> GarekiObje = new List<GameObject>();

        //エネミー生成ポイント
        [SerializeField]
        List<GameObject> EnemyPoint = new List<GameObject>();

        //障害物生成ポイント
        [SerializeField]
        List<GameObject> GarekiPoint = new List<GameObject>();

        //ボスオブジェクトフラグ
        bool[] _boosCreateFlg = new bool[5];

        //固定床配置Respon
        public float MallObje_Respon = 8.0f;

        //ボス破壊数リスト
        public int[] next_BossCount;


        //リザルト表示までの時間
        public float ReslutNextTime = 5.0f;

        //レベルリストCount
        public int[] next_level;

        //エネミーリスポーンリスト
        public float[] next_respontime;

        //障害物Respon
        private float Gareki_Respon = 0;


        //ランダムレート
        private int m_rand;

        //エネミー名前リスト
        List<string> e_name = new List<string>();

        //他ユーザーのHightScore
        [SerializeField]
        private List<int> UserHightscoreList = new List<int>();

        //ユーザーデータ
        UserDatas.UserData userData = new UserDatas.UserData();

        [SerializeField] GameManager Manager;

        /// <summary>
        /// Indexed by the enemy type (0 to 2, depending on level) and by the fixed index 3 for the
        /// third spawn slot, so the list needs at least four prefabs.
        /// </summary>
        [SerializeField] List<GameObject> Enemys;

        /// <summary>
        /// Prefab with a BossCtr component. BossParamSet clones it once for each boss stage.
        /// </summary>
        [SerializeField]
        GameObject Boss;

        /// <summary>
        /// States of the FixedUpdate state machine. Start resets it to Non, and the two FixedUpdate
        /// ticks after that always reach Normal.
        /// </summary>
        public enum MODE { Non, Start, Normal, Boss, EndGame }
        public MODE mode = MODE.Non;
        /// <summary>
        /// Pending mode change, applied and cleared at the end of FixedUpdate. Non doubles as "no
        /// request", so asking for MODE.Non has no effect.
        /// </summary>
        public static MODE modeReq = MODE.Non;
        /// <summary>
        /// Time spent in the current mode, added up in FixedUpdate. It is exactly 0 only on the
        /// first tick after a change, and the Boss and EndGame cases rely on that to run their
        /// setup once.
        /// </summary>
        float actSeqTime = 0.0f;

        public const float _createBossTime = 5.0f;

        public static bool BossDamage;

        /// <summary>
        /// Set while the pause panel is open. Besides the pause itself, it stops Update from
        /// advancing the slow-motion timer.
        /// </summary>
        public static bool isStop;

        #region CameraShake

        //CameraShake
        public CameraShaker _cameraShaker;

        #endregion

        #region SlowDown

        /// <summary>
        /// Value given to Time.timeScale while slow motion is active. At 0.1, game time runs at a
        /// tenth of real time.
        /// </summary>
        [SerializeField]
        float timeScale = 0.1f;
        /// <summary>
        /// Length of a slow-motion spell in real (unscaled) seconds, counted by Update.
        /// </summary>
        [SerializeField]
        float slowTime = 1f;

        /// <summary>
        /// Unscaled seconds since the last SlowDown call. It is compared against slowTime.
        /// </summary>
        float elapsedTime;

        /// <summary>
        /// True between SlowDown and SetNormalTime. Update checks it to decide whether to count
        /// elapsedTime.
        /// </summary>
        bool isSlowDown;

        #endregion

        // Use this for initialization
        void Start()
        {
            // Clears a pause left over from an earlier session, since isStop is static.
            isStop = false;
            // Both start at Non, so the first FixedUpdate requests Start and the second requests
            // Normal. Spawning therefore begins on the third fixed step.
            modeReq = mode = MODE.Non;
            fade.SetActive(true);
            userData.InitStatus();
            BossDamage = false;
            _dogtag = 0;
            // Both queries return later through callbacks. Until GetName's results arrive, e_name
            // is empty and spawned enemies keep their prefab names.
            GetName(userData.UserId);
            CreateComentHight(userData.UserId);

            // Set once here. It shows the stored high score from userData, not the running score.
            HightScoreText.text = "HightScore : " + userData.HighScore.ToString();

            Score = 0;
            // The integer overload excludes the max, so this gives 0 to 99. It decides the first
            // obstacle choice in GarekiUpdate.
            m_rand = UnityEngine.Random.Range(0, 100);
            GameOver = false;

            enemy_kille_count = 0;
            boss_kille_count = 0;
            nextBosscountKill = 0;

            // LevelManage may replace this on the first Update, depending on how boss_kille_count
            // (now 0) compares with next_level.
            levelcount = Level.Level_1;
            bosscount = BossLevel.Boss_1;

            // Starting at 1 lets the first crossing into Level_2 show the phase-up banner. Each
            // later phase moves it on by one.
            _I_NextFhase = 1;

            _boosPanel.SetActive(false);

            Application.targetFrameRate = 60;

            SingletonMonoBehaviour<AudioManager>.Instance.PlayBGM("DaedMallGame03");
            SingletonMonoBehaviour<AudioManager>.Instance.LoopOn();

            // GarekiObjeTime keeps counting during Level_1 although nothing spawns there. If the
            // game reaches Level_2 after, say, 30 seconds, the first obstacle appears at once,
            // because the timer is already past any delay from 2 to 8.
            Gareki_Respon = UnityEngine.Random.Range(2.0f, 8.0f);

            // Fires on the first frame GameOver is true and then completes because of First, so
            // only one retry popup is ever scheduled per session. The flag stays set, so the stage
            // and the floor pieces stay stopped; Start clears it for the next session. AddTo ends
            // the watch with this object, so a session left before game over schedules nothing.
            Observable.EveryUpdate()
                .First(x => GameOver == true)

                .Subscribe(x =>
                         {
                             // Invoke runs on scaled time, so time spent paused (timeScale 0) does
                             // not count toward ReslutNextTime, and slow motion stretches the
                             // wait.
                             Invoke("Retry", ReslutNextTime);
                         }).AddTo(this);


            // Every boss starts as available. BossManage clears a flag when it triggers that boss,
            // so each boss stage happens at most once per session.
            for (var i = 0; i < _boosCreateFlg.Length; i++)
            {
                _boosCreateFlg[i] = true;
            }
        }

        private void Update()
        {
            // Runs before BossManage, so the level and boss thresholds in one frame are checked
            // against the same counter values.
            LevelManage();
            BossManage();

            ScoreText.text = "Score : " + Score;
            BossLevel_string.text = bosscount.ToString();

            if (isSlowDown && !isStop)
            {
                // Unscaled time is used so the slow motion lasts slowTime real seconds however
                // small timeScale is. A pause doesn't count, so SetNormalTime can't lift it.
                elapsedTime += Time.unscaledDeltaTime;
                if (elapsedTime >= slowTime)
                {
                    SetNormalTime();
                }
            }
        }


        /// <summary>
        /// The switch runs the current mode's work, and the pending request is applied afterwards.
        /// A request made this tick, or in an Update since the last tick, changes which case runs
        /// on the next tick.
        /// </summary>
        void FixedUpdate()
        {
            switch (mode)
            {
                case MODE.Non:
                    modeReq = MODE.Start;
                    break;

                // Start only hands over to Normal. It is one fixed step between Non and Normal
                // with no work of its own.
                case MODE.Start:
                    modeReq = MODE.Normal;
                    break;

                // Only Normal mode spawns anything, so enemies, floor pieces and obstacles stop
                // while a boss stage or the game end is in progress.
                case MODE.Normal:
                    Enemy_Manage();
                    MallObjeUpdate();
                    GarekiUpdate();
                    break;

                case MODE.Boss:
                    // Runs only on the first Boss tick, so the alert, the panel animation and the
                    // delayed BossManager call happen once per boss request.
                    if (actSeqTime == 0.0f)
                    {
                        SingletonMonoBehaviour<AudioManager>.Instance.StopBGM();
                        _boosPanel.SetActive(true);
                        _boosPanel.GetComponent<Animation>().Play();
                        SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("alert");

                        // Five seconds of scaled time after the alert, BossManager hides the panel
                        // and creates the boss that bosscount names at that moment.
                        Invoke("BossManager", 5.0f);
                    }
                    break;

                case MODE.EndGame:
                    if (actSeqTime == 0.0f)
                    {
                        // Records the dog tags earned in this session, then adds the saved total
                        // and stores the sum. For example, 7 earned and 20 saved gives _stacDogTag
                        // 7 and saves 27. The actSeqTime check keeps the sum from being added
                        // again on later ticks.
                        _stacDogTag = _dogtag;
                        _dogtag += userData.Dogtag;
                        userData.SetDogTag(_dogtag);
                    }
                    break;

                default:
                    break;
            }

            // Applying the request resets actSeqTime to 0, and that is the signal the one-shot
            // cases wait for. Otherwise the time since the mode was entered goes up by the fixed
            // step.
            if (modeReq != MODE.Non)
            {
                mode = modeReq;
                modeReq = MODE.Non;
                actSeqTime = 0.0f;
            }
            else
            {
                actSeqTime = actSeqTime + Time.deltaTime;
            }

        }


        #region SlowDown Method
        /// <summary>
        /// Calling it again while slow motion is active restarts the real-time countdown, so the
        /// effect lasts slowTime from the latest call.
        /// </summary>
        public void SlowDown()
        {
            elapsedTime = 0.0f;
            Time.timeScale = timeScale;

            isSlowDown = true;
        }


        /// <summary>
        /// Update calls this once slowTime real seconds have passed, but only while not paused, so
        /// it never undoes a pause's timeScale of 0.
        /// </summary>
        public void SetNormalTime()
        {
            Time.timeScale = 1.0f;

            isSlowDown = false;
        }

        #endregion

        #region Retry
        /// <summary>
        /// Called through Invoke ReslutNextTime seconds after GameOver first becomes true.
        /// </summary>
        void Retry()
        {
            RetryPopUp.SetActive(true);
            RetryPopUp.GetComponent<RetryManager>().Init();
        }

        #endregion


        /// <summary>
        /// Adds up fixed-step time and spawns a floor piece once it exceeds MallObje_Respon. The
        /// type is rerolled every tick, and only the roll on the spawning tick matters.
        /// </summary>
        void MallObjeUpdate()
        {

            MallObjeTime += Time.deltaTime;
            // The integer overload gives 0 to 3, so MallObje needs four prefabs.
            MallObjeType = (int)UnityEngine.Random.Range(0, 4);
            if (MallObjeTime > MallObje_Respon)
            {

                Instantiate(MallObje[MallObjeType], MallPoint.transform.position, MallPoint.transform.rotation);
                MallPoint.transform.position = MallPoint.transform.position;
                // Type 1 restarts the timer at -2, which lengthens the next gap. With
                // MallObje_Respon at 8, the next piece after a type 1 comes about 10 seconds later
                // instead of 8.
                if (MallObjeType == 1)
                {
                    MallObjeTime = -2.0f;
                }
                else
                {
                    MallObjeTime = 0.0f;
                }
            }
        }


        /// <summary>
        /// Spawns one obstacle each time GarekiObjeTime passes Gareki_Respon, from Level_2 onward.
        /// m_rand picks which obstacle and spawn point to use and whether the camera shakes. Each
        /// spawn then rolls a new delay, whose range depends on the level, and a new m_rand.
        /// </summary>
        void GarekiUpdate()
        {

            GarekiObjeTime += Time.deltaTime;

            //　レベル2以上
            if (GarekiObjeTime > Gareki_Respon && levelcount != Level.Level_1)
            {

                // In every outer case, the inner switch runs only the branch that matches the same
                // levelcount. For example, Level_3 always rolls its next delay from 3 to 8
                // seconds.
                switch (levelcount)
                {


                    case Level.Level_2:


                        // m_rand is 0 to 99, so "> 50" holds for 49 of the 100 values. In Level_2
                        // both branches use obstacle 1 at point 1. The only difference is the
                        // camera shake here.
                        if (m_rand > 50)
                        {
                            Instantiate(GarekiObje[(int)1], GarekiPoint[(int)1].transform.position, Quaternion.identity);
                            GarekiPoint[(int)1].transform.position = GarekiPoint[(int)1].transform.position;
                            _cameraShaker.Shake();
                            GarekiObjeTime = 0.0f;

                            switch (levelcount)
                            {
                                case Level.Level_1:
                                    Gareki_Respon = UnityEngine.Random.Range(5.0f, 10.0f);
                                    m_rand = UnityEngine.Random.Range(0, 100);
                                    break;
                                case Level.Level_2:
                                    // Level_2 spaces obstacles 5 to 10 seconds apart and rolls a
                                    // fresh m_rand for the next choice.
                                    Gareki_Respon = UnityEngine.Random.Range(5.0f, 10.0f);
                                    m_rand = UnityEngine.Random.Range(0, 100);
                                    break;
                                case Level.Level_3:
                                    Gareki_Respon = UnityEngine.Random.Range(3.0f, 8.0f);
                                    m_rand = UnityEngine.Random.Range(0, 100);
                                    break;
                                case Level.Level_4:
                                    Gareki_Respon = UnityEngine.Random.Range(2.5f, 5.0f);
                                    m_rand = UnityEngine.Random.Range(0, 100);
                                    break;
                                case Level.Level_Final:
                                    Gareki_Respon = UnityEngine.Random.Range(1.0f, 3.5f);
                                    m_rand = UnityEngine.Random.Range(0, 100);
                                    break;
                            }
                        }
                        else
                        {
                            Instantiate(GarekiObje[(int)1], GarekiPoint[(int)1].transform.position, Quaternion.identity);
                            GarekiPoint[(int)1].transform.position = GarekiPoint[(int)1].transform.position;

                            GarekiObjeTime = 0.0f;
                            switch (levelcount)
                            {
                                case Level.Level_1:
                                    Gareki_Respon = UnityEngine.Random.Range(5.0f, 10.0f);
                                    m_rand = UnityEngine.Random.Range(0, 100);
                                    break;
                                case Level.Level_2:
                                    Gareki_Respon = UnityEngine.Random.Range(5.0f, 10.0f);
                                    m_rand = UnityEngine.Random.Range(0, 100);
                                    break;
                                case Level.Level_3:
                                    Gareki_Respon = UnityEngine.Random.Range(3.0f, 8.0f);
                                    m_rand = UnityEngine.Random.Range(0, 100);
                                    break;
                                case Level.Level_4:
                                    Gareki_Respon = UnityEngine.Random.Range(2.5f, 5.0f);
                                    m_rand = UnityEngine.Random.Range(0, 100);
                                    break;
                                case Level.Level_Final:
                                    Gareki_Respon = UnityEngine.Random.Range(1.0f, 3.5f);
                                    m_rand = UnityEngine.Random.Range(0, 100);
                                    break;
                            }
                        }
                        break;


                    case Level.Level_3:

                        // From Level_3 on, a roll above 50 drops obstacle 0 at point 0 with a
                        // camera shake. Any other roll uses obstacle 1 at point 1 without one. For
                        // example, m_rand 73 gives obstacle 0 and a shake.
                        if (m_rand > 50)
                        {
                            Instantiate(GarekiObje[(int)0], GarekiPoint[(int)0].transform.position, Quaternion.identity);
                            GarekiPoint[(int)0].transform.position = GarekiPoint[(int)0].transform.position;
                            _cameraShaker.Shake();
                            GarekiObjeTime = 0.0f;

                            switch (levelcount)
                            {
                                case Level.Level_1:
                                    Gareki_Respon = UnityEngine.Random.Range(5.0f, 10.0f);
                                    m_rand = UnityEngine.Random.Range(0, 100);
                                    break;
                                case Level.Level_2:
                                    Gareki_Respon = UnityEngine.Random.Range(5.0f, 10.0f);
                                    m_rand = UnityEngine.Random.Range(0, 100);
                                    break;
                                case Level.Level_3:
                                    Gareki_Respon = UnityEngine.Random.Range(3.0f, 8.0f);
                                    m_rand = UnityEngine.Random.Range(0, 100);
                                    break;
                                case Level.Level_4:
                                    Gareki_Respon = UnityEngine.Random.Range(2.5f, 5.0f);
                                    m_rand = UnityEngine.Random.Range(0, 100);
                                    break;
                                case Level.Level_Final:
                                    Gareki_Respon = UnityEngine.Random.Range(1.0f, 3.5f);
                                    m_rand = UnityEngine.Random.Range(0, 100);
                                    break;
                            }
                        }
                        else
                        {
                            // Lower rolls fall back to obstacle 1, the same one Level_2 uses, with
                            // no camera shake.
                            Instantiate(GarekiObje[(int)1], GarekiPoint[(int)1].transform.position, Quaternion.identity);
                            GarekiPoint[(int)1].transform.position = GarekiPoint[(int)1].transform.position;
                            GarekiObjeTime = 0.0f;

                            switch (levelcount)
                            {
                                case Level.Level_1:
                                    Gareki_Respon = UnityEngine.Random.Range(5.0f, 10.0f);
                                    m_rand = UnityEngine.Random.Range(0, 100);
                                    break;
                                case Level.Level_2:
                                    Gareki_Respon = UnityEngine.Random.Range(5.0f, 10.0f);
                                    m_rand = UnityEngine.Random.Range(0, 100);
                                    break;
                                case Level.Level_3:
                                    Gareki_Respon = UnityEngine.Random.Range(3.0f, 8.0f);
                                    m_rand = UnityEngine.Random.Range(0, 100);
                                    break;
                                case Level.Level_4:
                                    Gareki_Respon = UnityEngine.Random.Range(2.5f, 5.0f);
                                    m_rand = UnityEngine.Random.Range(0, 100);
                                    break;
                                case Level.Level_Final:
                                    Gareki_Respon = UnityEngine.Random.Range(1.0f, 3.5f);
                                    m_rand = UnityEngine.Random.Range(0, 100);
                                    break;
                            }
                        }
                        break;


                    case Level.Level_4:

                        if (m_rand > 50)
                        {
                            Instantiate(GarekiObje[(int)0], GarekiPoint[(int)0].transform.position, Quaternion.identity);
                            GarekiPoint[(int)0].transform.position = GarekiPoint[(int)0].transform.position;
                            _cameraShaker.Shake();
                            GarekiObjeTime = 0.0f;
                            switch (levelcount)
                            {
                                case Level.Level_1:
                                    Gareki_Respon = UnityEngine.Random.Range(5.0f, 10.0f);
                                    m_rand = UnityEngine.Random.Range(0, 100);
                                    break;
                                case Level.Level_2:
                                    Gareki_Respon = UnityEngine.Random.Range(5.0f, 10.0f);
                                    m_rand = UnityEngine.Random.Range(0, 100);
                                    break;
                                case Level.Level_3:
                                    Gareki_Respon = UnityEngine.Random.Range(3.0f, 8.0f);
                                    m_rand = UnityEngine.Random.Range(0, 100);
                                    break;
                                // Level_4 shortens the gap to 2.5 to 5 seconds.
                                case Level.Level_4:
                                    Gareki_Respon = UnityEngine.Random.Range(2.5f, 5.0f);
                                    m_rand = UnityEngine.Random.Range(0, 100);
                                    break;
                                case Level.Level_Final:
                                    Gareki_Respon = UnityEngine.Random.Range(1.0f, 3.5f);
                                    m_rand = UnityEngine.Random.Range(0, 100);
                                    break;
                            }
                        }
                        else
                        {
                            Instantiate(GarekiObje[(int)1], GarekiPoint[(int)1].transform.position, Quaternion.identity);
                            GarekiPoint[(int)1].transform.position = GarekiPoint[(int)1].transform.position;
                            GarekiObjeTime = 0.0f;

                            switch (levelcount)
                            {
                                case Level.Level_1:
                                    Gareki_Respon = UnityEngine.Random.Range(5.0f, 10.0f);
                                    m_rand = UnityEngine.Random.Range(0, 100);
                                    break;
                                case Level.Level_2:
                                    Gareki_Respon = UnityEngine.Random.Range(5.0f, 10.0f);
                                    m_rand = UnityEngine.Random.Range(0, 100);
                                    break;
                                case Level.Level_3:
                                    Gareki_Respon = UnityEngine.Random.Range(3.0f, 8.0f);
                                    m_rand = UnityEngine.Random.Range(0, 100);
                                    break;
                                case Level.Level_4:
                                    Gareki_Respon = UnityEngine.Random.Range(2.5f, 5.0f);
                                    m_rand = UnityEngine.Random.Range(0, 100);
                                    break;
                                case Level.Level_Final:
                                    Gareki_Respon = UnityEngine.Random.Range(1.0f, 3.5f);
                                    m_rand = UnityEngine.Random.Range(0, 100);
                                    break;
                            }
                        }
                        break;


                    case Level.Level_Final:
                        // The final level follows the same choice as Level_3 and Level_4 but with
                        // the shortest gaps, 1 to 3.5 seconds.
                        if (m_rand > 50)
                        {
                            Instantiate(GarekiObje[(int)0], GarekiPoint[(int)0].transform.position, Quaternion.identity);
                            GarekiPoint[(int)0].transform.position = GarekiPoint[(int)0].transform.position;
                            _cameraShaker.Shake();
                            GarekiObjeTime = 0.0f;

                            switch (levelcount)
                            {
                                case Level.Level_1:
                                    Gareki_Respon = UnityEngine.Random.Range(5.0f, 10.0f);
                                    m_rand = UnityEngine.Random.Range(0, 100);
                                    break;
                                case Level.Level_2:
                                    Gareki_Respon = UnityEngine.Random.Range(5.0f, 10.0f);
                                    m_rand = UnityEngine.Random.Range(0, 100);
                                    break;
                                case Level.Level_3:
                                    Gareki_Respon = UnityEngine.Random.Range(3.0f, 8.0f);
                                    m_rand = UnityEngine.Random.Range(0, 100);
                                    break;
                                case Level.Level_4:
                                    Gareki_Respon = UnityEngine.Random.Range(2.5f, 5.0f);
                                    m_rand = UnityEngine.Random.Range(0, 100);
                                    break;
                                // Obstacles arrive every 1 to 3.5 seconds on the final level.
                                case Level.Level_Final:
                                    Gareki_Respon = UnityEngine.Random.Range(1.0f, 3.5f);
                                    m_rand = UnityEngine.Random.Range(0, 100);
                                    break;
                            }
                        }
                        else
                        {
                            Instantiate(GarekiObje[(int)1], GarekiPoint[(int)1].transform.position, Quaternion.identity);
                            GarekiPoint[(int)1].transform.position = GarekiPoint[(int)1].transform.position;
                            GarekiObjeTime = 0.0f;
                            switch (levelcount)
                            {
                                case Level.Level_1:
                                    Gareki_Respon = UnityEngine.Random.Range(5.0f, 10.0f);
                                    m_rand = UnityEngine.Random.Range(0, 100);
                                    break;
                                case Level.Level_2:
                                    Gareki_Respon = UnityEngine.Random.Range(5.0f, 10.0f);
                                    m_rand = UnityEngine.Random.Range(0, 100);
                                    break;
                                case Level.Level_3:
                                    Gareki_Respon = UnityEngine.Random.Range(3.0f, 8.0f);
                                    m_rand = UnityEngine.Random.Range(0, 100);
                                    break;
                                case Level.Level_4:
                                    Gareki_Respon = UnityEngine.Random.Range(2.5f, 5.0f);
                                    m_rand = UnityEngine.Random.Range(0, 100);
                                    break;
                                case Level.Level_Final:
                                    Gareki_Respon = UnityEngine.Random.Range(1.0f, 3.5f);
                                    m_rand = UnityEngine.Random.Range(0, 100);
                                    break;
                            }
                            
                        }
                        break;
                }



            }


        }

        /// <summary>
        /// Every fixed step it builds the spawn parameters for the current level, and
        /// LevelGameManage decides whether the respawn time has passed. Rolls made on ticks that
        /// don't spawn are thrown away.
        /// </summary>
        void Enemy_Manage()
        {
            Enemy_Time += Time.deltaTime;
            Level_strig.text = "Floor1F";

            int enemyGuys = 0;//オブジェクト選択
            int BatGuys = 0;//ボス選択
            int CrowChanceParSet = 0;
            int CrowChancePar = 0; //カラス確率
            int RandamPoint = 0;

            switch (levelcount)
            {
                case Level.Level_1: //レベル１

                    Level_strig.text = "Floor1F";

                    // With equal min and max, Unity's Random.Range returns min, so Level_1 always
                    // spawns enemy type 0.
                    enemyGuys = UnityEngine.Random.Range(0, 0);//今はシングル(2重にしてゾンビが両方取るとレートおかしくなった為)
                    BatGuys = 3;
                    CrowChanceParSet = UnityEngine.Random.Range(0, 100);//カラス確率
                    // A crow spawns only when the 0 to 99 roll is above this rate. At 10, that
                    // happens for 89 of the 100 values. At 65 in later levels, it happens for 34.
                    CrowChancePar = 10;//レート
                    // Gives 1, 2 or 3, which selects the spawn slot used in LevelGameManage.
                    RandamPoint = UnityEngine.Random.Range(1, 4);//レベルごとのランダムレート

                    break;

                case Level.Level_2:
                    Level_strig.text = "Floor2F";//レベル2

                    // Integer max is exclusive, so Level_2 and Level_3 pick type 0 or 1, and
                    // Level_4 and the final level pick from 0 to 2.
                    enemyGuys = UnityEngine.Random.Range(0, 2);
                    BatGuys = 3;
                    CrowChanceParSet = UnityEngine.Random.Range(0, 100);
                    CrowChancePar = 25;
                    RandamPoint = UnityEngine.Random.Range(1, 4);

                    break;

                case Level.Level_3:

                    Level_strig.text = "Floor3F"; //レベル3
                    enemyGuys = UnityEngine.Random.Range(0, 2);
                    BatGuys = 3;
                    CrowChanceParSet = UnityEngine.Random.Range(0, 100);
                    CrowChancePar = 65;
                    RandamPoint = UnityEngine.Random.Range(1, 4);
                    break;

                case Level.Level_4:

                    Level_strig.text = "Floor5F"; //レベル4
                    enemyGuys = UnityEngine.Random.Range(0, 3);
                    BatGuys = 3;
                    CrowChanceParSet = UnityEngine.Random.Range(0, 100);
                    CrowChancePar = 65;
                    RandamPoint = UnityEngine.Random.Range(1, 4);
                    break;

                case Level.Level_Final:

                    Level_strig.text = "FinalFloor";
                    enemyGuys = UnityEngine.Random.Range(0, 3);
                    BatGuys = 3;
                    CrowChanceParSet = UnityEngine.Random.Range(0, 100);
                    CrowChancePar = 65;
                    RandamPoint = UnityEngine.Random.Range(1, 4);
                    break;

                default:
                    Level_strig.text = "None"; //なし

                    enemyGuys = UnityEngine.Random.Range(0, 1);
                    BatGuys = 3;
                    CrowChanceParSet = UnityEngine.Random.Range(0, 100);
                    CrowChancePar = 10;
                    RandamPoint = UnityEngine.Random.Range(1, 4);
                    break;
            }

            LevelGameManage(enemyGuys, BatGuys, CrowChanceParSet, CrowChancePar, RandamPoint);
        }


       /// <summary>
       /// Spawns at most one enemy per call, once Enemy_Time passes next_respontime for the current
       /// level. next_respontime is indexed by the Level value, so it needs one entry for each
       /// level. Slots 1 and 2 always spawn and reset the timer. Slot 3 resets it only when a crow
       /// actually spawns, so a failed crow roll means another try on the next fixed step.
       /// </summary>
       void LevelGameManage(int EnmyTyp, int EnemyCorow, int CrowChanceParSet,int CrowChancePar, int RandamPoint)
        {

            if (Enemy_Time > next_respontime[(int)levelcount])
            {
                // The integer overload gives 2 to 7, which is then stored as a float offset.
                float posAdjust = UnityEngine.Random.Range(2, 8);



                const float InstantiateBatX = 36f;
                const float InstantiateCrowX = 16f;

                // e_name is filled asynchronously by GetName. Until a name is loaded, or with no
                // other player registered, the enemy keeps its prefab's name.
                var rand = UnityEngine.Random.Range(0, e_name.Count);
                // The same random name goes to the prefab's Enemy_Ctl through InitName and to the
                // clone's GameObject name.
                string enemyName = e_name.Count > 0 ? e_name[rand] : Enemys[EnmyTyp].name;

                if (RandamPoint == 1)
                {
                    // The compound assignment inside the Instantiate argument moves spawn point 0
                    // itself, and the enemy appears at the moved position. The point moves left
                    // when it is at x 8 or more and right otherwise, so it wanders around x 8. For
                    // example, from x 10 with an offset of 5, the point moves to x 5 and the next
                    // spawn shifts it right.
                    if (EnemyPoint[0].transform.position.x >= 8.0f)
                    {
                        // InitName is called on the prefab's component, not the clone, before
                        // cloning.
                        Enemy_Ctl script = Enemys[EnmyTyp].GetComponent<Enemy_Ctl>();
                        script.InitName(enemyName);

                        GameObject enemy = Instantiate(Enemys[EnmyTyp], EnemyPoint[0].transform.position -= new Vector3(posAdjust, 0, 0), EnemyPoint[0].transform.rotation) as GameObject;

                        enemy.name = enemyName;
                        EnemyPoint[0].transform.position = EnemyPoint[0].transform.position;
                    }
                    else
                    {
                        Enemy_Ctl script = Enemys[EnmyTyp].GetComponent<Enemy_Ctl>();
                        script.InitName(enemyName);

                        GameObject enemy = Instantiate(Enemys[EnmyTyp], EnemyPoint[0].transform.position += new Vector3(posAdjust, 0, 0), EnemyPoint[0].transform.rotation) as GameObject;

                        enemy.name = enemyName;
                        EnemyPoint[0].transform.position = EnemyPoint[0].transform.position;
                    }
                    Enemy_Time = 0.0f;
                }

                if (RandamPoint == 2)
                {
                    Enemy_Ctl script = Enemys[EnmyTyp].GetComponent<Enemy_Ctl>();
                    script.InitName(enemyName);

                    // Slot 2 always spawns at the fixed position (36, -5, 1), which is set on the
                    // point as a local position and used directly as the world spawn position.
                    var pos = new Vector3(InstantiateBatX, -5.0f, 1.0f);
                    EnemyPoint[1].transform.localPosition = pos;
                    GameObject enemy = Instantiate(Enemys[EnmyTyp], pos, EnemyPoint[1].transform.rotation) as GameObject;

                    enemy.name = enemyName;
                    EnemyPoint[1].transform.position = EnemyPoint[1].transform.localPosition;
                    Enemy_Time = 0.0f;
                }

                if (RandamPoint == 3)
                {
                    // Slot 3 ignores the level's enemy type and always spawns the prefab at index
                    // EnemyCorow (3) at (16, -1.05, 1), and only when the crow roll beats the
                    // level's rate.
                    if (CrowChanceParSet > CrowChancePar)
                    {
                        var pos = new Vector3(InstantiateCrowX, -1.05f, 1.0f);
                        EnemyPoint[2].transform.localPosition = pos;
                        GameObject Crow = Instantiate(Enemys[(int)EnemyCorow], pos, EnemyPoint[2].transform.rotation) as GameObject;
                        EnemyPoint[2].transform.position = EnemyPoint[2].transform.localPosition;
                        Enemy_Time = 0.0f;
                        CrowChancePar = UnityEngine.Random.Range(0, 100);
                    }                  
                }

            }
        }



        #region BossManage Method
        //ボスレベルリスト

        void BossManage()
        {
            // Boss stages trigger when the kill counter is strictly greater than the threshold.
            // With next_BossCount[0] at 10, the 11th counted kill requests the first boss. The
            // counter goes back to 0, so the next boss counts from scratch, and the cleared flag
            // stops this boss from triggering again. The mode check skips the request while a boss
            // stage is running.
            if (nextBosscountKill > next_BossCount[0] && mode != MODE.Boss && _boosCreateFlg[0])
            {
                bosscount = BossLevel.Boss_1;
                modeReq = MODE.Boss;
                _boosCreateFlg[0] = false;
                nextBosscountKill = 0;
        }

            if (nextBosscountKill > next_BossCount[1] && mode != MODE.Boss && _boosCreateFlg[1])
            {
                bosscount = BossLevel.Boss_2;
                modeReq = MODE.Boss;
                _boosCreateFlg[1] = false;
                nextBosscountKill = 0;

            }

            if (nextBosscountKill > next_BossCount[2] && mode != MODE.Boss && _boosCreateFlg[2])
            {
                bosscount = BossLevel.Boss_3;
                modeReq = MODE.Boss;
                _boosCreateFlg[2] = false;
                nextBosscountKill = 0;
               
            }

            if (nextBosscountKill > next_BossCount[3] && mode != MODE.Boss && _boosCreateFlg[3])
            {
                bosscount = BossLevel.Boss_4;
                modeReq = MODE.Boss;
                _boosCreateFlg[3] = false;
                nextBosscountKill = 0;
            }



            if (nextBosscountKill > next_BossCount[4] && mode != MODE.Boss && _boosCreateFlg[4])
            {
                bosscount = BossLevel.Boss_Final;
                modeReq = MODE.Boss;
                _boosCreateFlg[4] = false;
                nextBosscountKill = 0;
            }


        }

        //レベル１ .. 4

        void LevelManage()
        {
            // Every threshold is checked in ascending order and the last one met wins, so with an
            // ascending next_level the level is the highest one reached. For example, next_level
            // {0, 1, 3, 5, 8} and 3 boss kills give Level_3.
            if (boss_kille_count >= next_level[0])
            {

                levelcount = Level.Level_1;

            }


            if (boss_kille_count >= next_level[1])
            {
                levelcount = Level.Level_2;

                // _I_NextFhase makes each banner show only once and in order. Level_Final has no
                // banner. If one frame passes two thresholds, both SetPhaseUp calls run in that
                // frame.
                if (_I_NextFhase == 1)
                {
                    SetPhaseUp();
                    _I_NextFhase = 2;
                }
            }

            if (boss_kille_count >= next_level[2])
            {
                levelcount = Level.Level_3;

                if (_I_NextFhase == 2)
                {
                    SetPhaseUp();
                    _I_NextFhase = 3;
                }
            }

            if (boss_kille_count >= next_level[3])
            {
                levelcount = Level.Level_4;

                if (_I_NextFhase == 3)
                {
                    SetPhaseUp();
                    _I_NextFhase = 4;
                }
            }

            if (boss_kille_count >= next_level[4])
            {
                levelcount = Level.Level_Final;

            }


        }

        /// <summary>
        /// Invoked five seconds after Boss mode starts. It hides the alert panel, starts the boss
        /// music and creates the boss, and every boss level takes the same steps.
        /// </summary>
        void BossManager()
        {
            _boosPanel.SetActive(false);
            switch (bosscount)
            {
                case BossLevel.Boss_1:
                    SingletonMonoBehaviour<AudioManager>.Instance.PlayBGM("DaedMallGame02");
                    BossParamSet(0, e_name.Count, BossLevel.Boss_1);
                    break;

                case BossLevel.Boss_2:
                    SingletonMonoBehaviour<AudioManager>.Instance.PlayBGM("DaedMallGame02");
                    BossParamSet(0, e_name.Count, BossLevel.Boss_2);
                    break;

                case BossLevel.Boss_3:
                    SingletonMonoBehaviour<AudioManager>.Instance.PlayBGM("DaedMallGame02");
                    BossParamSet(0,e_name.Count, BossLevel.Boss_3);
                    break;

                case BossLevel.Boss_4:
                    SingletonMonoBehaviour<AudioManager>.Instance.PlayBGM("DaedMallGame02");
                    BossParamSet(0, e_name.Count, BossLevel.Boss_4);
                    break;

                case BossLevel.Boss_Final:
                    SingletonMonoBehaviour<AudioManager>.Instance.PlayBGM("DaedMallGame02");
                    BossParamSet(0, e_name.Count, BossLevel.Boss_Final);
                    break;
            }
        }

        /// <summary>
        /// The integer max is exclusive, so any loaded name can be chosen; with none loaded the boss
        /// keeps its prefab's name. The Boss prefab's BossCtr is renamed before cloning, as with enemies.
        /// </summary>
        void BossParamSet(int min,int maxName,BossLevel bossLevel) {

            int getRand = UnityEngine.Random.Range(min, maxName);
            string bossName = e_name.Count > 0 ? e_name[getRand] : Boss.name;
            SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("bossmonster");

           BossCtr script = Boss.GetComponent<BossCtr>();
            script.InitName(bossName);
            GameObject createBoss = Instantiate(Boss) as GameObject;
           createBoss.name = bossName;
        }

        /// <summary>
        /// Invoke runs on scaled time, so slow motion at a timeScale of 0.1 keeps the banner up for
        /// up to 15 real seconds, and a pause holds it on screen.
        /// </summary>
        void SetPhaseUp()
        {
            gojPupTxt.SetActive(true);
            TypefaceAnimator script = gojPupTxt.GetComponent<TypefaceAnimator>();
            Invoke("DelaySetgojPupTxtFalse", 1.5f);
        }

        void DelaySetgojPupTxtFalse()
        {
            gojPupTxt.SetActive(false);
        }



        #endregion


        #region DogTag Method
        /// <summary>
        /// Adds to the session count only. Saving happens when EndGame adds this count to the
        /// stored total.
        /// </summary>
        public void GetDogtag(int num)
        {
            _dogtag += num;
            SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("GetDogTag");
        }
        #endregion


        #region StopBGM Method

        /// <summary>
        /// A timeScale of 0 stops FixedUpdate, and with it all spawning, along with pending Invoke
        /// timers. isStop stops the slow-motion countdown.
        /// </summary>
        public void StopGame()
        {
            stopPanel.SetActive(true);
            isStop = true;
            Time.timeScale = 0.0f;
        }

        /// <summary>
        /// Resets timeScale to 1 even if the pause began during slow motion. isSlowDown stays set,
        /// so Update goes on counting and SetNormalTime ends it as usual.
        /// </summary>
        public void ReGame()
        {
            stopPanel.SetActive(false);
            isStop = false;
            Time.timeScale = 1.0f;
        }

        /// <summary>
        /// Time.timeScale is global and outlives the scene, so it is reset to 1 before the menu
        /// loads.
        /// </summary>
        public void GoMenu()
        {
            stopPanel.SetActive(false);
            isStop = false;
            Time.timeScale = 1.0f;
            SceneLoad.gameObject.SetActive(true);
            StartCoroutine(SceneLoad.MenuLoadData());
        }
        #endregion


        #region HightScore Method

        /// <summary>
        /// Asks for up to 50 other players, every record whose objectId differs from the given id,
        /// ordered by HightScore from highest down. Their names are appended to e_name in the
        /// callback. On an error nothing is added and enemies keep their prefab names.
        /// </summary>
        public void GetName(string id)
        {
            NCMBQuery < NCMBObject > query = new NCMBQuery<NCMBObject>("RankingClass");
            query.WhereNotEqualTo("objectId",id);
            query.OrderByDescending("HightScore");
            query.Limit = 50;
            query.FindAsync((List<NCMBObject> objList, NCMBException e) =>
                {
                    if (e == null)
                    {
                        for (int i = 0; i < objList.Count; i++)
                        {
                            string hsValue = Convert.ToString(objList[i]["UserName"]);
                            e_name.Add(hsValue);
                        }
                    }
                });
        }

        /// <summary>
        /// Fetches the HightScore of every other player the query returns, with no limit set, and
        /// appends them to UserHightscoreList in the callback. On an error the list stays as it is.
        /// </summary>
        public void CreateComentHight(string id)
        {
            NCMBQuery<NCMBObject> query = new NCMBQuery<NCMBObject>("RankingClass");
            query.WhereNotEqualTo("objectId", id);
            query.FindAsync((List<NCMBObject> objList, NCMBException e) =>
            {
                if (e == null)
                {
                    for (int i = 0; i < objList.Count; i++)
                    {
                        int hsValue = Convert.ToInt32(objList[i]["HightScore"]);
                        UserHightscoreList.Add(hsValue);
                    }
                }
            });

        }
        #endregion

    }
}
