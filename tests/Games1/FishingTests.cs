/*
 * Tests for a fishing game: FishingCon fires a net from the cannon at each click, FishNet catches
 * Fish according to their level and its odds, GetScore adds the fish level, and a FishEffCon coin
 * flies to the jinbi icon. Sea builds a scene with five net prefabs whose powerindex runs 1 to 5,
 * the cannon sprites and the UI texts. Each net costs the current power in net count, and power
 * stays between 1 and 5. At zero nets the game ends, and a reset refills the nets and clears the
 * score.
 */
using Fishing;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using G = Tests.S;

namespace Tests.Games1
{
    public class FishingTests
    {
        FishingCon con; GetScore score; GameObject addParent, jinbi;

        void Sea()
        {
            G.Reset();
            G.Cam(new Vector3(0, 0, -10)).gameObject.name = "FishCamera";
            var canvas = G.Go("FishCanvas");
            // The coin is expected to end up parented like this icon, under the canvas.
            jinbi = G.Go("JinbiImag", new Vector3(-4, 6, 0), canvas.transform);
            G.Box("Sea", new Vector3(0, 0, 5), new Vector3(40, 40, 0.1f));
            // A click on this box must fire no net, as the second test checks.
            G.Box("PowerButton", new Vector3(4, -4, 0));
            var coin = G.Prefab("Coin"); coin.AddComponent<FishEffCon>();
            con = G.Go("GameManager").AddComponent<FishingCon>();
            con.cam = Camera.main;
            con.Net = new GameObject[5];
            for (int i = 0; i < 5; i++)
            {
                var n = con.Net[i] = G.Prefab("Net" + (i + 1));
                n.AddComponent<SphereCollider>().isTrigger = true; G.Body(n);
                // The net for power n is Net(n) with powerindex n; the third test expects a
                // level-1 fish to be caught by the power-1 net and a level-2 fish to escape.
                var fn = n.AddComponent<FishNet>(); fn.powerindex = i + 1; fn.rdayu = 10; fn.rxiaoyu = 0; fn.eff = coin;
            }
            addParent = G.Go("AddParent");
            con.add = G.Go("Add", new Vector3(1, 1, 0), addParent.transform); con.addparent = addParent.transform;
            con.addtext = G.Go("AddText", default, con.add.transform).AddComponent<Text>();
            con.add.SetActive(false);
            con.textNet = G.Text("NetText"); con.GameoverText = G.Text("OverText");
            con.paoImage = G.Go("Pao", new Vector3(0, -5, 0)); con.aa = G.Go("Aim", new Vector3(0, -4, 0));
            con.pao1 = G.Go("Pao1").AddComponent<Image>(); con.pao2 = G.Go("Pao2").AddComponent<Image>();
            con.over = new[] { G.Go("Flash").AddComponent<Animator>() };
            con.paoSprite = new Sprite[5];
            // Power n shows paoSprite[n-1] on the cannon images.
            for (int i = 0; i < 5; i++) con.paoSprite[i] = Resources.Load<Sprite>("pao" + i);
            score = G.Go("FishScore").AddComponent<GetScore>(); score.text = G.Text("ScoreText");
        }

        static Fish AddFish(string name, Vector3 pos, int level, float speed = 0)
        {
            var f = G.Box(name, pos).AddComponent<Fish>();
            f.level = level; f.speed = speed;
            return f;
        }

        [Fact]
        public void ANetAtTheClickCatchesAFishIntoTheScoreAndTheCoinFliesToTheIcon()
        {
            Sea();
            var fish = AddFish("Fish", new Vector3(1, 2, 0), 2);
            Host.Frame(0.05f);
            // Raising power from 1 to 2 shows paoSprite[1].
            con.powerjia();
            Assert.Same(con.paoSprite[1], con.pao2.sprite);
            G.Click(fish.transform.position);
            // At power 2 one shot costs 2 nets, leaving 98.
            Assert.Equal(98, con.Nets);
            Assert.Equal("98", con.textNet.text);
            // The cannon faces from Aim (0,-4,0) toward the fish at (1,2,0), which is the
            // direction (1,6,0).
            Assert.True(Vector3.Dot(con.paoImage.transform.forward, new Vector3(1, 6, 0).normalized) > 0.99f);
            Assert.True(fish == null);
            // A level-2 fish adds 2 to both the score and the popup text.
            Assert.Equal(2f, score.score);
            Assert.Equal("2", score.text.text);
            Assert.Equal("2", con.addtext.text);
            // Index 0 is the Add template, so child 1 is the clone placed at Add's position.
            var added = addParent.transform.GetChild(1).gameObject;
            Assert.True(added.activeSelf && added.name == "Add(Clone)" && added.transform.position == new Vector3(1, 1, 0));
            var coin = Object.FindObjectOfType<FishEffCon>();
            Assert.True(Vector3.Distance(new Vector3(0.5f, 2.4f, 0), coin.transform.position) < 1e-4f);
            Host.Run(0.5f, 0.05f);
            // After 0.5 s the coin has been moved under the canvas, within 3 units of the icon,
            // and the net is gone; by 1 s the coin is destroyed too.
            Assert.Same(jinbi.transform.parent, coin.transform.parent);
            Assert.True(Vector3.Distance(coin.transform.position, jinbi.transform.position) < 3f);
            Assert.Empty(Object.FindObjectsOfType<FishNet>());
            Host.Run(0.5f, 0.05f);
            Assert.True(coin == null);
        }

