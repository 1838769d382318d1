/*
 * Drives touch, mouse and on-screen GUI input through Host to check components that turn, scale,
 * move and select models and switch look modes. Two helpers build shared fixtures: Model adds a
 * ReRotateScaleMove model with a LongPress box child, and Player parents a camera under a player
 * with MouseLook4Joy wired to both. Three tests add a LeanTouch object before their models.
 * Expected angles show the drag rates, and in several components 100 px of sideways drag gives a
 * 10-degree turn.
 */
using Lean;
using UnityEngine;
using Xunit;

namespace Tests.SceneScripts
{
    public class TouchTests
    {
        [Fact]
        public void ButtonRotateTurnsWhileAnArrowIsHeld()
        {
            S.Reset();
            var ar = new GameObject("MainAR"); ar.SetActive(false);
            CymeRio.Util.mainar = ar.AddComponent<CymeRio.MainAR>();
            var model = S.Go("Model"); model.AddComponent<ButtonRotate>();
            // 1080x1920: buttons 144 px, 172.8 px apart, bottom row at y 1747
            Host.HoldGUI(new Vector2(250, 1800));
            // Holding the bottom-row arrow at (250, 1800) for 1 s turns the yaw by 30 degrees.
            Host.Run(1, 0.1f);
            S.Angle(30, model.transform.eulerAngles.y);
            model.transform.rotation = Quaternion.identity;
            // A second arrow at (420, 1620) turns the pitch instead; after release, another second
            // adds nothing, so x stays at 30 and y at 0.
            Host.HoldGUI(new Vector2(420, 1620));
            Host.Run(1, 0.1f);
            Host.ReleaseGUI();
            Host.Run(1, 0.1f);
            S.Angle(30, model.transform.eulerAngles.x);
            S.Angle(0, model.transform.eulerAngles.y);
        }

        [Fact]
        public void ClickObjectSpendsItsClicksOnTheNamedObject()
        {
            S.Reset();
            S.Cam(); var gold = S.Box("Gold", 0, 0, 5); var rock = S.Box("Rock", 1.2f, 0, 5);
            var h = S.Go("Handler").AddComponent<Probe>();
            var c = S.Go("Clicker").AddComponent<ClickObject>();
            c.clickObjectName = "Gold"; c.clickHandle = h.gameObject; c.clickHandleMethodName = "Hit"; c.clickLimit = 2;
            // Rock is clicked first and ignored because its name is not Gold; of the three gold
            // clicks with clickLimit 2, two reach Hit and vibrate, and the third finds the limit
            // at 0.
            foreach (var go in new[] { rock, gold, gold, gold }) { Host.Click(S.Screen(go)); Host.Run(0.2f, 0.1f); }
            Assert.Equal(2, h.hits);
            Assert.Equal(2, Host.Vibrations);
            Assert.Equal(0, c.clickLimit);
        }

        static GameObject Model(string name, float x)
        {
            // LongPress sits on the child box, so presses land on the child, while the parent
            // carrying ReRotateScaleMove is the one that gets selected.
            var m = S.Go(name, x, 0, 6); m.AddComponent<ReRotateScaleMove>();
            S.Box(name + "Mesh", 0, 0, 0, m.transform).AddComponent<LongPress>();
            return m;
        }

