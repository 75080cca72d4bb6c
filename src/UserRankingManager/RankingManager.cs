/*
 * Shows the online ranking list. Start fetches at most 50 "RankingClass" records sorted by
 * HightScore, highest first. The callback copies each record into a UserData and instantiates one
 * RankingData row under SetPrefabPoint for each nonzero score, giving tied scores the same rank.
 * GoMenu loads the Menu scene.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using NCMB;
using SceneManagers;
using UserDatas;
using UserRanking;

namespace UserRankingManager
{
    /// <summary>
    /// ランキングを表示、管理するクラス
    /// </summary>
    public class RankingManager : MonoBehaviour
    {
        [SerializeField]
        private GameObject fade;
        [SerializeField]
        private GameObject loadObj;
        [SerializeField]
        private GameObject DataPrefab;
        [SerializeField]
        private RectTransform SetPrefabPoint;
        [SerializeField]
        private SceneMgr SceneLoad;
        /// <summary>
        /// Points to the same list the callback fills, so after a successful fetch it holds every
        /// fetched record, zero scores included; it is not set when the fetch fails or returns
        /// nothing.
        /// </summary>
        public List<UserData> topRankers;



        UserData userData = new UserData();

        private void Start()
        {
            fade.SetActive(true);

            userData.InitStatus();


            // ランキングの表示
            GetScoreRanking();
        }

        /// <summary>
        /// 表示するデータをセット
        /// </summary>
        public void GetScoreRanking()
        {
            NCMBQuery<NCMBObject> query = new NCMBQuery<NCMBObject>("RankingClass");

            query.OrderByDescending("HightScore");

            query.Limit = 50;

            query.FindAsync((List<NCMBObject> objList, NCMBException e) =>
            {
                // A failed query shows no rows and no message.
                if (e != null)
                {
                }
                else
                {
                    List<UserData> getData = new List<UserData>();

                    // Counts the ties seen so far; subtracting it keeps ranks consecutive after a
                    // tie.
                    int rankFlg = 0;


                    for (int i = 0; i < objList.Count; i++)
                    {
                        //ユーザーネームをセット
                        string name = Convert.ToString(objList[i]["UserName"]);

                        //コメントをセット
                        string coment = Convert.ToString(objList[i]["Coment"]);

                        //スコアをセット
                        int score = Convert.ToInt32(objList[i]["HightScore"]);

                        UserData userdata = new UserData();

                        //データ追加
                        userdata.UserName = name;

                        userdata.Coment = coment;

                        userdata.HighScore = score;

                        getData.Add(userdata);

                        //表示データとしてオブジェクト生成
                        if (getData[i].HighScore != 0)
                        {
                            // Only nonzero scores reach this point; a zero score gets no row and
                            // leaves rankFlg unchanged.
                            GameObject dataPrefabSet = Instantiate(DataPrefab, SetPrefabPoint, false);

                            RankingData rankingDataGet = dataPrefabSet.GetComponent<RankingData>();

                            // getData holds i + 1 entries here, so a Count other than 1 means i >
                            // 0 and there is a previous score to compare.
                            if (getData.Count != 1)
                            {
                                // Trace for scores 900, 800, 800, 700: 900 gets rank 1 and the
                                // first 800 gets 2 - 0 = 2. The tied 800 gets 2 - 0 = 2 and
                                // rankFlg becomes 1, and 700 gets 4 - 1 = 3.
                                if (getData[i - 1].HighScore == getData[i].HighScore)
                                {

                                    rankingDataGet.InitTextData(i - rankFlg, getData[i].UserName, getData[i].HighScore, getData[i].Coment);

                                    rankFlg += 1;



                                }
                                else
                                {
                                    rankingDataGet.InitTextData(i + 1 - rankFlg, getData[i].UserName, getData[i].HighScore, getData[i].Coment);
                                }

                            }
                            else
                            {

                                rankingDataGet.InitTextData(i + 1, getData[i].UserName, getData[i].HighScore, getData[i].Coment);

                            }

                        }

                        topRankers = getData;

                    }
                }


            });

        }

        /// <summary>
        /// メニューへ
        /// </summary>
        public void GoMenu()
        {
            // loadObj is shown before the coroutine starts so that the loading UI covers the
            // transition.
            loadObj.SetActive(true);
            StartCoroutine(SceneLoad.MenuLoadData());
        }
    }
}
