/*
 * Checks components that move, turn, reparent, destroy or hide their objects over simulated time.
 * Each test adds the component with its fields set, advances time through Host and compares the
 * resulting poses with expected vectors and angles. Several tests first let the motion settle and
 * then move the object by hand, checking that the component no longer pulls it back.
 */
using UnityEngine;
using Xunit;

namespace Tests.SceneScripts
{
    public class MotionTests
    {
        [Fact]
        public void LerpGameObjectGoesToPosAndBack()
        {
            S.Reset();
            GameObject pos = S.Go("Pos", 10), tgt = S.Go("Target", 0, 5);
            // a sets chushi and b does not; while yes is true, both head toward Pos at x = 10.
            var a = S.Go("A", 1).AddComponent<LerpGameObject>(); a.Pos = pos; a.target = tgt; a.chushi = true; a.yes = true;
            var b = S.Go("B", 1).AddComponent<LerpGameObject>(); b.Pos = pos; b.target = tgt; b.yes = true;
            Host.Run(3, 0.1f);
            Assert.True(a.transform.position.x > 9.5f);
            // With yes cleared, a returns to its start (1, 0, 0), while b goes to (0, 5, 0), where
            // the target stood before it was moved to (0, -5, 0).
            a.yes = b.yes = false; tgt.transform.position = new Vector3(0, -5, 0);
            Host.Run(6, 0.1f);
            S.Near(new Vector3(1, 0, 0), a.transform.position, 0.1f);
            S.Near(new Vector3(0, 5, 0), b.transform.position, 0.1f);
            // Moving a by hand after the return shows that the lerp has stopped.
            a.transform.position = new Vector3(3, 0, 0);
            Host.Run(1, 0.1f);
            S.Near(new Vector3(3, 0, 0), a.transform.position);
        }

        [Fact]
        public void LerpJointFliesInFromOffsetThenStops()
        {
            S.Reset();
            var a = S.Go("A", 1).AddComponent<LerpJoint>();
            var w = S.Go("W", 1, 2).AddComponent<LerpJoint>(); w.world = true;
            // One 0.05 s frame covers a tenth of the way from the start offset to home: a starts
            // at (-1, 4, -2) with home (1, 0, 0), and w, in world space, starts at (2, 4, 0) with
            // home (1, 2, 0).
            Host.Frame(0.05f);
            S.Near(Vector3.Lerp(new Vector3(-1, 4, -2), new Vector3(1, 0, 0), 0.1f), a.transform.position);
            S.Near(Vector3.Lerp(new Vector3(2, 4, 0), new Vector3(1, 2, 0), 0.1f), w.transform.position);
            // After 3.5 s both sit within 0.01 of home, and a later move by hand sticks.
            Host.Run(3.5f, 0.05f);
            S.Near(new Vector3(1, 0, 0), a.transform.position, 0.01f);
            S.Near(new Vector3(1, 2, 0), w.transform.position, 0.01f);
            a.transform.position = new Vector3(5, 5, 5);
            Host.Run(0.5f, 0.05f);
            S.Near(new Vector3(5, 5, 5), a.transform.position);
        }

        [Fact]
        public void SetNullParentDetachesAfterHalfASecond()
        {
            S.Reset();
            // A child at local (1, 0, 0) under a parent at (1, 2, 3) is at world (2, 2, 3).
            var p = S.Go("P", 1, 2, 3); var c = S.Go("C", 1, 0, 0, p.transform); c.AddComponent<SetNullParent>();
            // The child is still parented at 0.4 s and detached by 0.7 s, keeping its world
            // position.
            Host.Run(0.4f, 0.1f);
            Assert.Same(p.transform, c.transform.parent);
            Host.Run(0.3f, 0.1f);
            Assert.Null(c.transform.parent);
            S.Near(new Vector3(2, 2, 3), c.transform.position);
        }

        [Fact]
        public void SetPCmAppliesItsOptionsInOrder()
        {
            S.Reset();
            // The camera sits at (0, 1, 0) yawed 90 degrees, so its forward is +X.
            var cam = S.Cam(0, 1); cam.transform.rotation = Quaternion.Euler(0, 90, 0);
            var anchor = S.Go("Anchor", 5);
            var s = S.Go("Obj").AddComponent<SetPCm>();
            // With every option on, start (0, 0, 2) in the camera's frame gives world (2, 1, 0);
            // the final parent is the object named by ParentName, not parentObj or the camera, and
            // that world position is kept.
            s.parentcamera = s.setpos = s.setparent = s.setparentname = true;
            s.start = new Vector3(0, 0, 2); s.parentObj = S.Go("Other", 9); s.ParentName = "Anchor";
            Host.Frame();
            Assert.Same(anchor.transform, s.transform.parent);
            S.Near(new Vector3(2, 1, 0), s.transform.position);
        }