        [Fact]
        public void LongPressGivesRotationToThePressedModel()
        {
            S.Reset();
            S.Cam(); new GameObject("Lean").AddComponent<LeanTouch>();
            var mgr = S.Go("ObjManager").AddComponent<ObjManager>();
            var line = S.Go("Line"); line.SetActive(false); mgr.line = line;
            GameObject a = Model("A", -1.5f), b = Model("B", 1.5f);
            Host.Frame();
            // ObjManager lists the two models in creation order.
            Assert.Equal(new[] { a, b }, mgr.OBJ);
            // Five short clicks on a do not select it.
            for (int i = 0; i < 5; i++) { Host.Click(S.Screen(a)); Host.Frame(0.2f); Host.Frame(0.2f); }
            Vector2 p = S.Screen(b);
            Host.SetMousePosition(p); Host.SetMouseButton(0, true);
            // Holding the button over b selects nothing by 0.5 s and selects b by 1 s.
            Host.Run(0.5f, 0.1f);
            Assert.Null(mgr.targetobj);
            Host.Run(0.5f, 0.1f);
            Assert.Same(b, mgr.targetobj);
            // b, the selected model, gets Canrot while a does not, and the line appears at b's
            // position.
            Assert.True(b.GetComponent<ReRotateScaleMove>().Canrot);
            Assert.False(a.GetComponent<ReRotateScaleMove>().Canrot);
            Assert.True(line.activeSelf);
            S.Near(b.transform.position, line.transform.position);
            // A 100 px drag to the right turns b to yaw -10 and leaves a untouched.
            Host.SetMousePosition(p + new Vector2(100, 0)); Host.Frame(0.1f);
            S.Angle(-10, b.transform.eulerAngles.y);
            Assert.Equal(Quaternion.identity, a.transform.rotation);
            // Releasing the button hides the line, and deactivating a drops it from OBJ.
            Host.SetMouseButton(0, false); Host.Frame(0.1f);
            Assert.False(line.activeSelf);
            a.SetActive(false);
            Assert.Equal(new[] { b }, mgr.OBJ);
        }

        static (GameObject player, Camera cam, MouseLook4Joy look) Player()
        {
            var player = S.Go("Player"); var cam = S.Cam(); cam.transform.SetParent(player.transform, false);
            var ml = player.AddComponent<MouseLook4Joy>(); ml.camera = cam; ml.player = player.transform;
            return (player, cam, ml);
        }

        [Fact]
        public void LookControllerCyclesJoystickFingerAndGyro()
        {
            S.Reset();
            var (player, cam, finger) = Player();
            var look = player.AddComponent<LookController>();
            var gyro = cam.gameObject.AddComponent<GyroController>();
            var move = S.Go("MoveJoy").AddComponent<ETCJoystick>(); var view = S.Go("ViewJoy").AddComponent<ETCJoystick>();
            look.moveJoy = move; look.viewJoyLook = view; look.fingerLook = finger; look.gyroLook = gyro;
            Host.Frame();
            Assert.True(view.gameObject.activeSelf && !finger.enabled && !gyro.enabled);
            // The player is tilted and rolled to show that switching to finger look keeps only the
            // yaw: (20, 30, 5) becomes (0, 30, 0).
            player.transform.rotation = Quaternion.Euler(20, 30, 5);
            // Each GUI click at (1000, 100) advances the mode from joystick to finger to gyro and
            // back to joystick.
            var button = new Vector2(1000, 100);
            Host.ClickGUI(button); Host.Frame();
            Assert.True(!view.gameObject.activeSelf && finger.enabled && !gyro.enabled);
            S.Near(new Vector3(0, 30, 0), player.transform.eulerAngles);
            // In finger mode, a non-zero move joystick disables finger look, and centring it
            // re-enables finger look.
            move.SetAxis(1, 0); Assert.False(finger.enabled);
            move.SetAxis(0, 0); Assert.True(finger.enabled);
            Host.ClickGUI(button); Host.Frame();
            Assert.True(!view.gameObject.activeSelf && !finger.enabled && gyro.enabled);
            Host.ClickGUI(button); Host.Frame();
            Assert.True(view.gameObject.activeSelf && !finger.enabled && !gyro.enabled);
            Assert.Equal(LookController.ControlType.ByJoyStick, look.ctrlType);
        }

        [Fact]
        public void LookControllerWithoutViewJoystickStartsWithFinger()
        {
            S.Reset();
            // Without viewJoyLook, the controller starts ByFinger and enables the disabled finger
            // look.
            var (player, _, finger) = Player(); finger.enabled = false;
            var look = player.AddComponent<LookController>(); look.fingerLook = finger;
            Host.Frame();
            Assert.Equal(LookController.ControlType.ByFinger, look.ctrlType);
            Assert.True(finger.enabled);
        }

