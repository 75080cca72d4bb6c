/*
 * Runs the menu scene. Start loads the stored user's data through UserData, fills the name, score,
 * rank, id and comment labels, and opens the name popup when no name is stored. Buttons open or
 * close popups and start scene loads by running SceneMgr coroutines with the loading object shown.
 * StartGame sets the player model running, moves it every physics step, and starts loading the
 * game scene two seconds later.
 */
using SceneManagers;

using System.Collections;

using UnityEngine;
using UnityEngine.UI;

using UserDatas;

namespace Menu {
  public class MenuMgr : MonoBehaviour {
    [SerializeField]
    private GameObject loadObj;

    [SerializeField]
    private GameObject fade;

    //名前登録用ポップアップ
    [SerializeField]
    private GameObject InputNamePop;

    [SerializeField]
    private GameObject InputComentPop;

    [SerializeField]
    private GameObject _optionPop;

    [SerializeField]
    private SceneMgr SceneMg;

    [SerializeField]
    private TextMesh userName;

    [SerializeField]
    private Text hightScore;

    [SerializeField]
    private Text UserRank;

    [SerializeField]
    private TextMesh UserComent;

    [SerializeField]
    private Text UserId;

    [SerializeField]
    private Animator playerAnim;

    [SerializeField]
    private GameObject model;

    private bool isStart;

    public GameObject[] PopupList;

    public Text _dogTagText;

    //モデル移動速度
    public float speed = -1.5f;

    public UserData userData = new UserData();//userDataクラス初期化

    private void Start() {
      SingletonMonoBehaviour<AudioManager>.Instance.PlayBGM("DeadMallMenu");
      fade.SetActive(true);

      // Checked before InitStatus runs, so the popup decision depends only on whether a name was
      // saved earlier.
      bool isUserName = PlayerPrefs.HasKey("UserName");//ユーザー名有無確認

      userData.SetInReview(1);
      userData.InitStatus();//InitStatusInReviewを実行
      userName.text = userData.UserName;

      //ハイスコア更新
      if ( userData.HighScore == 0 ) {
        hightScore.text = "HighScore : " + "EmptyScore";
        hightScore.color = Color.red;
      }
      else {
        hightScore.text = "HighScore : " + userData.HighScore.ToString();
      }

      //順位更新
      if ( userData.Rank == 0 ) {
        UserRank.text = "Rank" + "\n" + "EmptyRank";
        UserRank.color = Color.red;
      }
      else {
        // For example, rank 3 shows as Rank, a line break, then St.3.
        UserRank.text = "Rank" + "\n" + "St." + userData.Rank;
      }
      //IDさきにセットしないとコメントが表示されバグる
      UserId.text = "Id : " + userData.UserId;
      UserComent.text = userData.Coment;

      if ( !isUserName ) {
        InputNamePop.SetActive(true);
      }

      // The shop popup starts hidden; index 0 is the shop and index 1 the house in the handlers
      // below.
      PopupList[0].SetActive(false);
    }

    private void Update() {
      // N0 adds group separators and no decimals, so 12345 shows as 12,345 under a culture that
      // uses commas.
      _dogTagText.text = userData.Dogtag.ToString("N0");
    }

    private void FixedUpdate() {
      if ( isStart ) {
        // speed is applied along the model's local x on each physics step, so it moves -1.5 units
        // per step while isStart is true.
        MoveModel();
      }
    }

    //UserDataセット
    public void SetUserData() {
      // Builds a fresh UserData instead of reusing userData, so the name InputName has just saved
      // is read again.
      UserData rankApi = new UserData();
      rankApi.InitStatus();

      userName.text = rankApi.UserName;
      UserId.text = "Id : " + rankApi.UserId;
      UserComent.text = rankApi.Coment;
    }

    public void ComentPop() {
      InputComentPop.SetActive(true);
    }

    public void AllDataDel() {
      // DeleteAll erases every PlayerPrefs key, including the stored name and volume settings,
      // before going back to the title.
      PlayerPrefs.DeleteAll();
      loadObj.SetActive(true);
      StartCoroutine(SceneMg.TitleLoadData());
    }

    public void StartGame() {
      SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("Shot");
      SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("DeadMallVo");
      isStart = true;
      playerAnim.SetBool("isRun", true);
      StartCoroutine(InGame());
      // Stores the current dog tag count when the game starts.
      userData.SetDogTag(userData.Dogtag);//ドックタグ保存
    }

    private void MoveModel() {
      model.transform.Translate(speed, 0, 0);
    }

    private IEnumerator InGame() {
      // The model keeps running for 2 seconds before the loading object appears and the game scene
      // starts loading.
      yield return new WaitForSeconds(2.0f);

      loadObj.SetActive(true);
      StartCoroutine(SceneMg.GameMainLoadData());
    }

    public void GoRanking() {
      loadObj.SetActive(true);
      StartCoroutine(SceneMg.RankingLoadData());
    }

    //POPUP動作
    public void ShopPopUp() {
      PopupList[0].SetActive(true);
    }

    public void HousePopUp() {
      PopupList[1].SetActive(true);
    }

    public void CoseShopPopUp() {
      PopupList[0].SetActive(false);
    }

    public void CoseHousePopUp() {
      PopupList[1].SetActive(false);
    }

    public void OnOption() {
      _optionPop.SetActive(true);
    }
  }
}
