using System.Collections;
using System.Collections.Generic;
using UnityEngine;

//カメラを振動させるスクリプト

namespace MyCameraShake
{
public class CameraShaker : MonoBehaviour
{
    /// <summary>
    /// Shakeメソッドが発行するコルーチン
    /// </summary>
    /// <returns></returns>
    private IEnumerator _Shake()
    {
        //停止条件：角度が360度を超えたら振動を停止
        for (int i = 0; i <= 360; i += 60)
        {

            //画面がちゃんとなみだたないからこうしてあります
            var y = 0.2f * Mathf.Sin(i * 0.017453292f);

            //カメラを上下に移動
            //カメラのy座標
            //カメラのZ座標
            //カメラを元に戻すためやってるらしい
            transform.position = new Vector3(0f, y, -10f);

            // Steps go 0, 60 and so on up to 360, one frame each, for seven frames. y peaks at
            // ±0.17 and ends at sin 360° ≈ 0, so the camera settles at (0, 0, -10).
            yield return null;//１フレーム待つ
        }
    }


    /// <summary>
    /// 振動したい時に使用する
    /// </summary>
    public void Shake()
    {
        // Each call starts another coroutine, so overlapping shakes all write the position each
        // frame.
        StartCoroutine(_Shake());//コルーチン発行
    }
}
}
