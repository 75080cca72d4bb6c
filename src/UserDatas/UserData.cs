/*
 * Holds the player's profile, score and currency. InitStatus loads every field from PlayerPrefs,
 * and the Set methods write values back. Lucky and LuckyLevel are static, so all instances and the
 * shop share them. Apart from Dogtag and Lucky, the Set methods change only PlayerPrefs, so
 * callers need InitStatus to see updated levels or counters.
 */
using UnityEngine;

namespace UserDatas
{
    public class UserData
    {

        public string UserName { get; set; }//名前
        public int HighScore { get; set; }//スコア
        public string Coment { get; set; }//一言

        public string UserId { get; set; }//プレイヤーID（掲示板用）

        public int Rank { get; set; }

        public int Dogtag { get; set; }
        public static float Lucky { get; set; }
        public static int LuckyLevel { get; set; }
        public int ViewAd { get; set; }
        public int ViewReview { get; set; }
        public int InReview { get; set; }

        /// <summary>
        /// ユーザーステータスの初期化
        /// </summary>
        public void InitStatus()
        {
            // Each key has a default that applies when nothing is saved. The score key is spelled
            // "HightScore", so any code that saves the score must use that same spelling.
            UserName = PlayerPrefs.GetString("UserName", "Player");
            HighScore = PlayerPrefs.GetInt("HightScore", 0);
            Coment = PlayerPrefs.GetString("Coment", "I am Zombi");

            UserId = PlayerPrefs.GetString("UserId", "プレイヤーID");
            Rank = PlayerPrefs.GetInt("Rank", 0);
            Dogtag = PlayerPrefs.GetInt("DogTag", 0);
            // Lucky defaults to 10 and LuckyLevel to 0, so a new player starts at the first shop
            // tier.
            Lucky = PlayerPrefs.GetFloat("Lucky", 10.0f);
            LuckyLevel = PlayerPrefs.GetInt("LuckyLevel", 0);
            ViewAd = PlayerPrefs.GetInt("ViewAd", 0);
            ViewReview = PlayerPrefs.GetInt("ViewReview", 0);
            InReview = PlayerPrefs.GetInt("InReview", 0);
        }
        /// <summary>
        /// ドックタグのセット
        /// </summary>
        /// <param name="num"></param>
        public void SetDogTag(int num)
        {
            Dogtag = num;
            // The property and the saved value are both updated, so the balance stays in step with
            // PlayerPrefs without a reload.
            PlayerPrefs.SetInt("DogTag", Dogtag);
        }
        /// <summary>
        /// ラッキー上昇率のセット
        /// </summary>
        /// <param name="num"></param>
        public void SetLuckyUp(float num, int level)
        {
            Lucky = num;
            PlayerPrefs.SetFloat("Lucky", Lucky);
            // The static LuckyLevel is left as it is; it changes only when InitStatus reloads it.
            PlayerPrefs.SetInt("LuckyLevel",level);
        }
        /// <summary>
        /// リワード広告の視聴回数をセット
        /// </summary>
        /// <param name="num"></param>
        public void SetAd(int num)
        {
            // Adds num to the count read at the last InitStatus without updating the property. For
            // example, with ViewAd at 2, calling SetAd(1) twice without reloading stores 3 both
            // times; SetReview and SetInReview work the same way.
            PlayerPrefs.SetInt("ViewAd", ViewAd + num);
        }
        /// <summary>
        /// レビューを書いた回数のセット
        /// </summary>
        /// <param name="num"></param>
        public void SetReview(int num)
        {
            PlayerPrefs.SetInt("ViewReview", ViewReview + num);
        }
        /// <summary>
        /// アプリ内レビューを更新
        /// </summary>
        /// <param name="num"></param>
        public void SetInReview(int num)
        {
            PlayerPrefs.SetInt("InReview", InReview + num);
        }
    }
}