        [Fact]
        public void MouseLook4JoyTurnsFromDragsWithinSixtyDegrees()
        {
            S.Reset();
            var (player, cam, _) = Player();
            // thumb on the move joystick (lower left), the other finger drags up
            for (int i = 0; i < 30; i++) { Host.SetTouches(S.T(0, 100, 100), S.T(1, 800, 500 + i * 40)); Host.Frame(0.02f); }
            S.Angle(60, cam.transform.localEulerAngles.x);
            S.Angle(0, player.transform.eulerAngles.y);
            // Sixty frames of 40 px down and 10 px right take the pitch to the -60 clamp, and the
            // rightward part turns the yaw negative, which reads back above 180.
            for (int i = 0; i < 60; i++) { Host.SetTouches(S.T(0, 100, 100), S.T(1, 800 + i * 10, 1660 - i * 40)); Host.Frame(0.02f); }
            S.Angle(-60, cam.transform.localEulerAngles.x);
            Assert.True(player.transform.eulerAngles.y > 180);
        }

        [Fact]
        public void MouseLook4JoyIgnoresTheJoystickArea()
        {
            S.Reset();
            var (player, cam, _) = Player();
            // A second finger dragged at (200, 100 + 40i), inside the lower-left joystick area,
            // leaves the camera unturned.
            for (int i = 0; i < 5; i++) { Host.SetTouches(S.T(0, 100, 100), S.T(1, 200, 100 + i * 40)); Host.Frame(0.02f); }
            Assert.Equal(Quaternion.identity, cam.transform.localRotation);
            Host.SetTouches(S.T(0, 800, 1000)); Host.SetMousePosition(new Vector2(800, 1000)); Host.SetMouseButton(0, true);
            // A Mouse X axis of 10 with the button down gives a yaw of -0.5, that is -0.05 degrees
            // per unit.
            Host.SetAxis("Mouse X", 10); Host.Frame(0.02f);
            S.Angle(-0.5f, player.transform.eulerAngles.y, 0.01f);
            // Moving the mouse into the joystick area at (100, 100) adds no further turn.
            Host.SetMousePosition(new Vector2(100, 100)); Host.Frame(0.02f);
            S.Angle(-0.5f, player.transform.eulerAngles.y, 0.01f);
        }

        [Fact]
        public void MoveGameObjFollowsTheFirstOfTwoFingers()
        {
            S.Reset();
            var m = S.Go("M").AddComponent<MoveGameObj>();
            // A lone moving finger leaves the object at the origin.
            Host.SetTouches(S.T(0, 500, 500)); Host.Frame(); Host.SetTouches(S.T(0, 600, 550)); Host.Frame();
            Assert.Equal(Vector3.zero, m.transform.position);
            Host.SetTouches(S.T(0, 600, 550), S.T(1, 900, 900)); Host.Frame();
            // With two fingers down, moving the first by (100, 50) px moves the object by (-1,
            // 0.5, 0), which is 0.01 units per px with X reversed, while the second finger stays
            // still.
            Host.SetTouches(S.T(0, 700, 600), S.T(1, 900, 900)); Host.Frame();
            S.Near(new Vector3(-1, 0.5f, 0), m.transform.position);
        }

