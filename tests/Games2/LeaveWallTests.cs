/*
 * Tests for a message wall on which Word places typed text, mouse-drawn doodles and chosen
 * pictures as its own children, and XMLloading saves them to yang.xml and rebuilds them with
 * huifu. Scene builds the wall on layer 12 at z 30, the prefabs and an ImageBtn that picks sprite
 * 2. Placed items are told apart by layer: 13 text, 11 stroke, 14 picture, with 10 the drawing
 * canvas. Clicks place nothing before Confirm or off the wall, and clean drops a doodle.
 */
using System.IO;
using System.Linq;
using System.Xml;
using LeaveWall;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests.Games2
{
    public class LeaveWallTests
    {
        /// <summary>
        /// Kept static so the tests can check that a placed picture holds the very same sprite
        /// object.
        /// </summary>
        static Sprite[] sprites;

        // "leaveWall" (Word + XMLloading) at the camera, a wall on layer 12 at z 30, prefabs for text, stroke, canvas and picture
        static Word Scene(out XMLloading xml, out ImageBtn pick)
        {
            Host.Reset(); S.Data();
            S.Cam(Vector3.zero);
            S.Box("wall", new Vector3(0, 0, 30), new Vector3(100, 100, 1), layer: 12);
            var text = S.Prefab("Text");
            S.Go("mesh", parent: text).AddComponent<TextMesh>();
            var dot = S.Prefab("dot");
            var canvas = S.Prefab("canvas");
            // The drawing canvas is a 10 by 10 collider on layer 10, in front of the wall.
            canvas.layer = 10; canvas.transform.localScale = new Vector3(10, 10, 0.1f); canvas.AddComponent<BoxCollider>();
            var image = S.Prefab("image");
            var ch = S.Go("img", parent: image); ch.AddComponent<Image>();
            sprites = new[] { S.Sprite(), S.Sprite(), S.Sprite() };
            // ImageChoose gets three sprites, and pick.index 2 selects the third.
            ch.AddComponent<ImageChoose>().sprite = sprites;
            var lw = new GameObject("leaveWall");
            var w = lw.AddComponent<Word>();
            w.Scrawl = S.Ui<Button>(); w.uploadbtn = S.Ui<Button>(); w.Confirm = S.Ui<Button>(); w.Import = S.Ui<InputField>();
            w.Text = text; w.img = dot; w.Scrawlprefab = canvas;
            xml = lw.AddComponent<XMLloading>();
            xml.ziti = text; xml.tuya = dot; xml.tupian = image;
            pick = S.Ui<ImageBtn>();
            pick.image = image; pick.word = w; pick.index = 2;
            Host.Frame();
            return w;
        }

        /// <summary>
        /// Returns Word's direct children on one layer.
        /// </summary>
        static Transform[] Items(Word w, int layer) => w.transform.Cast<Transform>().Where(t => t.gameObject.layer == layer).ToArray();

        static Vector3[] Doodle(Word w)
        {
            w.Scrawl.onClick.Invoke();
            Host.Frame();
            // The points lie on the drawing canvas plane at z 17.95.
            var pts = new[] { new Vector3(-2, 1, 17.95f), new Vector3(0, 2, 17.95f), new Vector3(2, -1, 17.95f) };
            Host.SetMouseButton(0, true);
            foreach (var p in pts) { Host.SetMousePosition(S.Screen(p)); Host.Frame(); }
            Host.SetMouseButton(0, false); Host.Frame();
            // After saving, the next click on the wall places the strokes.
            w.OnClickSave();
            return pts;
        }

        [Fact]
        public void TextDoodleAndPictureGoOnTheWallAndSurviveSaveAndHuifu()
        {
            var w = Scene(out var xml, out var pick);
            // Confirm arms the typed text, so the next wall click places one layer-13 item near
            // the click.
            w.Import.text = "留言";
            w.Confirm.onClick.Invoke();
            var at = new Vector3(3, -4, 29.5f);
            S.Click(at);
            var text = Items(w, 13).Single();
            Assert.Equal("留言", text.GetComponentInChildren<TextMesh>().text);
            S.Near(at, text.position);

            var pts = Doodle(w);
            var wallAt = new Vector3(0, 12, 29.5f);
            S.Click(wallAt);
            var strokes = Items(w, 11).OrderBy(t => t.position.x).ToArray();
            Assert.Equal(3, strokes.Length);
            // Each stroke moves by the click point minus 18 in z: (-2,1,17.95) becomes
            // (-2,13,29.45), and the canvas clone is removed.
            for (int i = 0; i < 3; i++) S.Near(pts[i] + wallAt - new Vector3(0, 0, 18), strokes[i].position);
            Assert.Null(GameObject.Find("canvas(Clone)"));

            // The chosen picture is placed at (0,0,21) with sprite 2, and w.image is cleared
            // afterwards.
            pick.OnClickUpload();
            Host.Frame();
            w.uploadbtn.onClick.Invoke();
            var pic = Items(w, 14).Single();
            S.Near(new Vector3(0, 0, 21), pic.position);
            Assert.Same(sprites[2], pic.GetComponentInChildren<Image>().sprite);
            Assert.Null(w.image);

            xml.Save();
            var doc = new XmlDocument();
            doc.Load(Path.Combine(Application.persistentDataPath, "yang.xml"));
            // Save writes one element per item in child order: ziti, one tuya per stroke, then
            // tupian.
            Assert.Equal(new[] { "ziti", "tuya", "tuya", "tuya", "tupian" }, doc.DocumentElement.ChildNodes.Cast<XmlNode>().Select(n => n.Name));
            var before = w.transform.Cast<Transform>().Select(t => (t.gameObject.layer, t.position)).ToArray();
            // All children are destroyed, and huifu must rebuild the same count, layers, positions
            // in order, text and sprite.
            foreach (Transform t in w.transform) Object.Destroy(t.gameObject);
            Host.Frame();
            xml.huifu();
            Host.Frame();
            var after = w.transform.Cast<Transform>().ToArray();
            Assert.Equal(before.Length, after.Length);
            for (int i = 0; i < after.Length; i++) { Assert.Equal(before[i].layer, after[i].gameObject.layer); S.Near(before[i].position, after[i].position); }
            Assert.Equal("留言", Items(w, 13)[0].GetComponentInChildren<TextMesh>().text);
            Assert.Same(sprites[2], Items(w, 14)[0].GetComponentInChildren<Image>().sprite);
        }

        [Fact]
        public void ClicksPlaceNothingBeforeConfirmOrOffTheWallAndCleanDropsTheDoodle()
        {
            var w = Scene(out _, out _);
            // Without Confirm, a wall click places nothing.
            S.Click(new Vector3(3, -4, 29.5f));
            Assert.Equal(0, w.transform.childCount);
            w.Scrawl.onClick.Invoke();
            Host.SetMousePosition(S.Screen(new Vector3(1, 1, 17.95f))); Host.SetMouseButton(0, true); Host.Frame();
            Host.SetMouseButton(0, false);
            // Clean removes the canvas and any strokes already drawn, so no clone is left.
            w.OnClickClean();
            Host.Frame();
            Assert.DoesNotContain(Object.FindObjectsOfType<Transform>(), t => t.name.EndsWith("(Clone)"));
            Doodle(w);
            // A click on the canvas plane rather than the wall places nothing and leaves the
            // canvas open.
            S.Click(new Vector3(0, 0, 17.95f));
            Assert.Equal(0, w.transform.childCount);
            Assert.NotNull(GameObject.Find("canvas(Clone)"));
        }
    }
}
