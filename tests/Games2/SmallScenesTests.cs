/*
 * Covers three small UI scripts: WeatherButton together with WeatherCon, the Queding method of
 * TextInput.TextInput, and the IOSQuit method of Zoo.SendtoIOS. Each test resets the host, builds
 * components with the S helpers, runs one frame and then calls the handler directly.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Weath;
using Xunit;

namespace Tests.Games2
{
    public class SmallScenesTests
    {
        [Fact]
        public void WeatherButtonShowsItsWeatherAndWeatherConTheDateAndClock()
        {
            Host.Reset();
            var con = S.Ui<WeatherCon>();
            con.Clock = S.Ui<Text>(); con.Date = S.Ui<Text>();
            con.weath = new[] { S.Go("sun"), S.Go("rain"), S.Go("snow") };
            con.weath[2].SetActive(false);
            var btn = S.Ui<Button>("snowbtn");
            btn.gameObject.AddComponent<Image>().sprite = S.Sprite();
            var wb = btn.gameObject.AddComponent<WeatherButton>();
            wb.Weaimage = S.Ui<Image>(); wb.plane = S.Go("picker"); wb.index = 2; wb.w = con;
            btn.onClick.AddListener(wb.ChooseWeatherBtn);
            // The clock is read before and after the frame, so the date and clock text may match
            // either reading if the frame crosses into a new minute.
            var t0 = DateTime.Now;
            Host.Frame();
            var t1 = DateTime.Now;
            btn.onClick.Invoke();
            Assert.Same(btn.GetComponent<Image>().sprite, wb.Weaimage.sprite);
            // Choosing index 2 shows only the third weather object. It also copies the button's
            // own sprite into Weaimage and hides the picker plane.
            Assert.Equal(new[] { false, false, true }, Array.ConvertAll(con.weath, g => g.activeSelf));
            Assert.False(wb.plane.activeSelf);
            Assert.Contains(con.Date.text + " " + con.Clock.text, new[] { $"{t0:yyyy}/{t0:MM}/{t0:dd} {t0:HH}:{t0:mm}", $"{t1:yyyy}/{t1:MM}/{t1:dd} {t1:HH}:{t1:mm}" });
        }

        [Fact]
        public void QuedingCopiesTheInputOnlyWhenItIsNotEmpty()
        {
            Host.Reset();
            var go = new GameObject("input");
            var field = go.AddComponent<InputField>();
            var ti = go.AddComponent<TextInput.TextInput>();
            ti.text = S.Ui<Text>();
            ti.text.text = "旧";
            Host.Frame();
            // While the InputField is still empty, Queding keeps the old text. After the field
            // gets text, the same call copies it over.
            ti.Queding();
            Assert.Equal("旧", ti.text.text);
            field.text = "新年好";
            ti.Queding();
            Assert.Equal("新年好", ti.text.text);
        }

        [Fact]
        public void SendtoIOSQuitsThroughUtil()
        {
            Host.Reset();
            var s = new GameObject("quit").AddComponent<Zoo.SendtoIOS>();
            Host.Frame();
            s.IOSQuit();
            // The host records exactly one quit request for the single call.
            Assert.Equal(1, Host.QuitCount);
        }
    }
}