        [Fact]
        public void ObjectRotateScalingPinchesDragsAndTurns()
        {
            S.Reset();
            S.Cam(); var o = S.Go("Model", 0, 0, 5); o.AddComponent<MeshRenderer>();
            var ors = o.AddComponent<ObjectRotateScaling>();
            Host.SetMouseButton(0, true); // as a device's touches hold it
            // Spreading two fingers from 200 to 300 px apart raises the scale to 1.2.
            Host.SetTouches(S.T(0, 400, 900), S.T(1, 600, 900)); Host.Frame();
            Host.SetTouches(S.T(0, 400, 900), S.T(1, 700, 900)); Host.Frame();
            S.Near(new Vector3(1.2f, 1.2f, 1.2f), o.transform.localScale);
            // Shifting both fingers by (50, 100) px at the same spread keeps the scale and moves
            // the model to (0.5, 1, 5), 0.01 units per px, with center following it.
            Host.SetTouches(S.T(0, 450, 1000), S.T(1, 750, 1000)); Host.Frame();
            S.Near(new Vector3(1.2f, 1.2f, 1.2f), o.transform.localScale);
            S.Near(new Vector3(0.5f, 1, 5), o.transform.position);
            S.Near(o.transform.position, ors.center);
            // After all touches lift, moving the mouse to (100, 50) turns the model to x 5 and y
            // -10, 0.1 degrees per px, without moving it.
            Host.SetTouches(); Host.Run(0.2f, 0.1f);
            Assert.Equal(Quaternion.identity, o.transform.rotation);
            Host.SetMousePosition(new Vector2(100, 50)); Host.Frame(0.1f);
            S.Near(new Vector3(0.5f, 1, 5), o.transform.position);
            S.Angle(5, o.transform.eulerAngles.x, 0.05f);
            S.Angle(-10, o.transform.eulerAngles.y, 0.05f);
            // With the mouse button up, one finger moving 100 px left undoes the yaw and leaves
            // the pitch at 5.
            Host.SetMouseButton(0, false); Host.SetTouches(S.T(0, 500, 500)); Host.Frame(); Host.SetTouches(S.T(0, 400, 500)); Host.Frame();
            S.Angle(5, o.transform.eulerAngles.x, 0.05f);
            S.Angle(0, o.transform.eulerAngles.y, 0.05f);
        }

        [Fact]
        public void ObjectRotateScalingKeepsScaleWithinLimits()
        {
            S.Reset();
            S.Cam(); var o = S.Go("Model", 0, 0, 5); o.transform.localScale = Vector3.one * 2.9f;
            o.AddComponent<ObjectRotateScaling>();
            Host.SetTouches(S.T(0, 400, 900), S.T(1, 600, 900)); Host.Frame();
            Host.SetTouches(S.T(0, 400, 900), S.T(1, 700, 900)); Host.Frame();
            // From 2.9, an outward pinch that would reach 3.1 is refused, so the scale stays at
            // 2.9; pinching back in still lowers it by 0.2 to 2.7.
            S.Near(Vector3.one * 2.9f, o.transform.localScale);
            Host.SetTouches(S.T(0, 400, 900), S.T(1, 600, 900)); Host.Frame();
            S.Near(Vector3.one * 2.7f, o.transform.localScale);
        }

        [Fact]
        public void PopupShowsHidesSpawnsAndDrawsItsLine()
        {
            S.Reset();
            // The camera is rolled 10 degrees so the first frame can show the pin turning to match
            // the camera's up.
            var cam = S.Cam(); cam.transform.rotation = Quaternion.Euler(0, 0, 10);
            var panel = S.Go("Panel"); var lr = panel.AddComponent<LineRenderer>(); panel.SetActive(false);
            var line = new[] { S.Go("L0", 0, 0, 5), S.Go("L1", 1, 1, 5), S.Go("L2", 2, 0, 5) };
            var show = S.Box("Pin", 0, 0, 5).AddComponent<Popup>(); show.actprefab = panel; show.line = line; show.SetAct = true; show.isRot = true;
            var hide = S.Box("Close", 0, -1.5f, 5).AddComponent<Popup>(); hide.actprefab = panel; hide.line = line; hide.SetunAct = hide.Instanc = true;
            hide.insprefab = Host.Prefab(new GameObject("Fx")); hide.prefabtrans = S.Go("Spot", 3, 0, 8).transform;
            Host.Frame();
            // The panel stays hidden until the pin is clicked, and isRot has turned the pin so its
            // up matches the camera's.
            Assert.False(panel.activeSelf);
            S.Near(cam.transform.up, show.transform.up);
            Host.Click(S.Screen(show.gameObject)); Host.Frame();
            Assert.True(panel.activeSelf);
            // Clicking the pin shows the panel and fills the LineRenderer with one point per line
            // object.
            Assert.Equal(3, lr.positionCount);
            // Moving L1 after the panel shows moves point 1 on the next frame.
            line[1].transform.position = new Vector3(1, 2, 5); Host.Frame();
            S.Near(new Vector3(1, 2, 5), lr.GetPosition(1));
            // Clicking Close hides the panel and, with Instanc set, spawns an Fx clone at Spot (3,
            // 0, 8).
            Host.Click(S.Screen(hide.gameObject)); Host.Frame();
            Assert.False(panel.activeSelf);
            S.Near(new Vector3(3, 0, 8), GameObject.Find("Fx(Clone)").transform.position);
        }

