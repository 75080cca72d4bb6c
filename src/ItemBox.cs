/*
 * A weapon pickup: Awake picks one of two weapons at random and shows its model. Each physics step
 * the box drifts left and spins, and it destroys itself with a sound when the player touches it.
 */
using System.Collections;

using UnityEngine;

public class ItemBox : MonoBehaviour {
  public string ItemName;

  //アイテムのモデル　ピストルは初めから持っている
  public GameObject[] Model;

  private void Awake() {
    // The integer overload excludes the upper bound, so the result is 1 or 2: an even choice
    // between マシンガン with Model[0] and ショットガン with Model[1].
    int changeWepon = UnityEngine.Random.Range(1, 3);
    switch ( changeWepon ) {
      case 1:
        ItemName = "マシンガン";
        Model[0].SetActive(true);
        break;

      case 2:
        ItemName = "ショットガン";
        Model[1].SetActive(true);
        break;
    }
  }

  //左に向かって移動する
  private void FixedUpdate() {
    // The coroutine runs up to its yield as soon as it starts, so each physics step moves the box
    // 0.3 units along -x and turns it 5 degrees.
    StartCoroutine(MoveItem());
  }

  private IEnumerator MoveItem() {
    transform.position += new Vector3(-0.3f, 0.0f, 0.0f);
    transform.Rotate(new Vector3(0, 5.0f, 0));
    yield return null;
  }

  private void OnTriggerEnter(Collider collision) {
    if ( collision.gameObject.CompareTag("Player") ) {
      // Destroy takes effect at the end of the frame, so the sound call after it still runs.
      Destroy(gameObject);
      SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("Get");
    }
  }
}
