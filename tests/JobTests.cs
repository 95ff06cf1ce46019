/*
 * Runs each test in a fresh setup: the constructor captures console output, clears PlayerPrefs,
 * sets the advertisement flags to ready and finished, registers the scene build order with
 * FrameLoop and loads scene 0. Helpers look objects up by name in FrameLoop.objects, advance time
 * in 1/60-second frames, and start a drive by choosing a car and then a map. Tests call menu, rate
 * dialog and game manager methods as taps, then check which panels are shown, the PlayerPrefs
 * keys, the time scale, the volume and the printed lines. Parallel runs are disabled for the
 * assembly because every test shares PlayerPrefs, Time, the console and FrameLoop.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using EVP;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One test for each job of JOBS.md, then the branches the jobs rest on. Each starts the Menu scene from cleared
/// PlayerPrefs, as the host does, and drives the scripts with method calls as taps and frames as time.
/// </summary>
public class JobTests
{
    /// <summary>
    /// What the scripts and stand-ins print
    /// </summary>
    readonly StringWriter output = new StringWriter();

    /// <summary>
    /// xUnit builds a new instance for every test, so each test starts from this setup and gets its
    /// own writer.
    /// </summary>
    public JobTests()
    {
        // Printed lines such as "Ad shown: video" go into output, which tests read or clear to see
        // what a step printed.
        Console.SetOut(output);
        PlayerPrefs.DeleteAll();
        // Ads are ready and finish by default; DoubleFuelWithoutAWatchedAdRefuels overrides both
        // flags before it asks for double fuel.
        Advertisement.ready = true;
        Advertisement.result = ShowResult.Finished;
        FrameLoop.Register(Scenes.buildOrder);
        Load(0);
    }

    /// <summary>
    /// Each access searches again, so after a scene load these return the new scene's object, not
    /// one from the earlier scene.
    /// </summary>
    static MenuManager Menu => Find("MenuManager").GetComponent<MenuManager>();
    static RateDialog Rate => Find("RateDialog").GetComponent<RateDialog>();
    static GameManager Game => Find("GameManager").GetComponent<GameManager>();
    static GameObject Player => GameObject.FindGameObjectWithTag("Player");

    static GameObject Find(string name)
    {
        // First throws when no object has the name, which fails the test; if two objects share a
        // name, the first one listed wins.
        return FrameLoop.objects.First(o => o.name == name);
    }

    static bool Shown(string name)
    {
        return Find(name).activeInHierarchy;
    }

    static void Frames(float seconds)
    {
        // The frame count is seconds × 60, rounded, and at least 1. Frames(0) runs one frame,
        // Frames(1.9f) runs 114 frames and Frames(150.1f) runs 9006 frames.
        for (int i = 0; i < Math.Max(1, Math.Round(seconds * 60)); i++)
        {
            FrameLoop.Frame(1f / 60);
        }
    }

    static void Load(int scene)
    {
        FrameLoop.Load(scene);
        // A load is always followed by one frame, and tests likewise run a frame after SelectMap
        // or BackToMenu before they check FrameLoop.sceneName.
        Frames(0);
    }

    static void StartGame(int car, int map)
    {
        // The car is chosen first because SelectCar moves on to SelectMapPanel; the frame after
        // SelectMap lets the Game scene load.
        Menu.SelectCar(car);
        Menu.SelectMap(map);
        Frames(0);
    }

    /// <summary>
    /// The order matches the ChangeStatus index: ChangeStatus(i) leaves only panels[i] shown, so 1
    /// is settings, 2 cars, 3 maps and 4 loading.
    /// </summary>
    static readonly string[] panels = { "MainPanel", "SettingsPanel", "SelectCarPanel", "SelectMapPanel", "LoadingPanel" };

    [Fact]
    public void OpenTheMenu()
    {
        // Time scale and volume are set to 0 before the load, so the checks below prove the menu
        // resets both to 1 and doesn't just keep them.
        PlayerPrefs.DeleteAll();
        Time.timeScale = 0;
        AudioListener.volume = 0;
        Load(0);
        // The exit and rate panels are added to the check, so on a first start nothing but
        // MainPanel may be shown.
        Assert.Equal(new[] { "MainPanel" }, panels.Concat(new[] { "ExitPanel", "RatePanel" }).Where(Shown));
        Assert.True(PlayerPrefs.HasKey("Distance"));
        // The default of -1 tells a stored 0 apart from a missing key.
        Assert.Equal(0, PlayerPrefs.GetInt("Distance", -1));
        Assert.Equal(1, Time.timeScale);
        Assert.Equal(1, AudioListener.volume);
    }

    [Fact]
    public void MoveBetweenPanelsAndBack()
    {
        for (int i = 0; i < panels.Length; i++)
        {
            Menu.ChangeStatus(i);
            Assert.Equal(new[] { panels[i] }, panels.Where(Shown));
        }
        // A key added to FrameLoop.keys is read on the next frame. The first Escape returns from
        // LoadingPanel to MainPanel, and the second, from MainPanel, opens ExitPanel.
        FrameLoop.keys.Add(KeyCode.Escape);
        Frames(0);
        Assert.Equal(new[] { "MainPanel" }, panels.Where(Shown));
        Assert.False(Shown("ExitPanel"));
        FrameLoop.keys.Add(KeyCode.Escape);
        Frames(0);
        Assert.True(Shown("ExitPanel"));
        Menu.ExitGame();
        Assert.True(FrameLoop.hasQuit);
    }

    [Fact]
    public void Settings()
    {
        // Quality is stored one higher than its toggle index: a stored 3 turns on the third
        // toggle, and QualityToggle(3) stores 4 and sets quality level 3.
        PlayerPrefs.SetInt("Quality", 3);
        PlayerPrefs.SetInt("Control", 2);
        PlayerPrefs.SetInt("AutoGas", 1);
        Menu.ChangeStatus(1);
        Assert.Equal(new[] { false, false, true, false }, Menu.settingsPanel.qualityToggles.Select(t => t.isOn));
        Assert.Equal(new[] { false, true, true }, new[] { "Control1", "Control2", "AutoGas" }.Select(n => Find(n).GetComponent<Toggle>().isOn));

        Menu.QualityToggle(3);
        Assert.Equal(new[] { false, false, false, true }, Menu.settingsPanel.qualityToggles.Select(t => t.isOn));
        Assert.Equal(4, PlayerPrefs.GetInt("Quality", 0));
        Assert.Equal(3, QualitySettings.GetQualityLevel());
        Menu.SelectControl1();
        Assert.Equal(1, PlayerPrefs.GetInt("Control", 0));
        Menu.SelectControl2();
        Assert.Equal(2, PlayerPrefs.GetInt("Control", 0));
        Menu.AutoGas(false);
        Assert.Equal(0, PlayerPrefs.GetInt("AutoGas", -1));
        Menu.AutoGas(true);
        Assert.Equal(1, PlayerPrefs.GetInt("AutoGas", -1));
    }

    [Fact]
    public void ChooseACarUnlockedAtExactlyItsDistance()
    {
        // A distance of exactly 20000 opens car 2, and car 3's text shows progress toward 30000
        // (with two spaces, as the label is written).
        PlayerPrefs.SetInt("Distance", 20000);
        Load(0);
        Menu.ChangeStatus(2);
        Assert.Equal(new[] { "Open", "Open", "20000 /  30000" }, new[] { 1, 2, 3 }.Select(i => Find("Car" + i + "LockText").GetComponent<Text>().text));
        Assert.Equal(new[] { true, true, false }, new[] { 1, 2, 3 }.Select(i => Find("Car" + i).GetComponent<Button>().interactable));
        Assert.Equal(new[] { "Car3Lock" }, new[] { 1, 2, 3 }.Select(i => "Car" + i + "Lock").Where(Shown));

        // The call skips the button's interactable flag, so even a locked car is stored and the
        // map panel opens.
        Menu.SelectCar(3);
        Assert.Equal(3, PlayerPrefs.GetInt("Car", 0));
        Assert.Equal(new[] { "SelectMapPanel" }, panels.Where(Shown));
    }

    [Fact]
    public void ChooseAMapAndDrive()
    {
        // From a cleared start, map 1 shows "0 / 50000" (one space, unlike the car label) and
        // stays locked.
        Menu.ChangeStatus(3);
        Assert.Equal("0 / 50000", Find("Map1LockText").GetComponent<Text>().text);
        Assert.False(Find("Map1").GetComponent<Button>().interactable);
        Assert.True(Shown("Map1Lock"));

        // As with cars, a locked map can still be chosen by call; the video ad is printed before
        // the scene loads.
        Menu.SelectMap(1);
        Assert.Equal(1, PlayerPrefs.GetInt("Map", 0));
        Assert.Equal(new[] { "LoadingPanel" }, panels.Where(Shown));
        Assert.Contains("Ad shown: video", output.ToString());
        Frames(0);
        Assert.Equal("Game", FrameLoop.sceneName);
    }

    [Fact]
    public void MapUnlocksAtExactlyItsDistance()
    {
        // A stored distance of exactly 50000 is enough to open map 1.
        PlayerPrefs.SetInt("Distance", 50000);
        Load(0);
        Menu.ChangeStatus(3);
        Assert.Equal("Open", Find("Map1LockText").GetComponent<Text>().text);
        Assert.True(Find("Map1").GetComponent<Button>().interactable);
        Assert.False(Shown("Map1Lock"));
    }

    [Fact]
    public void Reset()
    {
        PlayerPrefs.SetInt("Distance", 5000);
        PlayerPrefs.SetInt("Car", 2);
        // After the reset brings the Menu scene back, RateNumber reads 1, the same as after a
        // first start from cleared prefs.
        Menu.ResetGame();
        Frames(0);
        Assert.Equal("Menu", FrameLoop.sceneName);
        Assert.False(PlayerPrefs.HasKey("Car"));
        Assert.Equal(0, PlayerPrefs.GetInt("Distance", -1));
        Assert.Equal(1, PlayerPrefs.GetInt("RateNumber", 0));
    }

    [Fact]
    public void RatePromptFromTheSecondStartUntilYes()
    {
        // On the first start no prompt shows, but the package and developer names are already
        // written to PlayerPrefs.
        Assert.False(Shown("RatePanel"));
        Assert.Equal("com.sample.drive", PlayerPrefs.GetString("packagename", ""));
        Assert.Equal("Sample Studio", PlayerPrefs.GetString("developername", ""));
        // The second start shows the prompt. After Yes it must stay hidden for the next 12 starts.
        Load(0);
        Assert.True(Shown("RatePanel"));
        Rate.ClickYes();
        Assert.False(Shown("RatePanel"));
        Assert.Contains("Open URL: market://details?id=com.sample.drive", output.ToString());
        for (int i = 0; i < 12; i++)
        {
            Load(0);
            Assert.False(Shown("RatePanel"));
        }
    }

    [Theory]
    [InlineData(false, 10)]
    [InlineData(true, 4)]
    public void RatePromptReturnsAfterNoOrLater(bool later, int count)
    {
        // This load makes a second start, where the prompt first shows.
        Load(0);
        if (later)
        {
            Rate.ClickRemindMeLater();
        }
        else
        {
            Rate.ClickNo();
        }
        // Starts are repeated with no prompt until RateNumber reaches count - 1, which is 9 after
        // No and 3 after Later; the next start must show the prompt.
        while (PlayerPrefs.GetInt("RateNumber", 0) < count - 1)
        {
            Load(0);
            Assert.False(Shown("RatePanel"));
        }
        Load(0);
        Assert.True(Shown("RatePanel"));
    }

    [Fact]
    public void ShareMoreGamesRateUs()
    {
        string[] expected =
        {
            "Share: Download this FREE game: \nhttps://play.google.com/store/apps/details?id=com.sample.drive",
            "Open URL: market://search?q=pub:Sample Studio",
            "Open URL: market://details?id=com.sample.drive"
        };
        Rate.Share();
        Rate.MoreGames();
        Rate.RateUs();
        // The whole output since the constructor is captured, so the equality below also proves
        // nothing else was printed at menu start.
        string menuOutput = output.ToString();
        StartGame(0, 0);
        // Output is cleared after the drive starts, so the game's three lines are compared on
        // their own against the same text.
        output.GetStringBuilder().Clear();
        Game.Share();
        Game.MoreGames();
        Game.RateUs();
        string printed = string.Join(Environment.NewLine, expected) + Environment.NewLine;
        Assert.Equal(printed, menuOutput);
        Assert.Equal(printed, output.ToString());
    }

    [Fact]
    public void StartADrive()
    {
        // Car index 1 is spawned as "Car1(Clone)" at one of map 0's spawn points. With default
        // prefs the arrow layout is used, and the game waits on the tap panel with time stopped.
        StartGame(1, 0);
        Assert.True(Shown("Map0"));
        Assert.False(Shown("Map1"));
        Assert.Equal("Car1(Clone)", Player.name);
        Assert.Contains(Player.transform.position, Game.firstMap.spawnPoints.Select(s => s.position));
        Assert.Equal(new[] { "ArrowControl" }, new[] { "ArrowControl", "ArrowControlAG", "TiltControl", "TiltControlAG" }.Where(Shown));
        Assert.True(Shown("TapToStartPanel"));
        Assert.Equal(0, Time.timeScale);
        Assert.True(Game.carSettings.GetBool("isOpen"));
        Assert.True(Game.otherSettings.GetBool("isOpen"));
        VehicleCameraController camera = Camera.main.GetComponent<VehicleCameraController>();
        Assert.Same(Player.transform, camera.target);
        Assert.Same(Player.transform.FindChild("DriverFrontPivot"), camera.targetFixedPosition);
    }

    [Theory]
    [InlineData(1, 1, "ArrowControlAG")]
    [InlineData(2, 0, "TiltControl")]
    [InlineData(2, 1, "TiltControlAG")]
    public void ControlLayouts(int control, int autoGas, string layout)
    {
        PlayerPrefs.SetInt("Control", control);
        PlayerPrefs.SetInt("AutoGas", autoGas);
        // Map index 1 uses secondMap, so the car spawns at one of its spawn points.
        StartGame(0, 1);
        Assert.Equal(new[] { layout }, new[] { "ArrowControl", "ArrowControlAG", "TiltControl", "TiltControlAG" }.Where(Shown));
        Assert.Contains(Player.transform.position, Game.secondMap.spawnPoints.Select(s => s.position));
    }

    [Fact]
    public void TapToStartAndResume()
    {
        StartGame(0, 0);
        Transform button = Find("CarSettingsButton").transform;
        Vector3 start = button.position;
        // The button is moved away first, so the check shows Resume puts it back at its starting
        // position.
        button.position = new Vector3(300, 0, 0);
        Game.Resume();
        Assert.Equal(start, button.position);
        Assert.Equal(new[] { "ControlPanel" }, new[] { "TapToStartPanel", "PausePanel", "TankPanel", "ControlPanel" }.Where(Shown));
        Assert.Equal(1, Time.timeScale);
        Assert.Equal(1, AudioListener.volume);
        // The settings panels close between 1.9 s and 2.1 s after resume: they are still open
        // after 114 frames and closed after 126.
        Frames(1.9f);
        Assert.True(Game.carSettings.GetBool("isOpen"));
        Frames(0.2f);
        Assert.False(Game.carSettings.GetBool("isOpen"));
        Assert.False(Game.otherSettings.GetBool("isOpen"));
    }

    [Fact]
    public void DriveCountsDistanceAndFuel()
    {
        PlayerPrefs.SetInt("Distance", 1000);
        StartGame(0, 0);
        Game.Resume();
        Player.GetComponent<Rigidbody>().velocity = new Vector3(0, 0, 10);
        // At 10 units a second for 5 s, the distance grows from 1000 by about 50, read with
        // thousands separators allowed. Fuel drops from about 150 by 5.
        Frames(5);
        Assert.InRange(int.Parse(Game.controlPanel.distanceText.text, NumberStyles.AllowThousands), 1049, 1051);
        Assert.InRange(Game.controlPanel.fuelSlider.value, 144, 145);
        Assert.True(string.IsNullOrEmpty(Game.controlPanel.countDownText.text));
        // After 148 s in all, the slider holds a whole number and the countdown reads between 1.5
        // and 3, with about 2 s of fuel left.
        Frames(143);
        Assert.Equal(Math.Floor(Game.controlPanel.fuelSlider.value), Game.controlPanel.fuelSlider.value);
        Assert.InRange(float.Parse(Game.controlPanel.countDownText.text), 1.5f, 3);
    }

    /// <summary>
    /// Drives at a speed until the fuel runs out, then forgets what was printed
    /// </summary>
    void DriveUntilOutOfFuel(float speed)
    {
        StartGame(0, 0);
        Game.Resume();
        Player.GetComponent<Rigidbody>().velocity = new Vector3(0, 0, speed);
        // 150.1 s runs just past a full tank. Clearing output means later checks see only what
        // follows.
        Frames(150.1f);
        output.GetStringBuilder().Clear();
    }

    [Fact]
    public void RunOutOfFuel()
    {
        DriveUntilOutOfFuel(2);
        Assert.False(Shown("ControlPanel"));
        Assert.True(Shown("OutOfFuelPanel"));
        // At 2 units a second for about 150 s, about 300 is saved as Distance.
        Assert.InRange(PlayerPrefs.GetInt("Distance", 0), 299, 300);
        Assert.Equal(0, Time.timeScale);
        Assert.Equal(0, AudioListener.volume);
    }

    /// <summary>
    /// Resumes after a refuel and returns the whole seconds of fuel
    /// </summary>
    static float FuelAfterResume()
    {
        // After a refuel the tank panel shows with an empty countdown; one frame after Resume, the
        // slider shows the new fuel.
        Assert.True(Shown("TankPanel"));
        Assert.False(Shown("OutOfFuelPanel"));
        Assert.Equal(string.Empty, Game.controlPanel.countDownText.text);
        Game.Resume();
        Frames(0);
        return Game.controlPanel.fuelSlider.value;
    }

    [Fact]
    public void Refuel()
    {
        // Speed 0 keeps the car in place. A plain refuel gives about 150, and a double refuel
        // after a watched rewarded ad gives about 250.
        DriveUntilOutOfFuel(0);
        Game.Refuel();
        Assert.Contains("Ad shown: video", output.ToString());
        Assert.InRange(FuelAfterResume(), 149, 150);
        Frames(150.1f);
        Game.DoubleFuel();
        Assert.Contains("Ad shown: rewardedVideo, Finished", output.ToString());
        Assert.InRange(FuelAfterResume(), 249, 250);
    }

    [Theory]
    [InlineData(false, ShowResult.Finished, false)]
    [InlineData(true, ShowResult.Skipped, true)]
    public void DoubleFuelWithoutAWatchedAdRefuels(bool ready, ShowResult result, bool interstitial)
    {
        // With ads not ready, no ad is shown at all. With a skipped rewarded ad, the video ad
        // still plays. Either way only a single tank is given.
        DriveUntilOutOfFuel(0);
        Advertisement.ready = ready;
        Advertisement.result = result;
        Game.DoubleFuel();
        Assert.InRange(FuelAfterResume(), 149, 150);
        Assert.Equal(interstitial, output.ToString().Contains("Ad shown: video"));
    }

    [Fact]
    public void Pause()
    {
        StartGame(0, 0);
        Game.Resume();
        Player.GetComponent<Rigidbody>().velocity = new Vector3(0, 0, 10);
        // One second at 10 units a second saves a distance of about 10 when paused.
        Frames(1);
        Game.PauseGame();
        Assert.True(Shown("PausePanel"));
        Assert.False(Shown("ControlPanel"));
        Assert.False(Game.otherSettings.GetBool("isOpen"));
        // The animator's ToString lists the triggers set, so this shows pausing fired toIdle on
        // the car settings.
        Assert.Contains("trigger toIdle", Game.carSettings.ToString());
        Assert.Equal(0, Time.timeScale);
        Assert.Equal(0, AudioListener.volume);
        Assert.InRange(PlayerPrefs.GetInt("Distance", 0), 9, 10);
        Game.Resume();
        Assert.False(Shown("PausePanel"));
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void BackToTheMenuUnlocks()
    {
        StartGame(0, 0);
        Game.Resume();
        // At 30000 units a second for 66 frames, the distance passes the 30000 that car 3 needs,
        // so it opens on return to the menu.
        Player.GetComponent<Rigidbody>().velocity = new Vector3(0, 0, 30000);
        Frames(1.1f);
        Game.PauseGame();
        output.GetStringBuilder().Clear();
        Game.BackToMenu();
        Assert.True(Shown("LoadingPanel"));
        Assert.Contains("Ad shown: video", output.ToString());
        Frames(0);
        Assert.Equal("Menu", FrameLoop.sceneName);
        Menu.ChangeStatus(2);
        Assert.Equal("Open", Find("Car3LockText").GetComponent<Text>().text);
    }

    [Fact]
    public void DrivingAids()
    {
        StartGame(0, 0);
        VehicleController vehicle = Player.GetComponent<VehicleController>();
        // The vehicle's ToString reports the three aid flags, so one string check covers all of
        // them.
        Game.ESP(true);
        Game.ABS(true);
        Game.TC(true);
        Assert.Equal("ESP True, ABS True, TC True", vehicle.ToString());
        Game.ESP(false);
        Game.ABS(false);
        Game.TC(false);
        Assert.Equal("ESP False, ABS False, TC False", vehicle.ToString());
    }

    [Fact]
    public void ChangeCamera()
    {
        StartGame(0, 0);
        VehicleCameraController camera = Camera.main.GetComponent<VehicleCameraController>();
        // Each call flips the camera mode, and the mode is read after a frame: Fixed shows
        // MovePanel and SmoothFollow hides it.
        Game.ChangeCamera();
        Assert.True(Shown("MovePanel"));
        Frames(0);
        Assert.Equal(VehicleCameraController.Mode.Fixed, camera.mode);
        Game.ChangeCamera();
        Assert.False(Shown("MovePanel"));
        Frames(0);
        Assert.Equal(VehicleCameraController.Mode.SmoothFollow, camera.mode);
    }

    [Fact]
    public void SettingsPanelsOpenAndClose()
    {
        StartGame(0, 0);
        // Both panels start open, so the first call closes each one and the second opens it again.
        Game.CarSettings();
        Game.OtherSettings();
        Assert.False(Game.carSettings.GetBool("isOpen"));
        Assert.False(Game.otherSettings.GetBool("isOpen"));
        Game.CarSettings();
        Game.OtherSettings();
        Assert.True(Game.carSettings.GetBool("isOpen"));
        Assert.True(Game.otherSettings.GetBool("isOpen"));
    }

    [Fact]
    public void RepairOnceEveryTwoSeconds()
    {
        StartGame(0, 0);
        Game.Resume();
        Rigidbody body = Player.GetComponent<Rigidbody>();
        body.transform.position = new Vector3(1, 2, 3);
        body.transform.rotation = Quaternion.Euler(30, 45, 90);
        body.velocity = new Vector3(0, 0, 5);
        // Repair keeps the 45° yaw, clears pitch and roll, lifts the car 1.6 (from 2 to 3.6) and
        // stops it.
        Game.Repair();
        Assert.Contains("Vehicle repaired", output.ToString());
        Assert.Equal(new Vector3(0, 45, 0), body.transform.localEulerAngles);
        Assert.Equal(new Vector3(1, 3.6f, 3), body.transform.position);
        Assert.Equal(Vector3.zero, body.velocity);

        Frames(1.9f);
        // A call 1.9 s after the last repair does nothing; at 2.1 s it lifts the car again, from
        // 3.6 to 5.2.
        Game.Repair();
        Assert.Equal(new Vector3(1, 3.6f, 3), body.transform.position);
        Frames(0.2f);
        Game.Repair();
        Assert.Equal(new Vector3(1, 5.2f, 3), body.transform.position);
    }
}
