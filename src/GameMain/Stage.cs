using UnityEngine;

namespace GameMain
{
    public class Stage : MonoBehaviour
    {
        public Player_Ctl _player;

        private float _speed = (-0.1f);

        // Start is called before the first frame update
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {
            // 死んだら止める
            if (GameManager.GameOver == false)
            {
                //バイク時は出現速度アップ
                if (_player.sriding == true)
                {
                    _speed = (-0.5f);
                }
                else
                {
                    _speed = (-0.1f);
                }

                // uvアニメーションの計算
                float y = Mathf.Repeat(Time.time * _speed, 1);

                Vector2 offset = new Vector2(y, 1);

                // マテリアルのテクスチャ座標をスクロール
                GetComponent<Renderer>().sharedMaterial.SetTextureOffset("_MainTex", offset);
            }

        }
    }
}
