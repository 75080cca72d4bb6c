/*
 * Reads and writes "RankingClass" records on the NCMB backend, each holding UserName, HightScore
 * and Coment. Every method builds a fresh query, returns immediately and handles the answer in a
 * callback, so nothing is returned to the caller. Results land on the server, in PlayerPrefs
 * ("UserId", "Rank") or in the static fields of Title and No1PlayerView. FetchRank and
 * fetchNo1Player also set Title._errorFlg to report whether the server answered.
 */
using System.Collections.Generic;
using NCMB;
using UnityEngine.UI;
using UnityEngine.Events;
using System;
using UnityEngine;
using UserDatas;

namespace RankingApi
{
    public class RankApiData
    {
        /// <summary>
        /// Holds the last rank computed by FetchRank, which also writes it to PlayerPrefs "Rank".
        /// </summary>
        private int currentrank;
        private static NCMBQueryCallback<NCMBObject> eg;

        public RankApiData()
        {

        }

        /// <summary>
        /// 新規登録
        /// </summary>
        /// <param name="name"></param>
        /// <param name="hightscore"></param>
        /// <param name="coment"></param>
        /// <param name="userid"></param>
        public void InitUserData(string name, int hightscore, string coment, string userid)
        {

            //保存するデータを作成

            NCMBObject rankingClass = new NCMBObject("RankingClass");

            //保存処理
            rankingClass.SaveAsync((NCMBException e) =>
            {
                // On failure nothing is stored locally and the fields are never set.
                if (e != null)
                {
                    // 保存に失敗した場合の処理
                    Debug.Log("保存に失敗しました。\n ErrorCode : " + e.ErrorMessage + "\n");
                }
                else
                {
                    // 保存に成功した場合の処理
                    Debug.Log("保存に成功しました。\n objectId : " + rankingClass.ObjectId + "\n");
                    // Fields are filled only after the first save succeeded, so the server has
                    // assigned ObjectId; that id is kept as "UserId", and the filled record is
                    // then saved again.
                    rankingClass["UserName"] = name;
                    rankingClass["HightScore"] = hightscore;
                    rankingClass["Coment"] = coment;
                    PlayerPrefs.SetString("UserId", rankingClass.ObjectId);
                    rankingClass.Save();
                }
            });
        }
        /// <summary>
        /// コメントを新しく登録か更新
        /// </summary>
        /// <param name="id"></param>
        /// <param name="coment"></param>
        public void InitComentData(string id, string coment)
        {
            NCMBQuery<NCMBObject> query = new NCMBQuery<NCMBObject>("RankingClass");
            query.WhereEqualTo("objectId", id);
            query.FindAsync((List<NCMBObject> objList, NCMBException e) =>
            {
                // The comment is updated only when exactly one record has this objectId; errors or
                // no match are dropped silently.
                if (e == null && objList.Count == 1)
                {
                    objList[0]["Coment"] = coment;
                    objList[0].Save();
                    PlayerPrefs.Save();
                }
                else
                {
                    // 検索が失敗した場合の処理
                }
            });
        }
        /// <summary>
        /// スコアの保存
        /// </summary>
        /// <param name="id"></param>
        /// <param name="score"></param>
        public void InitScoreData(string id, int score)
        {
            NCMBQuery<NCMBObject> query = new NCMBQuery<NCMBObject>("RankingClass");
            query.WhereEqualTo("objectId", id);
            query.FindAsync((List<NCMBObject> objList, NCMBException e) =>
            {
                if (e == null && objList.Count == 1)
                {
                    // The stored score is overwritten without comparison, so callers must check
                    // that the new one is higher first, as RetryManager.Init does.
                    objList[0]["HightScore"] = score;
                    objList[0].Save();
                }
                else
                {
                    // 検索が失敗した場合の処理
                }
            });
        }

        /// <summary>
        /// 順位取得
        /// </summary>
        /// <param name="currentScore"></param>
        public void FetchRank(int currentScore)
        {
            NCMBQuery<NCMBObject> query = new NCMBQuery<NCMBObject>("RankingClass");
            query.OrderByDescending("HightScore");
            // Counts only strictly higher scores, so tied players share a rank: with stored scores
            // 900, 800 and 800 and a currentScore of 800, count is 1 and the rank is 2.
            query.WhereGreaterThan("HightScore", currentScore);
            query.CountAsync((int count, NCMBException e) =>
            {
                if (e != null)
                {
                    // A failed count leaves the previous "Rank" in PlayerPrefs untouched.
                    Title._errorFlg = true;
                }
                else if (currentScore != 0)
                {
                    Title._errorFlg = false;
                    currentrank = count + 1;
                    PlayerPrefs.SetInt("Rank", currentrank);
                    PlayerPrefs.Save();
                }
                else
                {
                    // A score of 0 stores rank 0 instead of count + 1.
                    Title._errorFlg = false;
                    PlayerPrefs.SetInt("Rank", 0);
                    PlayerPrefs.Save();
                }
            });
        }

        /// <summary>
        /// １位の取得
        /// </summary>
        public void fetchNo1Player()
        {
            NCMBQuery<NCMBObject> query = new NCMBQuery<NCMBObject>("RankingClass");
            query.OrderByDescending("HightScore");
            // Descending order with Limit 1 returns only the highest-scoring record.
            query.Limit = 1;
            query.FindAsync((List<NCMBObject> objList, NCMBException e) =>
            {
                if (e != null)
                {
                    Debug.Log("No1取得失敗");
                    Title._errorFlg = true;

                }
                else
                {
                    // An empty table leaves No1PlayerView unchanged but still clears the error
                    // flag.
                    if (objList.Count > 0)
                    {
                        No1PlayerView.score = Convert.ToInt32(objList[0]["HightScore"]);
                        No1PlayerView.no1Name = Convert.ToString(objList[0]["UserName"]);
                        No1PlayerView.comment = Convert.ToString(objList[0]["Coment"]);
                    }
                    Title._errorFlg = false;
                }

            });
        }

    }
}
