/*
 * Holds six values set together by the constructor: id, icon, price, name, bullet count and
 * buyFlg. As a struct it is copied on assignment, so changing buyFlg on a copy leaves the original
 * unchanged.
 */
using NCMB;
using UnityEngine;

namespace UserDatas
{
    public struct WeponBullet
    {
        public WeponBullet(int Id, int Icon, int Price, string Name, int BulletNum, bool BuyFlg)
        {
            id = Id;
            icon = Icon;
            price = Price;
            name = Name;
            bulletNum = BulletNum;
            buyFlg = BuyFlg;

        }

        public int id { get; set; }

        public int icon { get; set; }

        public int price { get; set; }

        public string name { get; set; }

        public int bulletNum { get; set; }

        public bool buyFlg { get; set; }
    }

}
