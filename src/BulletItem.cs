/*
 * Shows one shop entry: SetStatus fills its label, icon and stored values, Start finds the Shop
 * and Menu.MenuMgr by tag and enables the button only when the user's Dogtag covers _price, and
 * OnUse passes _id to the shop.
 */
using UnityEngine;
using UnityEngine.UI;

public class BulletItem : MonoBehaviour {
   public int _id;
   public Text _itemName;
   public int _num;
   public bool _flg;
   public Button _button;
   public Image _icon;
   public Sprite[] _iconSprite;
   public Text _onText;
   public int _price;
   GameObject _shopMgrObj;
   Shop _shopMgr;
   private GameObject _menuMgrObj;
   Menu.MenuMgr _memuMgr;

    // Use this for initialization
    void Start () {
      _shopMgrObj = GameObject.FindWithTag("ShopMgr");
      _shopMgr = _shopMgrObj.GetComponent<Shop>();
      _menuMgrObj = GameObject.FindWithTag("MenuMgr");
      _memuMgr = _menuMgrObj.GetComponent<Menu.MenuMgr>();
      // Reads _price as it stands when Start runs, so a later SetStatus call does not recheck the
      // button; a Dogtag equal to the price counts as affordable.
      if(_memuMgr.userData.Dogtag < _price)
      {
        _onText.gameObject.SetActive(true);
        _onText.text = "Non";
        _button.interactable = false;
      }
      else
      {
        _onText.gameObject.SetActive(false);
        _button.interactable = true;
        _onText.text = "ON";
      }

    }

    // Update is called once per frame
    void Update () {

   }

   public void SetStatus(int id, int icon, int price, string name, int num, bool useFlg)
   {
    _id = id;
      // A price of 1500 gives a second label line such as 1,500DogTag, since N0 adds group
      // separators.
      _itemName.text = name + "\n" + price.ToString("N0") + "DogTag";
      _num = num;
      _flg = useFlg;
      _icon.sprite = _iconSprite[icon];
      _price = price;
   }
   public void OnUse()
   {
    _shopMgr.SetUseFlgOn(_id);
   }
}
