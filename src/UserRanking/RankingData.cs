/*
 * Fills one ranking row: the rank, the name, the score with a "Pt" suffix and the comment under a
 * heading line.
 */
using UnityEngine;
using UnityEngine.UI;
using UserDatas;

namespace UserRanking
{
    public class RankingData : MonoBehaviour
    {
        [SerializeField]
        private Text RankNoText = null;
        [SerializeField]
        private Text NameText = null;
        [SerializeField]
        private Text ScoreText = null;
        [SerializeField]
        private Text ComentText = null;
        public RankingData()
        {

        }

        public void InitTextData(int rank, string name, int score, string coment)
        {
            RankNoText.text = rank.ToString();

            NameText.text = name;

            ScoreText.text = score.ToString() + "Pt";

            ComentText.text = "【コメント】\n" + coment;

            UserData userData = new UserData();

            userData.InitStatus();

            // A row whose name equals the local player's stored UserName turns green; other rows
            // keep the prefab's colour, and every row sharing that name is highlighted.
            if (userData.UserName == name)
            {
                NameText.color = Color.green;
                return;
            }
        }
    }
}
