/*
 * Draws debug shapes with Gizmos: a 60-segment circle in the XY plane and an arrow whose four head
 * lines scale with its length. Both set Gizmos.color before drawing, leaving it changed for later
 * gizmo calls.
 */
using UnityEngine;

/*
 * 
 * シーン画面にGizmosで図形を表示する機能をまとめたクラスです
 *
 */


public class GizmoUtility {

    /// <summary> 円の絵を描く関数 </summary>
    /// <param name="position"> 円の位置 </param>
    /// <param name="radius">   円の半径 </param>
    public static void DrawCircle(Vector3 position, float radius, Color color)
    {
        Gizmos.color = color;

        int num = 60;
        for (int i = 0; i < num; i++)
        {
            // 360 / num is integer division, 6 degrees per step; segment i runs from i*6 to
            // (i+1)*6 degrees, so i = 59 ends at 360 and closes the circle, while a num that does
            // not divide 360, such as 7, would stop at 357 and leave a gap.
            float rad1 = Mathf.Deg2Rad * i * (360 / num);
            float rad2 = Mathf.Deg2Rad * (i + 1) * (360 / num);
            Gizmos.DrawLine(new Vector3(Mathf.Cos(rad1), Mathf.Sin(rad1), 0.0f) * radius + position,
                            new Vector3(Mathf.Cos(rad2), Mathf.Sin(rad2), 0.0f) * radius + position);
        }
    }

    /// <summary> 矢印を描く </summary>
    /// <param name="beginPosition"> 始点 </param>
    /// <param name="direction">     向き </param>
    public static void DrawArrow(Vector3 beginPosition, Vector3 direction, Color color)
    {
        // A zero direction returns early, since LookRotation needs a nonzero vector.
        if (direction.magnitude <= 0f) return;

        // 矢印の大きさ
        float arrowHeadLength = 0.25f ;
        // 矢じりの角度
        float arrowHeadAngle = 20.0f;

        // 矢印の終点
        Vector3 endPosition = beginPosition + direction;
        // 矢印のそれぞれの方向
        Vector3 leftArrow;
        Vector3 rightArrow;
        Vector3 upArrow;
        Vector3 downArrow;

        // Each head line is the back vector tilted 20 degrees about X or Y and then turned into
        // the direction's frame, so the four lines fan backward from the tip.
        leftArrow   = Quaternion.LookRotation(direction) * Quaternion.Euler(arrowHeadAngle, 0, 0) * Vector3.back;
        rightArrow  = Quaternion.LookRotation(direction) * Quaternion.Euler(-arrowHeadAngle, 0, 0) * Vector3.back;
        upArrow     = Quaternion.LookRotation(direction) * Quaternion.Euler(0, arrowHeadAngle, 0) * Vector3.back;
        downArrow   = Quaternion.LookRotation(direction) * Quaternion.Euler(0, -arrowHeadAngle, 0) * Vector3.back;


        // シーン画面に実線で矢印を描画する
        Gizmos.color = color;
        Gizmos.DrawLine(beginPosition, endPosition);
        // Head lines are 0.25 times the shaft length, so a direction of length 4 gives head lines
        // of length 1.
        Gizmos.DrawLine(endPosition, endPosition + leftArrow * arrowHeadLength * direction.magnitude);
        Gizmos.DrawLine(endPosition, endPosition + rightArrow * arrowHeadLength * direction.magnitude);
        Gizmos.DrawLine(endPosition, endPosition + upArrow * arrowHeadLength * direction.magnitude);
        Gizmos.DrawLine(endPosition, endPosition + downArrow * arrowHeadLength * direction.magnitude);
    }
}
