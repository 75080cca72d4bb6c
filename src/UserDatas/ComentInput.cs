/*
 * Validates and saves a player comment typed into an input field, then passes it on to ranking
 * data and the menu. EntryComent rejects 30 or more characters or an empty field with a red
 * message. Otherwise it stores the text in PlayerPrefs under Coment, clears the field, refreshes
 * userData, passes its UserId and Coment to a new RankApiData, asks MenuMgr to update and hides
 * the panel.
 */
using UnityEngine;
using UnityEngine.UI;
using Menu;


namespace UserDatas
{
    public class ComentInput : MonoBehaviour
    {
        [SerializeField]
        UnityEngine.UI.InputField inputField;

        UserData userData = new UserData();

        [SerializeField]
        MenuMgr UserDataInput;

        [SerializeField]
        Text Messege;

        // Start is called before the first frame update
        void Start()
        {

            Messege.text = "コメントを入力してね";
            Messege.color = Color.blue;

        }


        /// <summary>
        /// コメントを登録する
        /// </summary>
        public void EntryComent()
        {

            // Accepted length is 1 to 29 characters; a 30-character comment is already rejected.
            if (inputField.text.Length >= 30)
            {
                inputField.text = string.Empty;
                Messege.text = "*30 characters or less";
                Messege.color = Color.red;
            }
            else if (inputField.text.Length < 1)
            {
                inputField.text = string.Empty;
                Messege.text = "*Enter one or more letters";
                Messege.color = Color.red;
                Messege.color = Color.red;
            }
            else
            {
                // 入力したコメントを保存
                PlayerPrefs.SetString("Coment", inputField.text);

                //入力フィールド初期化 
                InitInputField();

                // InitStatus runs after the PlayerPrefs write and before UserId and Coment are
                // read for the ranking data.
                userData.InitStatus();


                RankingApi.RankApiData rankApiData = new RankingApi.RankApiData();

                //読み込んだユーザ情報を代入する
                rankApiData.InitComentData(userData.UserId, userData.Coment);

                //データ更新
                UserDataInput.SetUserData();

                //フィールド非アクティブ
                gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// とじる
        /// </summary>
        void close()
        {
            gameObject.SetActive(false);
            //初期化
            InitInputField();
        }

        /// <summary>
        /// 入力フィールド初期化 
        /// </summary>
        void InitInputField()
        {
            //初期化
            inputField.text = string.Empty;
            //フォーカスあわせ
            inputField.ActivateInputField();
        }
    }
}
