/*
 * Queues short tip messages and shows them one at a time in the n4 group. SetShowText only appends
 * to showInfo. Update shows the first entry for ShowDelay seconds, removes it, then waits
 * ShowIntervalDelay seconds before showing the next, switching between the two phases on IsShow.
 */
using FairyGUI;
using System.Collections.Generic;
using UnityEngine;

public class UIWordTip : MonoBehaviour
{
    public static UIWordTip Instance;
    [SerializeField]
    public List<string> showInfo = new List<string>();
    private float ShowIntervalDelay = 0.1f;

    public float ShowDelay = 0.5f;
    private float ShowTime;
    private float ShowIntervalTime;
    bool IsShow;
    GComponent wordTip;
    GTextField text_word;
    GGroup n4;
    // Use this for initialization
    void Start()
    {
        Instance = this;
        GRoot.inst.SetContentScaleFactor(720, 1280, UIContentScaler.ScreenMatchMode.MatchWidthOrHeight);
        wordTip = GetComponent<UIPanel>().ui;
        text_word = wordTip.GetChild("text_word").asTextField;
        n4= wordTip.GetChild("n4").asGroup;
        n4.visible = false;
    }



    public void SetShowText(string info) 
    {
        showInfo.Add(info);
    }

    // Update is called once per frame
    void Update()
    {
        if (showInfo.Count>0)
        {
            if (IsShow)
            {
                // With ShowDelay at 0.5 and 60 frames a second, a tip stays up for about 30 frames
                // before it is removed from the queue.
                if (ShowTime>=0)
                {
                    ShowTime -= Time.deltaTime;
                    if (ShowTime<=0)
                    {
                        showInfo.RemoveAt(0);
                        ShowIntervalTime = ShowIntervalDelay;
                        n4.visible = false;
                        text_word.text = "";
                        IsShow = false;
                    }
                }
            }
            else 
            {
                // ShowIntervalTime starts at 0, so the first queued message appears on the next
                // Update; each later message waits the 0.1 second gap after the previous tip
                // hides.
                if (ShowIntervalTime>=0)
                {
                    ShowIntervalTime -= Time.deltaTime;
                    if (ShowIntervalTime<=0)
                    {
                        text_word.text = showInfo[0];
                        n4.visible = true;
                        ShowTime = ShowDelay;
                        IsShow = true;
                    }
                }
            }
        }
    }
}
