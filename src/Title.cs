/*
 * Runs the title screen. Start asks the server for the player's rank and for the top player and
 * starts the menu music. A click loads the Menu scene unless the static _errorFlg reports a failed
 * request; in that case the error panel is shown, and ReConnection retries both requests.
 */
using UnityEngine;
using UnityEngine.UI;
using RankingApi;
using SceneManagers;
using UserDatas;

public class Title : MonoBehaviour
{
    [SerializeField]
    private GameObject LoadMgr;
    [SerializeField]
    private SceneMgr SceneMg;

    [SerializeField]
    private GameObject fade;
    public GameObject _errorPanel;
    [SerializeField] private AudioManager Audio;

    private RankApiData ApiData = new RankApiData();
    static public bool _errorFlg = false;
    // Start is called before the first frame update
    void Start()
    {
        fade.SetActive(true);

        UserData userData = new UserData();
        userData.InitStatus();

        ApiData.FetchRank(userData.HighScore);

        ApiData.fetchNo1Player();

        AudioManager.Instance.PlayBGM("DeadMallMenu");
        AudioManager.Instance.LoopOn();

        AudioManager.Instance.PlaySE("DeadMallVo");

        // The requests above answer later, so this check sees the flag's earlier value, which may
        // persist from an earlier visit because the field is static.
        if (_errorFlg)
        {

            _errorPanel.SetActive(true);

        }

    }

    // Update is called once per frame
    void Update()
    {
        // スクリーンをクリック
        if (Input.GetMouseButtonDown(0) && _errorPanel.activeSelf == false)
        {
            if (_errorFlg == false)
            {
                LoadMgr.SetActive(true);
                StartCoroutine(SceneMg.MenuLoadData());
            }
            else
            {
                _errorPanel.SetActive(true);
            }
        }
    }

    /// <summary>
    /// ゲームの終了
    /// </summary>
    public void ExitApp()
    {
        //アプリケーションを終了させる（ゲーム終了）
        Application.Quit();
    }

    public void ReConnection()
    {
        UserData userData = new UserData();
        userData.InitStatus();

        ApiData.FetchRank(userData.HighScore);
        ApiData.fetchNo1Player();
        // The panel is hidden at once; the flag changes only when the new answers arrive.
        _errorPanel.SetActive(false);
    }

}
