/*
 * Runs the SpringSpell handwriting game end to end against a local ContentServer, whose
 * RecognitionText each test chooses. Stroke holds the left mouse button over board points, and
 * DrawLine turns each stroke into a LineRenderer. SaveToPng reads the capture camera's render
 * texture into Hanzi/Zi.png under persistentDataPath. WebApiCon, pointed at RecognitionUrl, passes
 * the answer to SpringGame. SpringGame compares the answer with CorrectText, then drives the win
 * or lose effects, sounds, material textures, video and stroke clearing.
 */
using System.IO;
using SpringSpell;
using StandInServer;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;
using Xunit;

namespace Tests.Games2
{
    public class SpringSpellTests
    {
        /// <summary>
        /// The board centre lies 10 units in front of the camera at the origin.
        /// </summary>
        static readonly Vector3 Board = new Vector3(0, 0, 10);

        // the writing board on layer 12, the game object with SpringGame + DrawLine + WebApiCon + SaveToPng, a capture camera
        static SpringGame Scene(ContentServer server)
        {
            Host.Reset(); S.Data();
            S.Cam(Vector3.zero);
            // The board is on layer 12. The frame box above it stays on the default layer, so a
            // press on the frame starts no stroke.
            S.Box("board", Board, new Vector3(10, 10, 0.1f), layer: 12);
            S.Box("frame", new Vector3(0, 7, 10), new Vector3(10, 4, 0.1f));
            var go = new GameObject("spell");
            var g = go.AddComponent<SpringGame>();
            g.CorrectText = "春";
            g.wineff = S.Go("win").AddComponent<ParticleSystem>();
            g.defateeff = S.Go("lose").AddComponent<ParticleSystem>();
            g.win = S.Ui<AudioSource>(); g.defate = S.Ui<AudioSource>(); g.beijing = S.Ui<AudioSource>();
            g.backtext = S.Ui<Text>(); g.Warntext = S.Ui<Text>();
            g.m = new Material((Shader)null);
            // Three distinct 1x1 textures let the tests tell write, black and red apart by
            // reference on the material.
            g.write = new Texture2D(1, 1); g.black = new Texture2D(1, 1); g.red = new Texture2D(1, 1);
            g.video = S.Ui<VideoPlayer>();
            var draw = go.AddComponent<DrawLine>();
            draw.red = g.red;
            draw.linePrefab = S.Prefab("line").AddComponent<LineRenderer>();
            var api = go.AddComponent<WebApiCon>();
            api.baseURL = server.RecognitionUrl;
            var save = go.AddComponent<SaveToPng>();
            save.api = api;
            save.ca = S.Go("capture").AddComponent<Camera>();
            // The 500 x 400 target is saved as a 100 x 80 PNG, one fifth on each axis.
            save.ca.targetTexture = new RenderTexture(500, 400, 24) { name = "Zi" };
            // The pattern is copied into the target once, before the first frame, so the saved PNG
            // can be checked pixel by pixel.
            Graphics.Blit(Shot, save.ca.targetTexture);
            Host.Frame();
            return g;
        }

        // what the capture camera renders: a pattern standing in for the strokes
        static readonly Texture2D Shot = Pattern();
        /// <summary>
        /// Each pixel's channels come from x mod 7, y mod 5 and x*y mod 11, so neighbouring pixels
        /// differ and a wrong sampling offset shows. For (55,30): 55 mod 7 is 6, 30 mod 5 is 0, and
        /// 1650 mod 11 is 0, giving (6/7, 0, 0).
        /// </summary>
        static Texture2D Pattern()
        {
            var t = new Texture2D(500, 400);
            for (int y = 0; y < 400; y++) for (int x = 0; x < 500; x++) t.SetPixel(x, y, new Color(x % 7 / 7f, y % 5 / 5f, x * y % 11 / 11f));
            return t;
        }

        /// <summary>
        /// Presses the button, runs one frame per point with the mouse moved there, then releases
        /// and runs one more frame. A stroke of n points therefore spans n pressed frames.
        /// </summary>
        static void Stroke(params Vector3[] pts)
        {
            Host.SetMouseButton(0, true);
            foreach (var p in pts) { Host.SetMousePosition(S.Screen(p)); Host.Frame(); }
            Host.SetMouseButton(0, false); Host.Frame();
        }

        /// <summary>
        /// Each test starts its own server and disposes it with using.
        /// </summary>
        static ContentServer Server() { var s = new ContentServer(); s.Start(); return s; }

