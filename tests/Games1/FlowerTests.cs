/*
 * Tests for a flower-growing game in which FlowerCon raises developing in steps of 10 as buttons
 * are pressed, maps it to a FlowerState and shows one of six stage objects. Garden builds the
 * stages with only the seed showing, builds the effect objects hidden, and wires five buttons to
 * soil, plant, water, fertilise and de-bug. The value passed to G.Reset picks the random weather
 * and worm events. The tests trace bloom, the order of steps, rain turning watering into a loss,
 * and worms.
 */
using Flower;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using G = Tests.S;

namespace Tests.Games1
{
    public class FlowerTests
    {
        /// <summary>
        /// These are seeds under which the tests expect rain, and a worm, respectively.
        /// </summary>
        const int SeedRain = 3, SeedWorm = 1;
        FlowerCon fc; GameObject[] stages;
        Button soil, plant, water, feed, bug;

        void Garden(int seed, FlowerCon.WeatherState weather = FlowerCon.WeatherState.None)
        {
            G.Reset(seed);
            fc = G.Go("Flower").AddComponent<FlowerCon>();
            fc.Weather = weather;
            fc.Deve = G.Go("Develop").AddComponent<Image>();
            stages = new GameObject[6];
            string[] names = { "zhongzi", "faya", "youmiao", "yezi", "huaguduo", "kaihua" };
            for (int i = 0; i < 6; i++) { stages[i] = G.Go(names[i], default, fc.transform); stages[i].SetActive(i == 0); }
            fc.zhongzi = stages[0]; fc.faya = stages[1]; fc.youmiao = stages[2]; fc.yezi = stages[3]; fc.huaguduo = stages[4]; fc.kaihua = stages[5];
            fc.sunprefab = Off("Sun"); fc.rainprefab = Off("Rain"); fc.wormprefab = Off("Worm"); fc.beeprefab = Off("Bee"); fc.butterflyprefab = Off("Butterfly"); fc.sc = Off("Soil");
            // The hole collider stays off until planting turns it on.
            fc.zh = G.Go("Hole").AddComponent<SphereCollider>(); fc.zh.enabled = false;
            soil = Btn(fc.songtu); plant = Btn(fc.zhong); water = Btn(fc.sashui); feed = Btn(fc.shifei); bug = Btn(fc.chuchong);
            Host.Frame(0.1f);
        }

        static GameObject Off(string name) { var g = G.Go(name); g.SetActive(false); return g; }
        static Button Btn(UnityEngine.Events.UnityAction a) { var b = G.Go("Button").AddComponent<Button>(); b.onClick.AddListener(a); return b; }
        /// <summary>
        /// Each press is followed by a 0.1 s frame so FlowerCon can react before the next
        /// assertion.
        /// </summary>
        static void Press(Button b, int times = 1) { for (int i = 0; i < times; i++) { b.onClick.Invoke(); Host.Frame(0.1f); } }

        [Fact]
        public void SoilSeedAndFertiliserGrowTheFlowerThroughItsStagesToBloom()
        {
            Garden(1);
            Press(soil); Press(plant);
            Assert.True(fc.zh.enabled && fc.sc.activeSelf);
            var seen = new System.Collections.Generic.List<int>();
            for (int i = 1; i <= 10; i++)
            {
                Press(feed); Host.Frame(0.1f);
                // Each feed adds 10, and the state is developing / 20 in whole steps: after 5
                // feeds, 50 gives state 2.
                Assert.Equal(i * 10f, fc.developing);
                Assert.Equal((FlowerCon.FlowerState)(i / 2), fc.Flower);
                int shown = System.Array.FindIndex(stages, g => g.activeSelf);
                if (!seen.Contains(shown)) seen.Add(shown);
            }
            Host.Frame(0.1f);
            Assert.Equal(FlowerCon.FlowerState.bloom, fc.Flower);
            // Stages 0 through 4 were shown in order during the loop; stage 5 appears only at
            // bloom.
            Assert.Equal(new[] { 0, 1, 2, 3, 4 }, seen);
            Assert.True(stages[5].activeSelf && !stages[4].activeSelf);
            Assert.Equal(1f, fc.Deve.fillAmount);
        }
    
        [Fact]
        public void NothingGrowsBeforeSoilAndSeedThenRainTurnsWateringIntoALoss()
        {
            Garden(SeedRain);
            // Before planting nothing grows, and soil alone does not show the soil object.
            Press(feed); Press(soil); Press(water); Press(water);
            Assert.Equal(0f, fc.developing);
            Assert.False(fc.sc.activeSelf);
            Press(plant);
            // Only after planting does developing read 20, which matches the two waterings pressed
            // after the soil.
            Assert.Equal(20f, fc.developing);
            Assert.False(fc.sunprefab.activeSelf || fc.rainprefab.activeSelf);
            // By 5.1 s the seeded weather is rain and only the rain object is shown.
            Host.Run(5.1f, 0.1f);
            Assert.Equal(FlowerCon.WeatherState.Rain, fc.Weather);
            Assert.True(fc.rainprefab.activeSelf && !fc.sunprefab.activeSelf);
            // Watering in rain costs 5 (20 to 15); feeding still adds 10 (15 to 25).
            Press(water);
            Assert.Equal(15f, fc.developing);
            Press(feed);
            Assert.Equal(25f, fc.developing);
            // The rain clears within 20 s.
            Host.Run(20f, 0.1f);
            Assert.Equal(FlowerCon.WeatherState.None, fc.Weather);
            Assert.False(fc.rainprefab.activeSelf);
        }

        [Fact]
        public void WormsEatTheGrowthUntilRemovedAndTheBloomDrawsInsects()
        {
            Garden(SeedWorm);
            // Six feeds give 60, the foliage state, and the worm flag is set shortly after.
            Press(soil); Press(plant); Press(feed, 6); Host.Frame(0.1f);
            Assert.Equal(FlowerCon.FlowerState.foliage, fc.Flower);
            Host.Frame(0.1f);
            Assert.True(fc.worm);
            // After about 4 s the worm is visible and has eaten 5, from 60 to 55.
            Host.Run(4.05f, 0.1f);
            Assert.True(fc.wormprefab.activeSelf);
            Assert.Equal(55f, fc.developing);
            // Removing the worm hides it and adds 10, from 55 to 65.
            Press(bug);
            Assert.False(fc.worm || fc.wormprefab.activeSelf);
            Assert.Equal(65f, fc.developing);
            // Four more feeds take 65 past 100 to bloom, and within 10 s a bee or a butterfly
            // appears.
            Press(feed, 4); Host.Run(0.3f, 0.1f);
            Assert.Equal(FlowerCon.FlowerState.bloom, fc.Flower);
            Host.Run(10.1f, 0.1f);
            Assert.True(fc.beeprefab.activeSelf || fc.butterflyprefab.activeSelf);
        }

        [Fact]
        public void AWormTheRollSendsAwayIsHidden()
        {
            Garden(SeedWorm);
            Press(soil); Press(plant); Press(feed, 6); Host.Frame(0.1f); Host.Frame(0.1f); Host.Frame(0.1f);
            Assert.True(fc.worm && fc.wormprefab.activeSelf);
            // Up to 300 frames, 30 s, are allowed for the seeded roll to send the worm away by
            // itself.
            for (int i = 0; i < 300 && fc.worm; i++) Host.Frame(0.1f);
            Assert.False(fc.worm || fc.wormprefab.activeSelf);
        }
    }
}
