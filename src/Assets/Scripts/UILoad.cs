/*
 * Loading screen: it loads MainScene asynchronously with activation held, eases a FairyGUI bar
 * toward the real progress each frame, and lets the scene activate once the shown value passes
 * 0.99.
 */
using FairyGUI; using UnityEngine; using UnityEngine.SceneManagement;

public class UILoad : MonoBehaviour {
    GComponent loadUI;
    GProgressBar pro_bar;
    float inrValue;
    bool IsShowSpreadView = false;
    float loadPro;
    AsyncOperation AsyncOp;
    // Start is called before the first frame update
    void Start()
    {
        loadUI = GetComponent<UIPanel>().ui;
        GRoot.inst.SetContentScaleFactor(720, 1280, UIContentScaler.ScreenMatchMode.MatchWidth);
        pro_bar = loadUI.GetChild( "pro_bar").asProgress;

        pro_bar.value = inrValue;
        // For the three listed resolutions, the bar's y is scaled by the screen's width/height
        // ratio.
        if ((Screen.width == 1668 && Screen.height == 2224) || (Screen.width == 2048 && Screen.height == 2732) || (Screen.width == 1536 && Screen.height == 2048))
        {
            pro_bar.y = pro_bar.y * Screen.width * 1.0f / Screen.height;
        }
       Debug.Log(Screen.height);

        StartLoad();
    }

    // Update is called once per frame
    void Update()
    {
        if(AsyncOp != null)
        {
            loadPro = AsyncOp.progress;
        }
        // Unity's progress stops at 0.9 while activation is held, so 0.9 counts as done.
        if(loadPro >= 0.9f)
        {
            loadPro = 1;
        }
        // Each frame closes a deltaTime share of the gap, about 1.7% at 60 fps, so the bar eases
        // in rather than jumping.
        inrValue = Mathf.Lerp(inrValue, loadPro, 1 * Time.deltaTime);
        if (inrValue > 0.99f)
        {
            inrValue = 1;

            AsyncOp.allowSceneActivation = true;
        }
        // The bar uses a 0 to 100 scale while inrValue runs from 0 to 1.
        pro_bar.value = inrValue * 100;


    }

    void StartLoad()
    {
        AsyncOp = SceneManager.LoadSceneAsync("MainScene");
        AsyncOp.allowSceneActivation = false;
    }
   
}
