// The host's part: the contents of the Menu and Game scenes, built as objects with only the fields the scripts
// read, in place of Unity's scene files.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using EVP;

/// <summary>
/// Builds the two scenes in build order: Menu is 0, Game is 1.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// The scenes in build order with what builds each
    /// </summary>
    public static readonly (string, Action)[] buildOrder = { ("Menu", Menu), ("Game", Game) };

    /// <summary>
    /// The Menu scene: its panels, the MenuManager and the RateDialog
    /// </summary>
    static void Menu()
    {
        GameObject canvas = Add("Canvas", null);
        MenuManager menu = Add("MenuManager", null).AddComponent<MenuManager>();
        menu.mainPanel = new MenuManager.MainPanel { mainPanelprefab = Add("MainPanel", canvas) };
        menu.exitPanel = Add("ExitPanel", canvas);
        menu.exitPanel.SetActive(false);

        GameObject settings = Add("SettingsPanel", canvas);
        menu.settingsPanel = new MenuManager.SettingsPanel
        {
            settingPanelPrefab = settings,
            qualityToggles = Enumerable.Range(0, 4).Select(i => Add("Quality" + i, settings).AddComponent<Toggle>()).ToArray(),
            control1 = Add("Control1", settings).AddComponent<Toggle>(),
            control2 = Add("Control2", settings).AddComponent<Toggle>(),
            autoGas = Add("AutoGas", settings).AddComponent<Toggle>()
        };

        GameObject cars = Add("SelectCarPanel", canvas);
        menu.selectCarPanel = new MenuManager.SelectCarPanel
        {
            selectCarPanelprefab = cars,
            car1 = Add("Car1", cars),
            car2 = Add("Car2", cars),
            car3 = Add("Car3", cars)
        };
        menu.selectCarPanel.car1Lock = LockOf(menu.selectCarPanel.car1, out menu.selectCarPanel.car1LockText);
        menu.selectCarPanel.car2Lock = LockOf(menu.selectCarPanel.car2, out menu.selectCarPanel.car2LockText);
        menu.selectCarPanel.car3Lock = LockOf(menu.selectCarPanel.car3, out menu.selectCarPanel.car3LockText);

        GameObject maps = Add("SelectMapPanel", canvas);
        menu.selectMapPanel = new MenuManager.SelectMapPanel { selectMapPanelprefab = maps, map1 = Add("Map1", maps) };
        menu.selectMapPanel.map1Lock = LockOf(menu.selectMapPanel.map1, out menu.selectMapPanel.map1LockText);
        menu.loadingPanel = Add("LoadingPanel", canvas);

        RateDialog rateDialog = Add("RateDialog", null).AddComponent<RateDialog>();
        rateDialog.packageName = "com.sample.drive";
        rateDialog.developerName = "Sample Studio";
        rateDialog.RatePanel = Add("RatePanel", canvas);
    }

    /// <summary>
    /// Makes a button its lock object and lock text
    /// </summary>
    static GameObject LockOf(GameObject button, out Text lockText)
    {
        button.AddComponent<Button>();
        lockText = Add(button.name + "LockText", button).AddComponent<Text>();
        return Add(button.name + "Lock", button);
    }

    /// <summary>
    /// The Game scene: the GameManager, its panels, two maps, the car prefabs and the camera
    /// </summary>
    static void Game()
    {
        GameManager game = Add("GameManager", null).AddComponent<GameManager>();
        GameObject canvas = Add("Canvas", null);
        GameObject controls = Add("ControlPanel", canvas);
        game.controlPanel = new GameManager.ControlPanel
        {
            controlPanelPrefab = controls,
            arrowControl = Add("ArrowControl", controls),
            arrowControlAG = Add("ArrowControlAG", controls),
            tiltControl = Add("TiltControl", controls),
            tiltControlAG = Add("TiltControlAG", controls),
            distanceText = Add("DistanceText", controls).AddComponent<Text>(),
            fuelSlider = Add("FuelSlider", controls).AddComponent<Slider>(),
            countDownText = Add("CountDownText", controls).AddComponent<Text>(),
            movePanel = Add("MovePanel", controls)
        };
        game.controlPanel.movePanel.SetActive(false);
        game.pausePanel = new GameManager.PausePanel { pausePanelPrefab = Add("PausePanel", canvas) };
        game.outOfFuelPanel = new GameManager.OutOfFuelPanel { outOfFuelPanelPrefab = Add("OutOfFuelPanel", canvas) };
        game.tankPanel = new GameManager.SuccessedTankPanel { tankPanelPrefab = Add("TankPanel", canvas) };
        game.loadingPanel = Add("LoadingPanel", canvas);
        game.tapToStartPanel = Add("TapToStartPanel", canvas);
        game.carSettings = Add("CarSettings", canvas).AddComponent<Animator>();
        game.otherSettings = Add("OtherSettings", canvas).AddComponent<Animator>();
        game.canvasController = canvas.AddComponent<CanvasController>();
        game.canvasController.settingsButtons = new[] { Add("CarSettingsButton", canvas).transform, Add("OtherSettingsButton", canvas).transform };

        GameObject firstMap = Add("Map0", null);
        game.firstMap = new GameManager.FirstMap { firstMapPrefab = firstMap, spawnPoints = SpawnPoints(firstMap, 0) };
        GameObject secondMap = Add("Map1", null);
        game.secondMap = new GameManager.SecondMap { secondMapPrefab = secondMap, spawnPoints = SpawnPoints(secondMap, 1000) };

        // The car prefabs stay under an inactive parent so that only the spawned car is found by its tag.
        GameObject prefabs = Add("Prefabs", null);
        prefabs.SetActive(false);
        game.carPrefabs = Enumerable.Range(0, 4).Select(i => Car("Car" + i, prefabs)).ToArray();

        GameObject camera = Add("MainCamera", null);
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        camera.AddComponent<VehicleCameraController>();
    }

    /// <summary>
    /// Four spawn points on a map, a row of them at a distance from the origin
    /// </summary>
    static Transform[] SpawnPoints(GameObject map, float distance)
    {
        return Enumerable.Range(0, 4).Select(i =>
        {
            Transform spawnPoint = Add(map.name + "Spawn" + i, map).transform;
            spawnPoint.position = new Vector3(10 * i, 0, distance);
            spawnPoint.rotation = Quaternion.Euler(0, 90 * i, 0);
            return spawnPoint;
        }).ToArray();
    }

    /// <summary>
    /// A car prefab tagged Player, with its body, controller, damage and driver pivot
    /// </summary>
    static GameObject Car(string name, GameObject parent)
    {
        GameObject car = Add(name, parent);
        car.tag = "Player";
        car.AddComponent<Rigidbody>();
        car.AddComponent<VehicleController>();
        car.AddComponent<VehicleDamage>();
        Add("DriverFrontPivot", car);
        return car;
    }

    /// <summary>
    /// Makes an object under a parent, or at the root when the parent is null
    /// </summary>
    static GameObject Add(string name, GameObject parent)
    {
        GameObject gameObject = new GameObject(name);
        gameObject.transform.parent = parent?.transform;
        return gameObject;
    }
}
