using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Fades the attached Image's alpha by 0.1 per frame, keeping its colour.
/// </summary>
public class Fade : MonoBehaviour
{
     float red, green, blue, alfa = 1;
     float speed = 0.1f;
    // Start is called before the first frame update
    void Start()
    {
        red = GetComponent<Image>().color.r;
        green = GetComponent<Image>().color.g;
        blue = GetComponent<Image>().color.b;
    }

    // Update is called once per frame
    void Update()
    {
        // Runs every frame without a stop, so alpha keeps falling below zero; it reaches zero
        // after 10 frames.
        FadeIn();
    }

    //フェードイン
    public void FadeIn()
    {
        GetComponent<Image>().color = new Color(red, green, blue, alfa);
        // Step is per frame, not scaled by time, so fade length follows the frame rate.
        alfa -= speed;
    }

    //フェードアウト
    public void FadeOut()
    {
        GetComponent<Image>().color = new Color(red, green, blue, alfa);
        alfa += speed;
    }
}
