/*
 * Each test starts a fresh Play and then calls the gizmo helpers or a stage-comment board
 * directly. It reads back what they produced: the recorded Gizmos.Lines, the text on a TextMesh,
 * and the board's position and whether it still exists.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>J25 and J26: helpers that no scene calls, so the tests call them.</summary>
    public class HelperTests
    {
        [Fact]
        public void J25_DrawCircleDrawsSixtySegmentsOfACircleInTheXyPlane()
        {
            // Starts a fresh run, so the line count below includes only the lines this call draws.
            new Play();
            var centre = new Vector3(1, 2, 3);
            GizmoUtility.DrawCircle(centre, 2f, Color.red);

            // A radius-2 circle around (1, 2, 3) is expected to be drawn as exactly 60 line
            // segments.
            Assert.Equal(60, Gizmos.Lines.Count);
            Assert.All(Gizmos.Lines, l =>
            {
                // Every segment starts 2 away from the centre and ends at z = 3, the centre's z,
                // so the circle lies in the plane through the centre.
                Assert.Equal(2f, (l.from - centre).magnitude, 3);
                Assert.Equal(3f, l.to.z, 3);
                Assert.Equal(Color.red, l.color);
            });
            // The last segment ends where the first one began, to three decimal places, so the
            // circle is closed.
            Assert.Equal(Gizmos.Lines[0].from.x, Gizmos.Lines[59].to.x, 3);
        }

        [Fact]
        public void J25_DrawArrowDrawsTheShaftAndFourBarbsAndNothingForAZeroDirection()
        {
            new Play();
            // A zero direction must draw nothing, not even the shaft.
            GizmoUtility.DrawArrow(Vector3.zero, Vector3.zero, Color.blue);
            Assert.Empty(Gizmos.Lines);

            GizmoUtility.DrawArrow(Vector3.zero, new Vector3(0, 0, 4), Color.blue);
            // One shaft and four barbs; the shaft ends at the start plus the direction, (0, 0, 4).
            Assert.Equal(5, Gizmos.Lines.Count);
            Assert.Equal(new Vector3(0, 0, 4), Gizmos.Lines[0].to);
            // Each barb is a quarter of the arrow long and points back toward the start.
            Assert.All(Gizmos.Lines.Skip(1), l =>
            {
                // The direction has length 4, so each barb is expected to be 4 / 4 = 1 long.
                Assert.Equal(1f, (l.to - l.from).magnitude, 3);
                Assert.True(l.to.z < 4f);
            });
        }

        [Fact]
        public void J26_StageCommentShowsNameAndCommentScrollsAndGoesAtOnEnemyDel()
        {
            new Play();
            var board = new GameObject("Board");
            var text = new GameObject("Text").AddComponent<TextMesh>();
            var comment = board.AddComponent<UserStageComent>();
            // ComentText is non-public, so reflection points it at the TextMesh the board writes
            // into.
            typeof(UserStageComent).GetField("ComentText", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(comment, text);
            board.AddComponent<BoxCollider>();
            // A trigger collider tagged OnEnemyDel; a reported contact with it should remove the
            // board.
            var del = new GameObject("Del") { tag = "OnEnemyDel" };
            del.AddComponent<BoxCollider>().isTrigger = true;

            comment.InitTextData("Taro", "hello");
            Assert.Equal("Taro : hello", text.text);

            // The board starts at the origin, so 0.2 after two steps means it scrolls 0.1 along x
            // per step.
            Engine.Step();
            Engine.Step();
            Assert.Equal(0.2f, board.transform.position.x, 3);

            Physics.ReportContact(board, del, true);
            Engine.Step();
            // A destroyed Unity object compares equal to null through its overloaded ==, which
            // Assert.Null would not see.
            Assert.True(board == null);
        }
    }
}
