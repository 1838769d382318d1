/*
 * Tests the Zoo pet scripts: DolphinCon with its GameManager texts, slider, muscle image and four
 * stage models; FoodCon falling onto a body tagged Pet; the Cool button timer; and DisActive. The
 * feeding test spends both currencies and walks GrowthValues through every GrowthStage. It checks
 * the stage, the shown model, the slider and the grows x scale after each change.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Zoo;

namespace Tests.Games2
{
    public class ZooTests
    {
        // GameManager with its two texts, a dolphin (clickable, Animator) with its UI, four stage models and a "Pet" body
        static DolphinCon Scene(out GameManager gm)
        {
            Host.Reset();
            S.Cam(Vector3.zero);
            gm = S.Ui<GameManager>();
            gm.chongwubitext = S.Ui<Text>(); gm.jifentext = S.Ui<Text>();
            var pet = S.Box("dolphin", new Vector3(0, 0, 10), Vector3.one);
            pet.AddComponent<Animator>();
            // The 4 x 1 x 4 body tagged Pet lies 3 units under the dolphin, and falling food
            // reaches it within a second.
            S.Box("body", new Vector3(0, -3, 10), new Vector3(4, 1, 4), parent: pet).tag = "Pet";
            var d = pet.AddComponent<DolphinCon>();
            d.Muscle = S.Ui<Image>(); d.growthSlider = S.Ui<Slider>(); d.grows = S.Go("grows"); d.growthText = S.Ui<Text>();
            d.heart = S.Go("heart"); d.heart.SetActive(false);
            d.water = S.Go("water"); d.water.SetActive(false);
            d.food = S.Ui<Animator>(); d.Textani = S.Ui<Animator>();
            d.ModelList = Enumerable.Range(0, 4).Select(i => { var m = S.Go("model" + i, parent: pet); m.AddComponent<Animator>(); return m; }).ToList();
            Host.Frame();
            return d;
        }

        static bool[] Shown(AnimalBase a) => a.ModelList.Select(m => m.activeSelf).ToArray();

        [Fact]
        public void FeedingSpendsCurrencyAndGrowsThePetAndFiveClicksShowTheHeart()
        {
            var d = Scene(out var gm);
            Host.Frame();
            // At start, the growth text reads 1000, the stage is 幼年期, the slider is 0.275 and only
            // model 0 is shown.
            Assert.Equal("1000", d.growthText.text);
            Assert.Equal(AnimalBase.GrowthStage.幼年期, d.growthstage);
            Assert.Equal(0.275f, d.growthSlider.value, 4);
            Assert.Equal(new[] { true, false, false, false }, Shown(d));
            // Feed(true) lowers the chongwubi text to 2975 and leaves the jifen text at 3000. It
            // also sets growth to 6000 and Muscle fill to 0.5, and raises the feed and eat flags.
            d.Feed(true);
            Host.Frame();
            Assert.Equal(("2975", "3000"), (gm.chongwubitext.text, gm.jifentext.text));
            Assert.Equal(("6000", 0.5f), (d.growthText.text, d.Muscle.fillAmount));
            Assert.Equal(0.4f, d.growthSlider.value, 4);
            Assert.True(d.food.GetBool("feed") && d.ModelList[0].GetComponent<Animator>().GetBool("eat") && d.GetComponent<Animator>().GetBool("eat"));
            // A plain Feed() takes jifen to 2975. Two frames later the stage is 少年期, only model 1
            // is shown and the Textani "text" flag is set.
            d.Feed();
            Host.Frame(); Host.Frame();
            Assert.Equal(2975, gm.jifen);
            Assert.Equal(AnimalBase.GrowthStage.少年期, d.growthstage);
            Assert.Equal(0.6375f, d.growthSlider.value, 4);
            Assert.True(d.Textani.GetBool("text"));
            Assert.Equal(new[] { false, true, false, false }, Shown(d));
            Assert.False(d.water.activeSelf);
            // The water object appears only after a further 1.5 s.
            Host.Run(1.5f, 0.1f);
            Assert.True(d.water.activeSelf);
            // Four clicks on the dolphin show nothing. The fifth shows the heart, resets index to
            // 0 and disables the dolphin's Animator.
            for (int i = 0; i < 4; i++) S.Click(d.transform.position);
            Assert.False(d.heart.activeSelf);
            S.Click(d.transform.position);
            Assert.True(d.heart.activeSelf);
            Assert.Equal(0, d.index);
            Assert.False(d.GetComponent<Animator>().enabled);
            (float g, AnimalBase.GrowthStage st, float slider, int model)[] cases = {
                (0, AnimalBase.GrowthStage.孵化期, 0, -1), (500, AnimalBase.GrowthStage.初生期, 0.125f, -1),
                (20000, AnimalBase.GrowthStage.青年期, 0.9167f, 2), (30000, AnimalBase.GrowthStage.成熟期, 1, 3) };
            // Each case sets GrowthValues directly and waits two frames before checking. The
            // slider and grows scale are checked only for growth above 0, and grows' x scale
            // follows the slider value.
            foreach (var c in cases)
            {
                d.Properties.GrowthValues = c.g;
                Host.Frame(); Host.Frame();
                Assert.Equal(c.st, d.growthstage);
                if (c.model >= 0) Assert.True(d.ModelList[c.model].activeSelf);
                if (c.g > 0) { Assert.Equal(c.slider, d.growthSlider.value, 3); Assert.Equal(c.slider, d.grows.transform.localScale.x, 3); }
            }
            Assert.True(d.Textani.GetBool("text1") && d.Textani.GetBool("text2"));
        }

        [Fact]
        public void FoodFallingOnThePetAddsItsValueToTheMuscle()
        {
            var d = Scene(out _);
            var food = S.Box("fish", new Vector3(0, 0, 10), Vector3.one * 0.5f);
            food.AddComponent<Rigidbody>();
            food.AddComponent<FoodCon>().Value = 10;
            Host.Frame();
            Assert.True(food);
            // A second of 20 ms frames lets the food fall onto the body. The food is then
            // destroyed and its Value of 10 is added to MuscleValues.
            Host.Run(1f, 0.02f);
            Assert.False(food);
            Assert.Equal(10f, d.Properties.MuscleValues);
        }

        [Fact]
        public void CoolDisablesTheButtonForItsTimeAndRestartsWhenCalledAgain()
        {
            Host.Reset();
            var cool = new GameObject("feedbtn").AddComponent<Cool>();
            cool.btn = cool.gameObject.AddComponent<Button>();
            cool.img = S.Ui<Image>();
            Host.Frame(0.1f);
            // 3.5 s into the cooldown the button is off with fill 0.5. Calling isCool again
            // restarts the timer: the button is still off 6.8 s later and on again by 7.1 s.
            cool.isCool();
            Host.Run(3.5f, 0.1f);
            Assert.False(cool.btn.interactable);
            Assert.Equal(0.5f, cool.img.fillAmount, 2);
            cool.isCool();
            Host.Run(6.8f, 0.1f);
            Assert.False(cool.btn.interactable);
            Host.Run(0.3f, 0.1f);
            Assert.True(cool.btn.interactable);
        }

        [Fact]
        public void DisActiveHidesItsObjectAfterEachFullDelay()
        {
            Host.Reset();
            var tip = new GameObject("tip");
            tip.AddComponent<DisActive>().distime = 1;
            // Each activation waits the full distime of 1 s. At 0.9 s the tip is still shown and
            // by 1.2 s it is hidden, and the same holds after it is shown again.
            Host.Run(0.9f, 0.1f);
            Assert.True(tip.activeSelf);
            Host.Run(0.3f, 0.1f);
            Assert.False(tip.activeSelf);
            tip.SetActive(true);
            Host.Run(0.9f, 0.1f);
            Assert.True(tip.activeSelf);
            Host.Run(0.3f, 0.1f);
            Assert.False(tip.activeSelf);
        }
    }
}
