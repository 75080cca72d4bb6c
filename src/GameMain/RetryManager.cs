/*
 * Builds the result screen shown after a run ends. Init compares the run's GameManager.Score with
 * the stored best score. On a new record it stores the score in PlayerPrefs, sends it to the
 * ranking server through RankApiData and asks for the new rank. It then fills the score texts and
 * picks a background from whichever Player flag is set. OnEnable counts an ad view and may show an
 * interstitial, Update redraws the dog tag counts and the ad button state every frame, and onRetry
 * and onTitle hand scene loading to SceneMgr coroutines.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using NCMB;
using SceneManagers;
using RankingApi;
using UserDatas;

namespace GameMain
{
    /// <summary>
    /// リトライ画面を表示用データをセットするクラス
    /// </summary>
    public class RetryManager : MonoBehaviour
    {
        [SerializeField]
        private SceneMgr SceneLoad;
        [SerializeField]
        private GameObject SceneLoadPanel;
        [SerializeField]
        private GameObject BG;
        /// <summary>
        /// Init reads indices 0 to 5: 0 to 2 at random for the nonEnemy case, then 3, 4 and 5 for
        /// the other flags, so at least six sprites are needed.
        /// </summary>
        [SerializeField]
        private Sprite[] BGImage;
        //スコア
        [SerializeField]
        private Text Score;

        //ハイスコア
        [SerializeField]
        private Text HightScore;

        //ハイスコアかどうかのメッセージ
        [SerializeField]
        private Text HightScoreMesse;

        //リトライ画面で敵からのコメントを表示するよう
        [SerializeField]
        private Text ToEnemyMasseg;

        //リトライ画面で敵からのコメントを表示するよう
        [SerializeField]
        private Text EnemyMasseg;

        //取得ドッグタグの表示
        [SerializeField]
        private Text GetDogTag;

        //クリスタル取得時のドッグタグの数をセット
        [SerializeField]
        private Text TortalDogTag;

        [SerializeField]
        private AdManager _adManager;

        [SerializeField]
        private GameManager GM;

        [SerializeField]
        private Player_Ctl Player;

        public Text _getRewordDogtag;

        public Button _adButton;

        private RankApiData ApiData = new RankApiData();

        public UserData userData = new UserData();

        public void Init()
        {
            // Random.Range with ints excludes the upper bound, so rand is 0, 1 or 2.
            var rand = UnityEngine.Random.Range(0, 3);
            userData.InitStatus();
            // ハイススコア判定による表示のトグル
            if (userData.HighScore < GameManager.Score)
            {
                // Only a strictly higher score gets here; equalling the stored best shows no
                // message and sends nothing to the server.
                PlayerPrefs.SetInt("HightScore", GameManager.Score);

                PlayerPrefs.Save();

                HightScoreMesse.text = "NewRecord!!";

                Debug.Log(userData.UserId);

                // Both server calls are asynchronous: the upload and the rank count finish later
                // and write to the server and to PlayerPrefs, not to this screen.
                ApiData.InitScoreData(userData.UserId, GameManager.Score);

                //ハイスコア更新時に最新のハイスコアを取得
                userData.InitStatus();

                //最新のハイスコアを基に順位を取得
                ApiData.FetchRank(userData.HighScore);
            }
            //各テキストにスコアをセット
            Score.text = GameManager.Score.ToString();
            HightScore.text = userData.HighScore.ToString();

            //死んだ時の相手の背景の出す
            if (Player.nonEnemy == true)
            {
                // Flags are checked in a fixed order and the first true one decides the
                // background; if none is true the sprite is left as it was.
                BG.GetComponent<Image>().sprite = BGImage[rand];

                return;
            }

            if (Player.nonCrow == true)
            {
                BG.GetComponent<Image>().sprite = BGImage[3];

                return;
            }

            if (Player.nonGareki == true)
            {
                BG.GetComponent<Image>().sprite = BGImage[4];
                return;
            }

            if (Player.nonWall == true)
            {
                BG.GetComponent<Image>().sprite = BGImage[5];
                return;
            }
        }


        private void OnEnable()
        {
            userData.InitStatus();

            // Cleared on each activation so that Update starts with the ad button interactable.
            AdManager._onMoveFlg = false;

            userData.SetAd(1);
            userData.InitStatus();

            // The interstitial shows on every third count: a ViewAd of 3 or 6 shows it, 1 or 2
            // does not, and 0 would also pass.
            if (userData.ViewAd % 3 == 0)
            {
                _adManager.ShowInterstitial();
            }

        }

        private void Update()
        {
            // "N0" formats with group separators and no decimals, e.g. 12345 becomes "12,345"
            // under an English culture.
            _getRewordDogtag.text = "Get" + GM._stacDogTag.ToString("N0") + "DogTags!!";
            //取得ドッグタグのテキストにカウントしたドッグタグのセット
            GetDogTag.text = "GetDogTag : " + GM._stacDogTag.ToString("N0");
            //クリスタル取得時のドッグタグの数をセット
            TortalDogTag.text = "TortalDogTag" + userData.Dogtag.ToString("N0");

            if (AdManager._onMoveFlg)
            {
                _adButton.interactable = false;

            }
            else
            {
                _adButton.interactable = true;
            }
        }

        /// <summary>
        /// 敵が死んだ時のコメント表示
        /// </summary>
        /// <param name="EnemyComent"></param>
        /// <param name="ToMesse"></param>
        public void EnemyComentTextSet(string EnemyComent, string ToMesse)
        {
            EnemyMasseg.text = EnemyComent;

            ToEnemyMasseg.text = ToMesse;
        }

        /// <summary>
        /// リトライ
        /// </summary>
        public void onRetry()
        {
            // The panel is shown first so that the loading slider driven by SceneMgr is visible;
            // the coroutine runs on this component, not on SceneLoad.
            SceneLoadPanel.SetActive(true);

            StartCoroutine(SceneLoad.GameMainLoadData());
        }

        /// <summary>
        /// タイトルへ戻る
        /// </summary>
        public void onTitle()
        {
            SceneLoadPanel.SetActive(true);

            StartCoroutine(SceneLoad.MenuLoadData());
        }

        /// <summary>
        /// 死んだ時のコメントの取得
        /// </summary>
        /// <param name="Name"></param>
        public void EnemyMessegeGet(string Name)
        {
            NCMBQuery<NCMBObject> query = new NCMBQuery<NCMBObject>("RankingClass");
            query.WhereEqualTo("UserName", Name);

            // FindAsync returns at once; when the server answers, the first matching record's
            // comment goes to EnemyMasseg and its user name to ToEnemyMasseg.
            query.FindAsync((List<NCMBObject> objList, NCMBException e) =>
            {
                // On a failed query or no match, both enemy texts keep their previous content.
                if (e == null && objList.Count > 0)
                {

                    //敵からのコメントを取得
                    string getMasseg = Convert.ToString(objList[0]["Coment"]);

                    //どの敵からのコメントか
                    string enemyname = Convert.ToString(objList[0]["UserName"]);

                    //取得したものを敵のコメント表示に両えきで渡す
                    EnemyComentTextSet(getMasseg, enemyname);

                }
            });
        }
    }
}
