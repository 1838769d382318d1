/*
 * Tests two car scenes built in code. The first drives the Car namespace's Car through its buttons
 * and clickable doors. It checks the doors, the light, the steam, the wheel turn and the two road
 * pieces leapfrogging while the car runs. The second starts and stops the UIInteractive demo and
 * checks which road segments are moved ahead. Each test first sets a static runing flag to false,
 * because a static keeps its value from one test to the next.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using G = Tests.S;

namespace Tests.Games1
{
    public class CarRoadTests
    {
        [Fact]
        public void CarButtonsDoorsWheelsAndEndlessRoad()
        {
            G.Reset();
            global::Car.NavigationCar.runing = false;
            G.Cam(new Vector3(0, 2, -8));
            var go = G.Go("Car");
            var car = go.AddComponent<global::Car.Car>();
            car.Light = G.Go("Light", default, go.transform);
            car.SteamMobile = G.Go("Steam", default, go.transform);
            car.Luntai = new[] { G.Go("Wheel1", new Vector3(-1, 0, 1), go.transform), G.Go("Wheel2", new Vector3(1, 0, 1), go.transform) };
            car.go = G.Go("Go").AddComponent<Button>(); car.openlight = G.Go("LightButton").AddComponent<Button>();
            var doors = new GameObject[2];
            for (int i = 0; i < 2; i++)
            {
                doors[i] = G.Box("door" + (i + 1), new Vector3(i * 2 - 1, 0.5f, 0), null, false, go.transform);
                var c = doors[i].AddComponent<ClickObject>();
                // Each door is wired, by name, to the car object's method OnClickdoor1 or
                // OnClickdoor2.
                c.clickObjectName = doors[i].name; c.clickHandle = go; c.clickHandleMethodName = "OnClickdoor" + (i + 1); c.clickLimit = 100; c.vibrate = false;
            }
            car.ani1 = doors[0].AddComponent<Animator>(); car.ani2 = doors[1].AddComponent<Animator>();
            car.road1 = G.Go("Road1"); car.road2 = G.Go("Road2", new Vector3(0, 0, 72));
            var nav = G.Go("Navigation").AddComponent<global::Car.NavigationCar>();
            nav.transRoad1 = car.road1.transform; nav.transRoad2 = car.road2.transform;
            Host.Frame(0.1f);
            G.Click(doors[0].transform.position, 0.1f);
            Assert.True(car.ani1.GetBool("isOpen1"));
            car.openlight.onClick.Invoke(); Host.Frame(0.1f);
            Assert.True(car.Light.activeSelf);
            car.openlight.onClick.Invoke(); car.go.onClick.Invoke(); Host.Frame(0.1f);
            Assert.True(global::Car.NavigationCar.runing && car.SteamMobile.activeSelf);
            Assert.False(car.ani1.GetBool("isOpen1") || car.Light.activeSelf);
            // After one 0.1 s frame of driving, the wheel has turned 10 degrees about x, checked
            // to one decimal.
            Assert.Equal(10f, car.Luntai[0].transform.localEulerAngles.x, 1);
            G.Click(doors[1].transform.position, 0.1f);
            // While the car runs, a door click turns the light on instead of opening the door, and
            // 0.5 s later the light is off again.
            Assert.True(car.Light.activeSelf);
            Assert.False(car.ani2.GetBool("isOpen2"));
            Host.Run(0.5f, 0.1f);
            Assert.False(car.Light.activeSelf);
            Host.Run(7f, 0.1f);
            float z1 = car.road1.transform.position.z, z2 = car.road2.transform.position.z;
            // Road1 started at 0 with road2 at 72. After about 7 s it has jumped past road2 and
            // lies 72 ahead of it.
            Assert.InRange(z1, 60f, 72f);
            Assert.InRange(z1 - z2, 71f, 72.01f);
            car.go.onClick.Invoke(); Host.Run(0.5f, 0.1f);
            Assert.False(global::Car.NavigationCar.runing || car.SteamMobile.activeSelf);
            Assert.Equal(z1, car.road1.transform.position.z, 3);
        }

        [Fact]
        public void RoadDemoStartsStopsAndMovesSegmentsAheadOnlyForThePlayer()
        {
            G.Reset();
            // This unqualified NavigationCar is a different type from Car.NavigationCar, and it
            // has its own static flag.
            NavigationCar.runing = false;
            var go = G.Box("Car", Vector3.zero);
            go.tag = "Player"; G.Body(go);
            var anim = go.AddComponent<Animator>();
            var ui = go.AddComponent<UIInteractive>();
            // The rock is a box with a body at z 30 but without the Player tag.
            var rock = G.Box("Rock", new Vector3(0, 0, 30)); G.Body(rock);
            var roads = new GameObject[2];
            for (int i = 0; i < 2; i++)
            {
                roads[i] = G.Go("Road" + i, new Vector3(0, 0, i * 30));
                G.Box("Change", new Vector3(0, 0, i * 30 + 3), null, true, roads[i].transform).AddComponent<RoadChangePostion>();
                roads[i].SetActive(false);
            }
            ui.roads = roads;
            var nav = G.Go("Navigation").AddComponent<NavigationCar>();
            nav.transRoad1 = roads[0].transform; nav.transRoad2 = roads[1].transform;
            Host.Frame(0.1f);
            go.transform.localEulerAngles = new Vector3(0, 40, 0);
            ui.LetCarRunOrStop();
            Assert.True(roads[0].activeSelf && roads[1].activeSelf && anim.GetBool("isWheel") && NavigationCar.runing);
            Assert.Equal(1f, go.transform.forward.z, 4);
            Host.Run(2.5f, 0.1f);
            // In 2.5 s road1 drifted from 30 to 27.5. Over the same time road0, whose Change box
            // starts 3 ahead of the Player car, was moved ahead to 62.5.
            Assert.Equal(62.5f, roads[0].transform.position.z, 2);
            Assert.Equal(27.5f, roads[1].transform.position.z, 2);
            ui.LetCarRunOrStop();
            Host.Run(1f, 0.1f);
            Assert.False(roads[0].activeSelf || anim.GetBool("isWheel") || NavigationCar.runing);
            // After the stop, road1 keeps 27.5 for a full second, so nothing moves any more.
            Assert.Equal(27.5f, roads[1].transform.position.z, 2);
        }
    }
}