        [Fact]
        public void NetsCostThePowerLevelUntilGameOverPowerStaysWithinOneToFiveAndResetRefills()
        {
            Sea();
            con.Nets = 4;
            var ra = G.Resetter();
            var rg = G.Go("Reset").AddComponent<Fishing.ResetGame>(); rg.fish = con; rg.score = score; rg.GameoverText = con.GameoverText;
            Host.Frame(0.05f);
            // Six raises and six lowers clamp power at 5 and 1.
            for (int i = 0; i < 6; i++) con.powerjia();
            Assert.Equal(5, con.power); Assert.Same(con.paoSprite[4], con.pao1.sprite);
            for (int i = 0; i < 6; i++) con.powerjian();
            Assert.Equal(1, con.power); Assert.Same(con.paoSprite[0], con.pao1.sprite);
            // Clicking the power button fires nothing, so the nets stay at 4.
            G.Click(new Vector3(4, -4, 0));
            Assert.Equal(4, con.Nets);
            // At power 3 a shot costs 3 and spawns Net3 just in front of the sea, at about z 4.95.
            con.powerjia(); con.powerjia();
            G.Click(new Vector3(-3, 0, 4.9f));
            Assert.Equal(1, con.Nets);
            Assert.True(Vector3.Distance(new Vector3(-3, 0, 4.95f), GameObject.Find("Net3(Clone)").transform.position) < 0.05f);
            // The next shot at power 3 with 1 net left ends at "0", shows "Game Over" and sets the
            // static game-over flag and the animator bool.
            G.Click(new Vector3(3, 0, 4.9f));
            Assert.Equal("0", con.textNet.text);
            Assert.Equal("Game Over", con.GameoverText.text);
            Assert.True(GameManger.gameOverAlready && con.over[0].GetBool("gameover"));
            Host.Run(0.5f, 0.05f);
            // After game over a click fires no net.
            G.Click(new Vector3(0, 3, 4.9f));
            Assert.Empty(Object.FindObjectsOfType<FishNet>());
            score.score = 5;
            ra.OnClickResetGame();
            Host.Frame(0.05f);
            Assert.False(GameManger.gameOverAlready || ra.ResetGame);
            // The reset restores 1000 nets, a zero score and an empty game-over text.
            Assert.Equal(1000, con.Nets);
            Assert.Equal(0f, score.score);
            Assert.Equal("", con.GameoverText.text);
        }

        [Fact]
        public void AWeakNetCatchesOnlyByItsLowOddsAndNamesAloneAreIgnored()
        {
            Sea();
            var big = AddFish("FishBig", new Vector3(-3, 0, 0), 2);
            var small = AddFish("FishSmall", new Vector3(3, 0, 0), 1);
            var decor = G.Box("FishDecor", new Vector3(0, 3, 0));
            Host.Frame(0.05f);
            // The decor box has a name starting with Fish but no Fish component, so it is ignored;
            // only the level-1 fish is caught, giving 1 point.
            G.Click(big.transform.position); G.Click(small.transform.position); G.Click(decor.transform.position);
            Assert.True(big != null && small == null && decor != null);
            Assert.Equal(1f, score.score);
        }

        [Fact]
        public void FishSwimsTurnsAroundAndDiesOnAWall()
        {
            Sea();
            var fish = AddFish("Fish", Vector3.zero, 1, 2);
            Host.Run(1f, 0.1f);
            // A speed of 2 moves the fish 2 units along x in one second.
            Assert.Equal(2f, fish.transform.position.x, 1);
            // By about 11.5 s the fish has turned, forward.z is -1, and it then moves 2 units per
            // second toward -x.
            Host.Run(10.5f, 0.1f);
            Assert.Equal(-1f, fish.transform.forward.z, 3);
            float x = fish.transform.position.x;
            Host.Run(1f, 0.1f);
            Assert.Equal(x - 2f, fish.transform.position.x, 1);
            // A wall with a body placed on the fish destroys it by the next frame.
            G.Body(G.Box("Wall", fish.transform.position, null, true));
            Host.Frame(0.1f);
            Assert.True(fish == null);
        }
    }
}