        [Fact]
        public void RotateScaleMoveFamilyScalesMovesAndTurns()
        {
            S.Reset();
            var cam = S.Cam(); new GameObject("Lean").AddComponent<LeanTouch>();
            var re = S.Go("Re", 0, 0, 10).AddComponent<ReRotateScaleMove>();
            var rs = S.Go("Rs", 0, 0, 10).AddComponent<RotateScaleMove>();
            var sm = S.Go("Sm", 0, 0, 10).AddComponent<ScaleMove>();
            // The fingers keep their midpoint at x 540 while their spread grows from 200 to 300
            // px, which gives all three components a scale of 1.5.
            Host.SetTouches(S.T(0, 440, 960), S.T(1, 640, 960)); Host.Frame();
            Host.SetTouches(S.T(0, 390, 960), S.T(1, 690, 960)); Host.Frame();
            foreach (Component c in new Component[] { re, rs, sm }) S.Near(Vector3.one * 1.5f, c.transform.localScale);
            // ReRotateScaleMove and RotateScaleMove end at screen x 490, while ScaleMove stays at
            // (0, 0, 10).
            Assert.Equal(490, S.Screen(re.gameObject).x, 1);
            Assert.Equal(490, S.Screen(rs.gameObject).x, 1);
            S.Near(new Vector3(0, 0, 10), sm.transform.position);
            Host.SetTouches(); Host.Frame();
            // A one-finger drag of 100 px to the right turns the first two to yaw -10 and moves
            // ScaleMove 100 px on screen without turning it.
            Host.SetTouches(S.T(0, 540, 960)); Host.Frame(); Host.SetTouches(S.T(0, 640, 960)); Host.Frame();
            S.Angle(-10, re.transform.eulerAngles.y);
            S.Angle(-10, rs.transform.eulerAngles.y);
            Assert.Equal(640, S.Screen(sm.gameObject).x, 1);
            Assert.Equal(Quaternion.identity, sm.transform.rotation);
            // With the mouse button held, moving the mouse to (100, 0) moves ScaleMove another 100
            // px, to x 740.
            Host.SetTouches(); Host.Frame(); Host.SetMouseButton(0, true); Host.Frame();
            Host.SetMousePosition(new Vector2(100, 0)); Host.Frame();
            Assert.Equal(740, S.Screen(sm.gameObject).x, 1);
        }

        [Fact]
        public void RotateScaleMoveHonoursItsSwitches()
        {
            S.Reset();
            S.Cam(); new GameObject("Lean").AddComponent<LeanTouch>();
            var re = S.Go("Re", 0, 0, 10).AddComponent<ReRotateScaleMove>(); re.Canrot = false;
            var rs = S.Go("Rs", 0, 0, 10).AddComponent<RotateScaleMove>(); rs.Scale = rs.Move = false;
            Host.SetTouches(S.T(0, 440, 960), S.T(1, 640, 960)); Host.Frame();
            Host.SetTouches(S.T(0, 390, 960), S.T(1, 690, 960)); Host.Frame();
            Host.SetTouches(); Host.Frame();
            // After the pinch, a 100 px upward drag follows; re, with Canrot false, neither scales
            // nor turns, and rs, with Scale and Move off, still turns to pitch 10.
            Host.SetTouches(S.T(0, 540, 960)); Host.Frame(); Host.SetTouches(S.T(0, 540, 1060)); Host.Frame();
            Assert.Equal(Vector3.one, rs.transform.localScale);
            S.Near(new Vector3(0, 0, 10), rs.transform.position);
            S.Angle(10, rs.transform.eulerAngles.x);
            Assert.Equal(Vector3.one, re.transform.localScale);
            Assert.Equal(Quaternion.identity, re.transform.rotation);
        }
    }
}
