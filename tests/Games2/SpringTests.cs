/*
 * Drives the Spring matching game. Four pieces on layer 10 lie along y -3, and four SpringCube
 * slots on layer 11 lie along y 3, with slot i targeting piece i. Move clicks a piece, then a
 * slot. The tests check that clicks made during the opening seconds move nothing, and that four
 * right placements set the Animator's win flag and remove every MeshExploder. They also check that
 * a full board holding a wrong piece explodes and returns all pieces, and that a piece moved
 * afterwards stays put.
 */
using System.Linq;
using MeshExplosion;
using Spring;
using UnityEngine;
using UnityEngine.Video;
using Xunit;

namespace Tests.Games2
{
    public class SpringTests
    {
        /// <summary>
        /// Piece i sits at x -3, -1, 1 or 3 for i from 0 to 3, and Slot uses the same x three units
        /// above centre.
        /// </summary>
        static Vector3 Start(int i) => new Vector3(-3 + 2 * i, -3, 10);
        static Vector3 Slot(int i) => new Vector3(-3 + 2 * i, 3, 10);

        // four pieces (layer 10) under four slots (layer 11); slot i wants piece i
        static Spring.Spring Scene()
        {
            Host.Reset();
            S.Cam(Vector3.zero);
            var sp = new GameObject("spring");
            sp.AddComponent<Animator>();
            var game = sp.AddComponent<Spring.Spring>();
            game.v = S.Go("video").AddComponent<VideoPlayer>();
            game.Cube = Enumerable.Range(0, 4).Select(i => S.Box("p" + i, Start(i), Vector3.one, layer: 10)).ToList();
            foreach (var c in game.Cube) c.AddComponent<MeshExploder>();
            game.list = Enumerable.Range(0, 4).Select(i =>
            {
                var s = S.Box("s" + i, Slot(i), Vector3.one, layer: 11).AddComponent<SpringCube>();
                s.target = game.Cube[i];
                return s;
            }).ToList();
            Host.Frame();
            return game;
        }

        static void Move(int piece, int slot) { S.Click(Start(piece)); S.Click(Slot(slot)); }

        [Fact]
        public void AfterTheIntroFourRightPiecesWin()
        {
            var game = Scene();
            Move(0, 0);
            // Before the intro has run, the click pair leaves piece 0 at its start.
            S.Near(Start(0), game.Cube[0].transform.position);
            Host.Run(4.3f, 0.1f);
            for (int i = 0; i < 4; i++) Move(i, i);
            Host.Frame();
            var ani = game.GetComponent<Animator>();
            Assert.True(ani.enabled && ani.GetBool("win"));
            Assert.All(game.Cube, c => Assert.Null(c.GetComponent<MeshExploder>()));
            Assert.All(game.list, s => Assert.Equal(0, s.x));
        }

        [Fact]
        public void AllPlacedWithAWrongOneExplodesAndReturnsThePieces()
        {
            var game = Scene();
            Host.Run(4.4f, 0.1f);
            Move(1, 0); Move(0, 1); Move(2, 2);
            // A slot's x reads 0 for its right piece, 1 for a wrong one and 2 when empty. Here
            // slots 0 and 1 hold swapped pieces, slot 2 holds its own piece and slot 3 is empty.
            Assert.Equal(new[] { 1, 1, 0, 2 }, game.list.Select(s => s.x));
            Move(3, 3);
            // 0.3 s after the fourth placement every piece is inactive and has exploded once.
            // After 2.5 s more, each piece is active again at its start with no
            // ClickOrTapToExplode attached, and every slot reads empty.
            Host.Run(0.3f, 0.1f);
            Assert.All(game.Cube, c => Assert.False(c.activeSelf));
            Assert.All(game.Cube, c => Assert.Equal(1, c.GetComponent<MeshExploder>().explodeCount));
            Host.Run(2.5f, 0.1f);
            for (int i = 0; i < 4; i++)
            {
                Assert.True(game.Cube[i].activeSelf);
                S.Near(Start(i), game.Cube[i].transform.position);
                Assert.Null(game.Cube[i].GetComponent<ClickOrTapToExplode>());
                Assert.Equal(2, game.list[i].x);
            }
            Assert.False(game.GetComponent<Animator>().GetBool("win"));
        }

        [Fact]
        public void APieceMovedAfterTheResetStaysWhereItWasPut()
        {
            var game = Scene();
            Host.Run(4.4f, 0.1f);
            Move(1, 0); Move(0, 1); Move(2, 2); Move(3, 3);
            // 1.3 s after the failed round, piece 0 is already back at its start, and moving it
            // then keeps it on slot 0.
            Host.Run(1.3f, 0.1f);
            S.Near(Start(0), game.Cube[0].transform.position);
            Move(0, 0);
            Host.Run(1.5f, 0.1f);
            S.Near(Slot(0), game.Cube[0].transform.position);
        }
    }
}
