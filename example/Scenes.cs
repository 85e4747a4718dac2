using FairyGUI;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// The game's scenes, built in code with the objects and inspector fields the scripts expect.
static class Scenes
{
    /// <summary>
    /// These names are what LoadScene and the scene command accept.
    /// </summary>
    internal static void Register()
    {
        SceneManager.scenes["Boot"] = Boot;
        SceneManager.scenes["MainScene"] = MainScene;
        SceneManager.scenes["Tools"] = Tools;
    }

    // The loading screen; UILoad opens MainScene itself.
    static void Boot()
    {
        // The UIPanel is added before the script, so it is already on the object when the script
        // is added.
        Panel<UILoad>("UILoad");
        new GameObject("GameManager").AddComponent<GameManager>();
        new GameObject("UnityToAndroid").AddComponent<UnityToAndroid>();
    }

    static void MainScene()
    {
        GameObject cameraObject = new GameObject("Main Camera");
        Camera camera = cameraObject.AddComponent<Camera>();
        cameraObject.AddComponent<CameraManager>();
        GameController controller = new GameObject("GameController").AddComponent<GameController>();
        // These fields are filled in here as an inspector would fill them.
        controller.MainCamera = camera;
        controller.GBBuild = new GameObject("GBBuild");
        // Each stage sits at its own x, 100 and 110, apart from each other and from the course.
        controller.UIpifu = Stage("UIpifu", 100);
        controller.UIshiyong = Stage("UIshiyong", 110);
        Panel<UIMain>("UIMain");
        Panel<UIResult>("UIResult");
        Panel<UISkin>("UISkin");
        Panel<UIShiYong>("UIShiYong");
        Panel<UIWordTip>("UIWordTip");
    }

    // The components no game scene holds: the level-design helper on a road piece, the physics prototype
    // runner on a role over the start plane, and the Android test canvas.
    static void Tools()
    {
        ResourcesManager resources = ResourcesManager.getMe();
        // ChildPosEditor looks up "Blocks" and "Props" under this object when it starts, so the
        // prefab must have both.
        GameObject road = Object.Instantiate(resources.GetPrefabs("road_gap"));
        // role is assigned right after AddComponent, which is before Start runs, so Start already
        // sees it.
        road.AddComponent<ChildPosEditor>().role = resources.GetRolePrefabs(1);
        Object.Instantiate(resources.GetPrefabs("startPlane")).transform.position = new Vector3(20, 0, 0);
        GameObject runner = Object.Instantiate(resources.GetRolePrefabs(1));
        // The runner is placed 9.9 above the start plane, which sits at (20, 0, 0).
        runner.transform.position = new Vector3(20, 9.9f, -1);
        runner.AddComponent<RoleController>();
        CanvasController canvas = new GameObject("Canvas").AddComponent<CanvasController>();
        canvas.button = new GameObject("Button").AddComponent<Button>();
        canvas.text = new GameObject("Text").AddComponent<Text>();
        canvas.button.transform.SetParent(canvas.transform);
        canvas.text.transform.SetParent(canvas.transform);
    }

    static void Panel<T>(string view) where T : MonoBehaviour, new()
    {
        GameObject go = new GameObject(view);
        UIPanel panel = go.AddComponent<UIPanel>();
        panel.packageName = "main";
        panel.componentName = view;
        go.AddComponent<T>();
    }

    // Where a menu shows a role, away from the course; hidden until a menu opens it.
    static GameObject Stage(string name, float x)
    {
        GameObject go = new GameObject(name);
        go.transform.position = new Vector3(x, 0, 0);
        // The stage is inactive until a menu activates it.
        go.SetActive(false);
        return go;
    }
}
