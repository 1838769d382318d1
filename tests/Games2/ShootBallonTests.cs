/*
 * Drives the ShootBallon bow game. A shared scene builder wires Shoot to an arrow prefab, and that
 * prefab's Arrow spawns an explode prefab. The builder also adds a debug ReUserController and a
 * Winners object with D set. Tests fire with the F key or a touch, then check arrow counts, the
 * bow Animator's "arrow" flag, the decoy arrow, balloon bursts and the Winners Dindex. A third
 * test builds a qiqiu prefab and checks how SpawnBall, QiQiuAction and Logo act on its spawned
 * clone.
 */
using ShootBallon;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests.Games2
{
    public class ShootBallonTests
    {
        /// <summary>
        /// Returns the bow after one settling frame and hands out Winners so callers can read
        /// Dindex. The arrow prefab has gravity off and a thin 0.1 x 0.1 x 1 trigger box, and Shoot
        /// fires it at shootSpeed 300.
        /// </summary>
        static Shoot Scene(out Winners winners)
        {
            Host.Reset();
            S.Cam(new Vector3(0, 0, -1));
            var user = new GameObject("UserController").AddComponent<ReUserController>();
            user.isDebug = true;
            winners = new GameObject("Winners").AddComponent<Winners>();
            winners.D = true;
            var arrow = S.Prefab("arrow");
            arrow.AddComponent<Rigidbody>().useGravity = false;
            arrow.AddComponent<BoxCollider>().isTrigger = true;
            arrow.transform.localScale = new Vector3(0.1f, 0.1f, 1);
            var a = arrow.AddComponent<Arrow>();
            a.explodePrefab = S.Prefab("explode");
            var shoot = new GameObject("bow").AddComponent<Shoot>();
            shoot.arrowPrefab = arrow; shoot.shootSpeed = 300;
            shoot.arrowSpawn = S.Go("spawn");
            shoot.decoyArrow = S.Go("decoy");
            shoot.trigger = S.Go("bowAnim").AddComponent<Animator>();
            Host.Frame();
            return shoot;
        }

        /// <summary>
        /// Counts the Arrow components that FindObjectsOfType returns. The tests use this as the
        /// number of arrows in flight.
        /// </summary>
        static int Arrows() => Object.FindObjectsOfType<Arrow>().Length;

        [Fact]
        public void AnArrowShotOnFBurstsTheBalloonAndDrawsAPrize()
        {
            var shoot = Scene(out var winners);
            // The balloon is named like a qiqiu clone and sits at (0,0,5), where the explode clone
            // is later expected.
            var ball = S.Go("qiqiu(Clone)", new Vector3(0, 0, 5));
            ball.AddComponent<SphereCollider>();
            Host.SetKey(KeyCode.F, true);
            Host.Frame(0.05f);
            Host.SetKey(KeyCode.F, false);
            Assert.Equal(1, Arrows());
            Assert.True(shoot.trigger.GetBool("arrow"));
            // Half a second of 0.05 s frames is enough for the arrow to burst the balloon. The
            // burst leaves an explode clone near (0,0,5) and sets Dindex to 1.
            Host.Run(0.5f, 0.05f);
            Assert.False(ball);
            S.Near(new Vector3(0, 0, 5), GameObject.Find("explode(Clone)").transform.position);
            Assert.Equal(1, winners.Dindex);
        }

        [Fact]
        public void ShotsWaitForTheCooldownTouchesFireTooAndTheDecoyComesBack()
        {
            var shoot = Scene(out _);
            // With 0.04 s frames, the second F press comes 0.08 s after the first and still falls
            // within the cooldown, so only one arrow exists. The decoy, hidden when the first shot
            // fires, is shown again by then.
            Host.SetKey(KeyCode.F, true); Host.Frame(0.04f);
            Assert.False(shoot.decoyArrow.activeSelf);
            Host.SetKey(KeyCode.F, false); Host.Frame(0.04f);
            Host.SetKey(KeyCode.F, true); Host.Frame(0.04f);
            Host.SetKey(KeyCode.F, false); Host.Frame(0.04f);
            Assert.Equal(1, Arrows());
            Assert.True(shoot.decoyArrow.activeSelf);
            // A touch fires a second arrow within the next 0.2 s. After a further second, no arrow
            // remains.
            Host.SetTouches(new Touch { position = new Vector2(500, 500) });
            Host.Run(0.2f, 0.04f);
            Assert.Equal(2, Arrows());
            Host.Run(1f, 0.1f);
            Assert.Equal(0, Arrows());
        }

        [Fact]
        public void SpawnedBalloonsAreTintedRiseAndGoAndLogosFollowTheList()
        {
            Host.Reset();
            // Seeding Random makes the spawn offset and tint repeatable.
            Random.InitState(7);
            var ball = S.Prefab("qiqiu");
            ball.AddComponent<MeshRenderer>().material = new Material((Shader)null) { name = "skin" };
            var body = S.Go("body", parent: ball);
            body.AddComponent<MeshRenderer>().material = new Material((Shader)null) { name = "paint" };
            S.Go("face", parent: ball).AddComponent<Image>();
            ball.AddComponent<QiQiuAction>();
            var spawner = S.Go("spawner", new Vector3(0, 0, 10)).AddComponent<SpawnBall>();
            spawner.ballPrefab = new[] { ball };
            var logos = new[] { S.Sprite(), S.Sprite() };
            var logo = new GameObject("logo").AddComponent<Logo>();
            logo.logo = new Sprite[0]; logo.ball = new GameObject[0];
            GameObject o = null;
            // Steps up to 42 frames of 0.1 s until the spawner has produced a qiqiu clone.
            for (int i = 0; i < 42 && o == null; i++) { Host.Frame(0.1f); o = GameObject.Find("qiqiu(Clone)"); }
            Assert.NotNull(o);
            var off = o.transform.position - new Vector3(0, 0, 10);
            // Each axis of the clone's offset from the spawner is a whole number between -3 and 2.
            Assert.All(new[] { off.x, off.y, off.z }, v => Assert.True(v >= -3 && v <= 2 && v == (int)v));
            var paint = o.transform.Find("body").GetComponent<MeshRenderer>().sharedMaterial;
            // Tinting gives the body renderer its own material instance, which carries Unity's
            // "(Instance)" name suffix. Every colour channel is below 1.
            Assert.Equal("paint (Instance)", paint.name);
            Assert.True(paint.color.r < 1 && paint.color.g < 1 && paint.color.b < 1);
            logo.ball = new[] { o };
            // With the ball listed but the logo array empty, the face Image keeps a null sprite.
            // Once two logos are set, the face takes one of them.
            Host.Frame(0.1f);
            Assert.Null(o.GetComponentInChildren<Image>().sprite);
            logo.logo = logos;
            Host.Frame(0.1f);
            Assert.Contains(o.GetComponentInChildren<Image>().sprite, logos);
            float y = o.transform.position.y;
            Host.Frame(0.1f);
            // The balloon rises 0.3 over one 0.1 s frame and is destroyed after 2.9 s more.
            Assert.Equal(y + 0.3f, o.transform.position.y, 3);
            Host.Run(2.9f, 0.1f);
            Assert.False(o);
        }
    }
}
