using UnityEngine;
using UnityEngine.UI;

public class CanvasController : MonoBehaviour
{
    public Button button;
    public Text text;

    // Start is called before the first frame update
    void Start()
    {
        button.onClick.AddListener(ButtonFun);
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void ButtonFun() {
        // Asks the Android side for a rewarded video. The callback updates the text whatever bool
        // it receives.
        UnityToAndroid.GetMe().showRewardVideoAd(CallBack);
        text.text = "unity显示";
    }

    public void CallBack(bool bo) {
        text.text = "Android返回unity显示";
    }

}
