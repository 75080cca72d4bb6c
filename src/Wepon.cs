/*
 * Tracks the player's current weapon and ammo: the pistol never runs out, while machine-gun and
 * shotgun rounds are counted in masingun and shotgun. Start adds rounds for packs marked bought in
 * Shop._BulletItem, and item pickups add more through a coroutine started from Update.
 * shotWeponCheck reports whether a weapon can fire, and nowBulletDecrement spends one round,
 * falling back to the pistol when the last one is used. The three buttons and the SelectImage
 * markers show the current weapon: its button is disabled and the others are enabled.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Wepon : MonoBehaviour
{

    /// <summary>
    /// Holds one of three name literals, which every method compares exactly; a spelling change in
    /// one place breaks the matching.
    /// </summary>
    private string nowWeponName;//現在の装備状態
    private string getWepomName;//取得アイテム名
    //Button
    [SerializeField]
    Button Gun;
    [SerializeField]
    Button MashinGun;
    [SerializeField]
    Button ShotGun;
    //WeonBulletNum
    int masingun;
    int shotgun;

    /// <summary>
    /// Set by a pickup in OnTriggerEnter and consumed on the next Update.
    /// </summary>
    bool ItemGet;
    //Text
    [SerializeField]
    Text MushinGunText, ShotGunText;

    //武器のディスプレイ用
    [SerializeField]
    GameObject[] SelectImage;

    void Start()
    {
        nowWeponName = "ピストル";
        MashinGun.interactable = false;
        ShotGun.interactable = false;
        // The buttons are disabled first, so ChackOnItem re-enables only the types that have
        // bought rounds.
        ChackOnItem();

        //選択中武器の表示
        for (int i = 0; i < 3; i++)
        {
            // SelectImage needs at least three entries: index 0 is the pistol, 1 the machine gun
            // and 2 the shotgun, as the equip methods use them.
            SelectImage[i].gameObject.SetActive(false);
        }
        SelectImage[0].gameObject.SetActive(true);

        // The pistol starts equipped, so its own button is disabled.
        Gun.interactable = false;
        TextUpdate();

    }

    /// <summary>
    /// Checked every frame, so a weapon's button is disabled as soon as its round count reaches
    /// zero.
    /// </summary>
    void Update()
    {
        //コルーチンでアイテムセット
        if (ItemGet)
        {
            // StartCoroutine runs MyWepon up to its yield straight away, so the rounds are added
            // this frame using the latest getWepomName. Clearing the flag stops one pickup from
            // adding rounds twice.
            StartCoroutine(MyWepon());
            ItemGet = false;
        }

        //取得した弾がなかった場合
        if (masingun == 0)
            MashinGun.interactable = false;
        if (shotgun == 0)
            ShotGun.interactable = false;
    }

    //リザルト時にゲームをロードした際の武器チャック
    private void ChackOnItem()
    {
        // The count is zero when the shop has not filled the catalogue, and then no bought rounds
        // are added. Example: if packs 1 and 3 were bought, masingun is 75 and shotgun is 10.
        if (Shop._BulletItem.Count != 0)
        {
            // The enum casts resolve to positions 0 to 5, which must match the order in which
            // Shop.CreateWeponItem adds its packs.
            if (Shop._BulletItem[(int)ONBULLETITEM.MUSHIGUN30].buyFlg)
            {
                masingun += 30;
                MashinGun.interactable = true;
            }
            if (Shop._BulletItem[(int)ONBULLETITEM.MUSHIGUN75].buyFlg)
            {
                masingun += 75;
                MashinGun.interactable = true;
            }
            if (Shop._BulletItem[(int)ONBULLETITEM.MUSHIGUN120].buyFlg)
            {
                masingun += 120;
                MashinGun.interactable = true;
            }
            if (Shop._BulletItem[(int)ONBULLETITEM.SHOTGUM10].buyFlg)
            {
                shotgun += 10;
                ShotGun.interactable = true;
            }
            if (Shop._BulletItem[(int)ONBULLETITEM.SHOTGUM25].buyFlg)
            {
                shotgun += 25;
                ShotGun.interactable = true;
            }
            if (Shop._BulletItem[(int)ONBULLETITEM.SHOTGUM50].buyFlg)
            {
                shotgun += 50;
                ShotGun.interactable = true;
            }
        }
    }

    //テキストUI表示
    public void TextUpdate()
    {
        // A count of zero shows "Enpty"; any other count shows " x " followed by the number.
        if (shotgun == 0)
            ShotGunText.text = "Enpty";
        else
            ShotGunText.text = " x " + shotgun;
        if (masingun == 0)
            MushinGunText.text = "Enpty";
        else
            MushinGunText.text = " x " + masingun;
    }

    //アイテム取得
    void OnTriggerEnter(Collider col)
    {
        if (col.gameObject.CompareTag("Item"))
        {
            // The collider tagged Item must carry an ItemBox component, or GetComponent returns
            // null here.
            getWepomName = col.gameObject.GetComponent<ItemBox>().ItemName;

            switch (getWepomName)
            {
                //ボタンを有効にしてコルーチンフラグを立てる
                case "マシンガン":
                    ItemGet = true;
                    // The button is enabled only when the count was zero. If rounds already exist,
                    // the button keeps its state, so an equipped weapon's button stays disabled.
                    if (masingun == 0)
                        MashinGun.interactable = true;
                    break;
                case "ショットガン":
                    ItemGet = true;
                    if (shotgun == 0)
                        ShotGun.interactable = true;
                    break;
            }
        }
    }

    //現在の装備状態のアイテムに弾数を追加
    IEnumerator MyWepon()
    {
        // A pickup adds 20 machine-gun rounds or 5 shotgun rounds and refreshes the labels.
        if (getWepomName == "マシンガン")
        {
            masingun += 20;
            TextUpdate();
        }
        else if (getWepomName == "ショットガン")
        {
            shotgun += 5;
            TextUpdate();
        }
        yield return null;
    }

    //プロパティ
    public string nowWepon
    {
        get
        {
            return nowWeponName;
        }
        set
        {
            nowWeponName = value;
        }
    }

    /// <summary>
    /// 装備している武器に弾があるか？
    /// </summary>
    /// <param name="weponName"></param>
    /// <returns></returns>
    public bool shotWeponCheck(string weponName)
    {
        // The pistol always passes; any other name passes only while it has rounds, and unknown
        // names fail.
        if (weponName == "マシンガン" && masingun > 0)
        {
            return true;
        }
        else if (weponName == "ショットガン" && shotgun > 0)
        {
            return true;
        }
        else if (weponName == "ピストル")
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// 弾を減らす処理
    /// </summary>
    /// <param name="weponName"></param>
    /// <returns></returns>
    public bool nowBulletDecrement(string weponName)
    {
        // Returns true only when a round was spent and some remain. For example, with masingun at
        // 1 the count drops to 0, the weapon switches to the pistol and the method returns false,
        // just as it does for an empty weapon or the pistol.
        if (weponName == "マシンガン" && masingun > 0)
        {
            //弾を減らす
            masingun--;
            if (masingun <= 0)
            {
                //弾がなくなったらピストルへ
                nowWeponName = "ピストル";
                // Only the markers and labels change here; the button states are left as they
                // were.
                SelectImage[0].gameObject.SetActive(true);
                SelectImage[1].gameObject.SetActive(false);
                TextUpdate();
            }
            else
            {
                return true;
            }
        }
        else if (weponName == "ショットガン" && shotgun > 0)
        {
            //弾を減らす
            shotgun--;
            if (shotgun <= 0)
            {
                //弾がなくなったアイテムを使用したらピストルへ
                nowWeponName = "ピストル";
                SelectImage[0].gameObject.SetActive(true);
                SelectImage[2].gameObject.SetActive(false);
                TextUpdate();
            }
            else
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// マシンガン装備
    /// </summary>
    public void onWeponMasingun()
    {
        // Does nothing when there are no rounds. Otherwise it selects marker 1, leaves only the
        // machine-gun button disabled and plays two sound effects.
        if (masingun > 0)
        {
            nowWeponName = "マシンガン";
            SelectImage[0].gameObject.SetActive(false);
            SelectImage[1].gameObject.SetActive(true);
            SelectImage[2].gameObject.SetActive(false);
            Gun.interactable = true;
            ShotGun.interactable = true;
            MashinGun.interactable = false;
            //SE
            SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("MushinGun");
            SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("Weponchange");
        }
    }

    /// <summary>
    /// ショットガンを装備
    /// </summary>
    public void onWeponShotgun()
    {
        // Mirrors onWeponMasingun for the shotgun, using marker 2.
        if (shotgun > 0)
        {
            nowWeponName = "ショットガン";
            SelectImage[0].gameObject.SetActive(false);
            SelectImage[1].gameObject.SetActive(false);
            SelectImage[2].gameObject.SetActive(true);
            Gun.interactable = true;
            ShotGun.interactable = false;
            MashinGun.interactable = true;
            //SE
            SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("NewShotGun");
            SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("Weponchange");
        }
    }

    /// <summary>
    /// ピストル装備
    /// </summary>
    public void onWeponPistol()
    {
        // The pistol needs no rounds, so it can always be equipped.
        nowWeponName = "ピストル";
        SelectImage[0].gameObject.SetActive(true);
        SelectImage[1].gameObject.SetActive(false);
        SelectImage[2].gameObject.SetActive(false);
        Gun.interactable = false;

        ShotGun.interactable = true;
        MashinGun.interactable = true;
        //SE
        SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("Pistol");
        SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("Weponchange");
    }

    /// <summary>
    /// These positions match Shop's catalogue order, and each name's number is the round count of
    /// that pack.
    /// </summary>
    private enum ONBULLETITEM
    {
        MUSHIGUN30,
        MUSHIGUN75,
        MUSHIGUN120,
        SHOTGUM10,
        SHOTGUM25,
        SHOTGUM50
    }

    /// <summary>
    /// 武器の種類
    /// </summary>
    public enum TYPE
    {
        PISTOL,
        MASINGUN,
        SHOTGUN
    }
}
