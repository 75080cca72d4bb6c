/*
 * Runs the dog-tag shop. Start fills the static _BulletItem catalogue with six ammo packs and
 * creates one _bulletBox per pack under _createPoint, keeping the same index in _bulletItemList.
 * SetUseFlgOn switches a pack's buyFlg on or off, moves its price out of or back into Dogtag, and
 * enables or disables the other buttons. Update refreshes the dog-tag display and the
 * lucky-upgrade button from _luckyTable, indexed by LuckyLevel, and OnLuckUp buys the next tier.
 * Because both lists are static, Wepon can still read the chosen packs after this scene has ended.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Shop : MonoBehaviour
{
    public Menu.MenuMgr _menuMgr;
     
    public GameObject _createPoint;  //生成ポイント
    public GameObject _bulletBox;    //武器アイテムプレハブ
    public Text _dogTagText;      //ドックタグ譲渡金UI

    /// <summary>
    /// Number of packs currently switched on: SetUseFlgOn adds one on a buy and subtracts one on an
    /// undo. While it equals 2, the affordability checks for packs with a different icon are
    /// skipped.
    /// </summary>
    int count; //Buyを押したオブジェクト数制限
    //挨拶アイテム用リスト
    static public List<GameObject> _bulletItemList = new List<GameObject>();
    /// <summary>
    /// Index and id must be equal, because SetUseFlgOn compares id with selectNo and uses selectNo
    /// to index both lists. Wepon also reads these entries by fixed position.
    /// </summary>
    static public List<UserDatas.WeponBullet> _BulletItem = new List<UserDatas.WeponBullet>();

    /// <summary>
    /// Serializable, so the tiers can be set in the Inspector. Entry n holds the price and the
    /// lucky rate of the upgrade bought at LuckyLevel n.
    /// </summary>
    [System.Serializable]
    public struct LuckyParam
    {
        public int price;
        public float upLuckyPar;
    }
    //ラッキー上昇率保存テーブル
    public LuckyParam[] _luckyTable;

    //ラッキーボタン
    public Button _luckyButton;
    //ラッキーアップ案内
    public Text _luckyInfo;
    //ドックタグなかった場合
    public Text _NodogTag;

    void Start()
    {
        // The lists are static and outlive the scene, so they are cleared before refilling to
        // avoid duplicates when the scene loads again. Clearing also discards any buyFlg choices
        // made earlier.
        _bulletItemList.Clear();
        _BulletItem.Clear();
        CreateWeponItem();
        // Index i refers to the same pack in both _BulletItem and _bulletItemList.
        for (int i = 0; i <= _BulletItem.Count-1; i++)
        {
            GameObject _create = Instantiate(_bulletBox);
            _create.GetComponent<BulletItem>().
                 SetStatus
                (
                _BulletItem[i].id, _BulletItem[i].icon, _BulletItem[i].price, _BulletItem[i].name, _BulletItem[i].bulletNum,_BulletItem[i].buyFlg
                 );
            // Passing false keeps the prefab's local transform relative to the new parent instead
            // of its world position.
            _create.transform.SetParent(_createPoint.transform, false);
            _bulletItemList.Add(_create);
        }
    }
     
    void Update()
    {
        // "N0" formats with group separators and no decimals; for example, 12345 becomes "12,345"
        // in an English culture.
        _dogTagText.text = _menuMgr.userData.Dogtag.ToString("N0");

        //ラッキーテーブルの上限
        if(UserDatas.UserData.LuckyLevel==_luckyTable.Length)
        {
            // When LuckyLevel equals the table length, every tier has been bought. With three
            // tiers, levels 0 to 2 show the next tier and level 3 shows MAX.
            _luckyInfo.text = "MAX!!";
            _luckyButton.interactable = false;
        }
        else
        {
            _luckyInfo.text = "LuckyUp+" + _luckyTable[UserDatas.UserData.LuckyLevel].upLuckyPar + "%UP!!\n"
                + _luckyTable[UserDatas.UserData.LuckyLevel].price + "DogTag";

            // The button is enabled only when Dogtag covers the next tier's price; otherwise the
            // _NodogTag notice is shown.
            if (_menuMgr.userData.Dogtag >= _luckyTable[UserDatas.UserData.LuckyLevel].price)
            {
                _luckyButton.interactable = true;

                _NodogTag.gameObject.SetActive(false);
            }
            else
            {
                _luckyButton.interactable = false;

                _NodogTag.gameObject.SetActive(true);
            }
        }
    }
    /// <summary>
    /// ラッキーアップのボタンを押した時
    /// </summary>
    public void OnLuckUp()
    {
        // Reloads the saved values first, so Dogtag and LuckyLevel match PlayerPrefs before the
        // price is subtracted.
        _menuMgr.userData.InitStatus();//ステータス初期化
        _menuMgr.userData.SetDogTag(_menuMgr.userData.Dogtag - _luckyTable[UserDatas.UserData.LuckyLevel].price);
        if (UserDatas.UserData.LuckyLevel< _luckyTable.Length)
        {
            // SetLuckyUp writes the new level only to PlayerPrefs. The InitStatus call that
            // follows is what advances the static LuckyLevel and the tier that Update shows next.
            _menuMgr.userData.SetLuckyUp(_luckyTable[UserDatas.UserData.LuckyLevel].upLuckyPar, UserDatas.UserData.LuckyLevel + 1);
            SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("Buy");
        }
        _menuMgr.userData.InitStatus();//ステータス初期化
    }
    //ドックタグで購入出来るアイテム作り
    void CreateWeponItem()
    {
        // Entries sharing the second argument count as the same group, and SetUseFlgOn lets only
        // one of them be on at a time. The round counts 30, 75, 120, 10, 25 and 50 match what
        // Wepon.ChackOnItem adds for the same positions.
        _BulletItem.Add(new UserDatas.WeponBullet(0,0, 100, "MushinGunx10", 30,false));
        _BulletItem.Add(new UserDatas.WeponBullet(1,0, 200, "MushinGunx50", 75,false));
        _BulletItem.Add(new UserDatas.WeponBullet(2,0, 300, "MushinGunx100", 120,false));
        _BulletItem.Add(new UserDatas.WeponBullet(3,1, 100, "ShotGunx10", 10,false));
        _BulletItem.Add(new UserDatas.WeponBullet(4,1, 200, "ShotGunx50", 25,false));
        _BulletItem.Add(new UserDatas.WeponBullet(5,1, 300, "ShotGunX100", 50, false));
    }

    /// <summary>
    /// ショップでアイテムのBuyを押した時
    /// </summary>
    /// <param name="selectNo"></param>
    public void SetUseFlgOn(int selectNo)
    {
        // Working copy; it gets its new buyFlg and is stored back at selectNo at the end of each
        // branch.
        UserDatas.WeponBullet item = _BulletItem[selectNo];

        //Buyボタンが押された
        if (!_BulletItem[selectNo].buyFlg)
        {
            // The price is subtracted only from the in-memory Dogtag; this method does not write
            // it to PlayerPrefs.
            _menuMgr.userData.Dogtag = _menuMgr.userData.Dogtag - _BulletItem[selectNo].price;
            // Example: Dogtag is 350 and pack 1 (price 200) is bought, leaving 150. Packs 0 and 2
            // share its group and are disabled, and pack 1 shows "ON". Packs 4 and 5 cost 200 and
            // 300, more than 150, so they are disabled and show "Non"; pack 3 at 100 stays
            // available.
            count++;
            //挨拶リスト
            for (int no = 0; no <= _BulletItem.Count - 1; no++)
            {
                //リストとクリックのオブジェクトが違う場合
                if (_BulletItem[no].id != selectNo)
                {
                    //アイコンが同じ
                    if (_BulletItem[no].icon == _BulletItem[selectNo].icon)
                    {
                        // Packs in the same group as the selected one can no longer be pressed,
                        // and the selected pack's label reads "ON".
                        _bulletItemList[no].GetComponent<BulletItem>()._button.interactable = false;
                        _bulletItemList[selectNo].GetComponent<BulletItem>()._onText.gameObject.SetActive(true);
                        _bulletItemList[selectNo].GetComponent<BulletItem>()._onText.text = "ON";
                    }
                }
                //ドックタグが足りなかった場合
                if (_menuMgr.userData.Dogtag < _BulletItem[no].price)
                {
                    //アイテム増加数制限
                    if (_BulletItem[no].icon != _BulletItem[selectNo].icon && count != 2)
                    {
                        // Packs in other groups that now cost more than the remaining Dogtag are
                        // locked, unless count has reached 2.
                        _bulletItemList[no].GetComponent<BulletItem>()._button.interactable = false;
                        _bulletItemList[no].GetComponent<BulletItem>()._onText.gameObject.SetActive(true);
                        _bulletItemList[no].GetComponent<BulletItem>()._onText.text = "Non";
                    }
                }
            }

            //SE
            SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("Buy");

            //フラグをオンにする
            item.buyFlg = true;
            // Storing the copy back at the list index keeps the flag change even if WeponBullet is
            // a value type.
            _BulletItem[selectNo] = item;
        }
        //Onになってる時にボタンを押した場合
        else if (_BulletItem[selectNo].buyFlg)
        {
            //ドックタグ切り返し（訂正をクリックした場合　音は入れない　アイテムを変えた時だけ）
            _menuMgr.userData.Dogtag = _menuMgr.userData.Dogtag + _BulletItem[selectNo].price;
            // Undo path: the price has already been refunded, and the loop unlocks whatever the
            // refunded total can now afford.
            for (int no = 0; no <= _BulletItem.Count - 1; no++)
            {
                //後から来た同じ効果のアイテムを切る（特に処理なし）
                if(_menuMgr.userData.Dogtag>= _BulletItem[no].price)
                {
                    // Packs in the same group become pressable again and their labels are hidden,
                    // but only where the refunded Dogtag covers their price.
                    if (_BulletItem[no].icon == _BulletItem[selectNo].icon)
                    {
                        //アイコンが同じだったらクリック可能に戻す
                        _bulletItemList[no].GetComponent<BulletItem>()._button.interactable = true;
                        _bulletItemList[selectNo].GetComponent<BulletItem>()._onText.gameObject.SetActive(false);
                        _bulletItemList[no].GetComponent<BulletItem>()._onText.gameObject.SetActive(false);
                    }
                }
                //アイテムを切り替えてpriceオーバーな時
                if (_BulletItem[no].icon != _BulletItem[selectNo].icon)
                {
                    // Packs in other groups are unlocked again when affordable. Here count still
                    // includes the pack being undone, because the decrement comes later.
                    if (_menuMgr.userData.Dogtag >= _BulletItem[no].price&&count!=2)
                    {
                        _bulletItemList[no].GetComponent<BulletItem>()._button.interactable = true;
                        _bulletItemList[no].GetComponent<BulletItem>()._onText.gameObject.SetActive(false);
                        _bulletItemList[no].GetComponent<BulletItem>()._onText.gameObject.SetActive(false);
                    }
                }
            }
            //フラグをオフにする
            item.buyFlg = false;
            _BulletItem[selectNo] = item;
            // Decremented only after the loop, so the loop's count check sees the value from
            // before the undo.
            count--;
        }
    }
}