        [Fact]
        public void TransformRotateSpinsAndOrbits()
        {
            S.Reset();
            // At 90 degrees per second for one second, the spinner reaches yaw 90, and the moon at
            // (1, 0, 0) orbits a quarter turn about the pivot to (0, 0, -1).
            var a = S.Go("Spin").AddComponent<TransformRotate>(); a.rot = true; a.rotvect = Vector3.up; a.rotspeed = 90;
            var b = S.Go("Moon", 1).AddComponent<TransformRotate>();
            b.rotaround = true; b.aroundobj = S.Go("Pivot").transform; b.axis = Vector3.up; b.rotaroundspeed = 90;
            Host.Run(1, 0.1f);
            S.Angle(90, a.transform.eulerAngles.y);
            S.Near(new Vector3(0, 0, -1), b.transform.position);
        }

        [Fact]
        public void MoveTranslateMovesForItsTime()
        {
            S.Reset();
            // a moves right at speed 2 for 1.05 s and ends at x = 2; b keeps its default settings
            // and moves forward to z = 2 in 2 s.
            var a = S.Go("A").AddComponent<MoveTranslate>(); a.move = Vector3.right; a.movespeed = 2; a.istime = true; a.time = 1.05f;
            var b = S.Go("B").AddComponent<MoveTranslate>(); b.move = Vector3.forward;
            Host.Run(2, 0.1f);
            S.Near(new Vector3(2, 0, 0), a.transform.position);
            S.Near(new Vector3(0, 0, 2), b.transform.position);
        }

        [Fact]
        public void DesoryobjDestroysOrHidesAfterItsTime()
        {
            S.Reset();
            // With t = 1 both objects are unchanged after 0.9 s; by 1.2 s, des has destroyed d,
            // which then compares equal to null through Unity's overloaded ==, while unact has
            // only deactivated u.
            var d = S.Go("D").AddComponent<Desoryobj>(); d.t = 1; d.des = true;
            var u = S.Go("U").AddComponent<Desoryobj>(); u.t = 1; u.unact = true;
            Host.Run(0.9f, 0.1f);
            Assert.True(d && u.gameObject.activeSelf);
            Host.Run(0.3f, 0.1f);
            Assert.True(d == null);
            Assert.True(u && !u.gameObject.activeSelf);
        }

        [Fact]
        public void OnCameraSitsOnTheCameraAxis()
        {
            S.Reset();
            // The camera sits at (3, 0, 0) facing +X; the object is parented to it and placed 2
            // units ahead at (5, 0, 0), facing the same way.
            var cam = S.Cam(3); cam.transform.rotation = Quaternion.Euler(0, 90, 0);
            var o = S.Go("Hud").AddComponent<OnCamera>();
            Host.Frame();
            Assert.Same(cam.transform, o.transform.parent);
            S.Near(new Vector3(5, 0, 0), o.transform.position);
            S.Near(cam.transform.forward, o.transform.forward);
        }

        [Fact]
        public void InterPosePlacesInFrontOfTheCameraWhenShown()
        {
            S.Reset();
            // A camera at (1, 2, 3) facing +X with z = 4 places the object at (5, 2, 3) when it is
            // activated, and rot aligns its forward with the camera.
            var cam = S.Cam(1, 2, 3); cam.transform.rotation = Quaternion.Euler(0, 90, 0);
            var go = S.Go("Pop"); go.SetActive(false);
            var ip = go.AddComponent<InterPose>(); ip.rot = true; ip.z = 4;
            go.SetActive(true);
            S.Near(new Vector3(5, 2, 3), go.transform.position);
            S.Near(cam.transform.forward, go.transform.forward);
            // without a main camera, the camera under the "CymeRio" object is used
            var root = S.Go("AR", 0, 0, -2); root.tag = "CymeRio";
            // The camera keeps its 90-degree yaw under the unrotated root at (0, 0, -2), so 4
            // units ahead is (4, 0, -2).
            cam.tag = "Untagged"; cam.transform.SetParent(root.transform, false); cam.transform.localPosition = Vector3.zero;
            go.SetActive(false); go.SetActive(true);
            S.Near(new Vector3(4, 0, -2), go.transform.position);
        }

        [Fact]
        public void TestSmoothsTowardItsRandomTarget()
        {
            S.Reset();
            // Seeding Random makes the target reproducible; starting from 30 degrees, the X angle
            // is between 5 and 7 after 0.45 s.
            UnityEngine.Random.InitState(3);
            var t = S.Go("T").AddComponent<global::Test>(); t.transform.localEulerAngles = new Vector3(30, 0, 0);
            Host.Run(0.45f, 0.05f);
            Assert.InRange(t.transform.localEulerAngles.x, 5, 7);
            Host.Run(0.1f, 0.05f);
            // to.x is a whole number in [0, 100).
            Assert.True(t.to.x >= 0 && t.to.x < 100 && t.to.x == (int)t.to.x);
            float d = Mathf.Abs(t.transform.localEulerAngles.x - t.to.x);
            // Each further frame must shrink the distance to to.x without reaching zero, so the
            // approach is smoothed rather than snapped.
            for (int i = 0; i < 5; i++)
            {
                Host.Frame(0.05f);
                float n = Mathf.Abs(t.transform.localEulerAngles.x - t.to.x);
                Assert.True(n < d && n > 0);
                d = n;
            }
        }
    }
}