        [Fact]
        public void AWrittenCharacterIsSavedRecognizedAndWins()
        {
            using var server = Server();
            var g = Scene(server);
            var draw = g.GetComponent<DrawLine>();
            Stroke(new Vector3(-1, 0, 10), new Vector3(0, 1, 10), new Vector3(1, 0, 10));
            g.GetComponent<SaveToPng>().Save();
            // The PNG is read right after Save returns, so the file is written before that call
            // ends.
            var png = File.ReadAllBytes(Path.Combine(Application.persistentDataPath, "Hanzi", "Zi.png"));
            var tex = new Texture2D(1, 1);
            Assert.True(tex.LoadImage(png));
            Assert.Equal((100, 80), (tex.width, tex.height));
            // Pixel (11,6) of the 100 x 80 image equals source pixel (55,30), which is five times
            // each coordinate.
            Assert.Equal(Shot.GetPixel(55, 30), tex.GetPixel(11, 6));
            Assert.Equal("你写的是", g.Warntext.text);
            Assert.Equal("春", g.backtext.text);
            // The frame after the result starts the win effect, disables the background sound and
            // shows black. After 0.6 s the material is back on write and the video plays on the
            // main camera, with the one stroke kept.
            Host.Frame();
            Assert.True(g.wineff.isPlaying);
            Assert.False(g.beijing.enabled);
            Assert.Same(g.black, g.m.mainTexture);
            Host.Run(0.6f, 0.1f);
            Assert.Same(g.write, g.m.mainTexture);
            Assert.True(g.video.isPlaying);
            Assert.Same(Camera.main, g.video.targetCamera);
            Assert.Single(draw.linesDrawn);
        }

        [Fact]
        public void AWrongWordOrARefusedImageLosesAndClearsTheStrokes()
        {
            using var server = Server();
            server.RecognitionText = "夏";
            var g = Scene(server);
            var draw = g.GetComponent<DrawLine>();
            Stroke(new Vector3(-1, 0, 10), new Vector3(1, 0, 10));
            var line = draw.linesDrawn[0];
            g.GetComponent<SaveToPng>().Save();
            // The wrong word still appears in backtext. Within half a second the lose effect
            // plays, the list empties and the stroke's line object is destroyed.
            Assert.Equal("夏", g.backtext.text);
            Host.Run(0.5f, 0.1f);
            Assert.True(g.defateeff.isPlaying);
            Assert.False(g.wineff.isPlaying || g.video.isPlaying);
            Assert.Empty(draw.linesDrawn);
            Assert.False(line);
            Assert.Same(g.write, g.m.mainTexture);
            // Overwriting the PNG with plain text and calling Open again makes backtext read
            // "illegal image".
            File.WriteAllText(Path.Combine(Application.persistentDataPath, "Hanzi", "Zi.png"), "not an image");
            WebApiCon.instance.Open();
            Assert.Equal("illegal image", g.backtext.text);
        }

        [Fact]
        public void StrokesStartOnlyOnTheBoardGrowPerHeldFrameAndUndo()
        {
            using var server = Server();
            var g = Scene(server);
            var draw = g.GetComponent<DrawLine>();
            // Starting from write makes the switch to red during drawing visible.
            g.m.mainTexture = g.write;
            // A press on the frame box, off layer 12, draws nothing.
            Stroke(new Vector3(0, 7, 10));
            Assert.Empty(draw.linesDrawn);
            Stroke(new Vector3(-1, 0, 10), new Vector3(0, 1, 10), new Vector3(1, 0, 10));
            Stroke(new Vector3(2, 2, 10));
            Assert.Same(g.red, g.m.mainTexture);
            var first = draw.linesDrawn[0].GetComponent<LineRenderer>();
            Assert.Equal(new[] { "Line0", "Line1" }, draw.linesDrawn.ConvertAll(l => l.name));
            Assert.Same(g.transform, first.transform.parent);
            // The three-point stroke yields five positions. The last is the final point moved 0.15
            // toward the camera.
            Assert.Equal(5, first.positionCount);
            S.Near(new Vector3(1, 0, 9.85f), first.GetPosition(4), 0.01f);
            draw.DeleteLastLine();
            Assert.Equal("Line0", Assert.Single(draw.linesDrawn).name);
            // DeleteAllLine empties the list at once. The destroyed line object is gone after the
            // next frame.
            draw.DeleteAllLine();
            Host.Frame();
            Assert.Empty(draw.linesDrawn);
            Assert.False(first);
            Stroke(new Vector3(-1, 0, 10), new Vector3(0, 7, 10), new Vector3(1, 0, 10));
            // The middle point lies on the frame, off the board, and adds no position. So three
            // points give four positions here, where the all-board stroke gave five.
            Assert.Equal(4, draw.linesDrawn[0].GetComponent<LineRenderer>().positionCount);
        }

        [Fact]
        public void NothingRecognizedAfterAWordSaysSoAndJudgesNothing()
        {
            using var server = Server();
            server.RecognitionText = "夏";
            var g = Scene(server);
            Stroke(new Vector3(-1, 0, 10), new Vector3(1, 0, 10));
            g.GetComponent<SaveToPng>().Save();
            Host.Run(0.5f, 0.1f);
            // With an empty recognition result, the next Open reports that nothing was recognized.
            // No lose is judged, so the second stroke stays as the only line.
            server.RecognitionText = "";
            Stroke(new Vector3(-1, 0, 10), new Vector3(1, 0, 10));
            WebApiCon.instance.Open();
            Host.Run(0.5f, 0.1f);
            Assert.Equal("没有识别出来哦", g.Warntext.text);
            Assert.Single(g.GetComponent<DrawLine>().linesDrawn);
        }
    }
}
