// スクロールビューの左右移動でページ単位で移動するスクリプト

using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

// スクロールビューでページ送りを行うスクリプト。
public class PageScrollRect : ScrollRect { // ページで送りたいスクロールビューのScrollRectを継承させる
  float pageWidth;
  int prevPageIndex;

  protected override void Awake() {
    base.Awake();

    // CellSizeとCellSpacing（＝GridLayoutGroupコンポーネント）からページの幅を算出
    var gridLayoutGroup = content.GetComponent<GridLayoutGroup>();
    // One page step is a cell width plus its spacing; cells 300 wide with spacing 20 give 320.
    pageWidth = gridLayoutGroup.cellSize.x + gridLayoutGroup.spacing.x;
  }

  // スクロールビュー内でドラッグを開始した時に呼ばれるメソッド
  public override void OnBeginDrag(PointerEventData eventData) {
    base.OnBeginDrag(eventData);
  }

  // スクロールビュー内でドラッグを終了した時に呼ばれるメソッド
  public override void OnEndDrag(PointerEventData eventData) {
    base.OnEndDrag(eventData);
    // Stops the inertia so the content rests only at the snapped position set below.
    StopMovement(); // ドラッグを区切りの良い所で中止する場合は、ここで処理が必要

    // スクロールの終着点を算出
    int currentPageIndex = Mathf.RoundToInt(content.anchoredPosition.x / pageWidth);

    // 指標のページ送り
    //      （ドラッグ中に、どれだけ（どのタイミングで）離してもページ送りができる処理）
    if (currentPageIndex == prevPageIndex) {
      // When the drag did not reach another page, a last-frame movement of at least 5 pixels still
      // moves one page in the drag's direction; a slow release stays on the same page.
      if (Mathf.Abs(eventData.delta.x) >= 5f) { // ここでページ送りに必要な感度を調整してください
        currentPageIndex += (int)Mathf.Sign(eventData.delta.x);
      }
    }

    // 補正値計算
    float linerPositionX = currentPageIndex * pageWidth;

    // スクロール移動を滑らかに（ここではスムーズにせず、ページ送りを優先）
    content.anchoredPosition = new Vector2(linerPositionX, content.anchoredPosition.y);

    // 現在のページを保存
    prevPageIndex = currentPageIndex;
  }
}
