/*
 * A name-entry popup: EntryName accepts 1 to 8 characters, then counts the RankingClass records in
 * NCMB whose UserName equals the input. A count of 0 saves the name to PlayerPrefs, registers the
 * user through RankApiData, refreshes the menu labels and hides the popup. A name that is taken
 * clears the field and shows a message. A network error sets Title._errorFlg, which Update turns
 * into the error popup on the next frame and then clears.
 */
using NCMB;


using UnityEngine;

using UnityEngine.UI;

namespace UserDatas {
  public class InputName : MonoBehaviour {
    [SerializeField]
    private InputField inputField;

    [SerializeField]
    private Menu.MenuMgr UserDataInput;

    [SerializeField]
    private Text Messege;

    [SerializeField]
    private GameObject _errorPop;

    private UserData userData = new UserData();

    private void Start() {
      _errorPop.SetActive(false);
    }

    private void Update() {
      if ( Title._errorFlg ) {
        _errorPop.SetActive(true);
        Title._errorFlg = false;
      }
    }

    public void ExitApp() {
      Application.Quit();
    }

    public void EntryName() {
      // Length counts UTF-16 characters, so nine letters are rejected and eight pass.
      if ( inputField.text.Length > 8 ) {
        inputField.text = string.Empty;
        Messege.text = "8 characters or less";
      }
      else if ( inputField.text.Length < 1 ) {
        inputField.text = string.Empty;
        Messege.text = "Please enter at least one letter";
      }
      else {
        NCMBQuery<NCMBObject> query = new NCMBQuery<NCMBObject>("RankingClass");
        query.WhereEqualTo("UserName", inputField.text);
        // The callback runs when the query finishes; e is null on success, and count is then the
        // number of records that use the name.
        query.CountAsync((int count, NCMBException e) => {
          if ( e != null ) {
            Debug.Log("通信エラー");
            Title._errorFlg = true;
            InitInputField();
          }
          else {
            if ( count == 0 ) {
              Title._errorFlg = false;

              RankingApi.RankApiData rankApi = new RankingApi.RankApiData();
              // The name is saved before userData.InitStatus runs, and the values given to
              // InitUserData are read from userData afterwards, not from the input field.
              PlayerPrefs.SetString("UserName", inputField.text);  //入力された情報を保存
              PlayerPrefs.Save();
              userData.InitStatus();
              rankApi.InitUserData(userData.UserName,userData.HighScore,userData.Coment,userData.UserId);
              UserDataInput.SetUserData(); //名前をテキストにセットする
              gameObject.SetActive(false);
            }
            else {
              InitInputField();
              Messege.text = "Duplicate name";
            }
          }
        });
      }
    }

    private void InitInputField() {
      inputField.text = string.Empty;
      inputField.ActivateInputField();
    }

    public void CloseErrorPop() {
      _errorPop.SetActive(false);
    }
  }
}
