/*
 * Shows the top ranking entry held in three static fields, which other code has to set before this
 * object starts; Start copies them into the labels once, so later changes do not appear.
 */
using UnityEngine;

using UnityEngine.UI;

public class No1PlayerView : MonoBehaviour {
  public Text nameText;
  public Text scoreText;
  public Text commentText;
  public static int score;
  public static string no1Name;
  public static string comment;

  private void Start() {
    // A null name or comment concatenates as empty text.
    nameText.text = "Name : " + no1Name;
    scoreText.text = "Score : " + score.ToString();
    commentText.text = "Word : " + comment;
  }

  private void Update() {
  }
}
