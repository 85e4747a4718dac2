/*
 * Plays named sound effects and background music through one AudioSource per name. Each source is
 * created lazily as a child of a persistent singleton GameObject, with its clip taken from
 * ResourcesManager. Clips must be loaded with ResourcesManager.AudioClipLoad before a name is
 * first played.
 */
using System.Collections.Generic;
using UnityEngine;

public class SoundManager : MonoBehaviour
{    // 單例引用

    protected static SoundManager _instance;

    // 屬性

    public static SoundManager Instance {

        get {

            
            if (_instance == null) {

             
                _instance = GameObject.FindObjectOfType<SoundManager>();

                if (_instance == null) {

                    GameObject s = new GameObject();

                  
                    _instance = s.AddComponent<SoundManager>();

                    s.name = _instance.GetType().ToString();

                }

            }

            return _instance;

        }

    }

        // 訪問器

    public static SoundManager getMe() {

        return Instance;
    }


    Dictionary<string, AudioSource> AudioSourceDic = new Dictionary<string, AudioSource>();

    protected virtual void Awake()
    {

        _instance = this;
        DontDestroyOnLoad(this);
    }

    public void PlayBG() {
        SetSound("bgm", 0.1f, true);
    }
    public void PlayButton() {
        SetSound("button");
    }
    /// <summary>
    /// 成功音
    /// </summary>
    public void PlayComplete() {
        SetSound("complete");
    }

    /// <summary>
    /// 跳躍音
    /// </summary>
    public void PlayJump() {
        SetSound("jump");
    }

    /// <summary>
    /// 加速音
    /// </summary>
    public void PlaySpeed() {
        SetSound("speed");
    }

    //停止音乐

    public void StopBG() {
        // Does nothing if background music was never started, since only PlayBG creates the "bgm"
        // source.
        if (AudioSourceDic.ContainsKey("bgm")) {
            AudioSourceDic["bgm"].Stop();
        }
    }

    /// <summary>
    /// 设置音乐参数
    /// </summary>
    /// <param name="name">Name.</param>
    /// <param name="volume">Volume.</param>
    /// <param name="bo">If set to <c>true</c> bo.</param>
    void SetSound(string name, float volume = 1.0f, bool bo = false) {
        if (AudioSourceDic == null) {
            AudioSourceDic = new Dictionary<string, AudioSource> ();
        }

        // Volume and loop are applied only when the source for a name is first created; later
        // calls replay that same source with its first settings.
        if (!AudioSourceDic.ContainsKey (name)) {

            GameObject g = new GameObject ();
            g.name = name;
            g.transform.SetParent (transform);
            AudioSource audio = g.AddComponent<AudioSource> ();
            AudioClip clip = ResourcesManager.getMe ().GetAudioClip (name);
            audio.clip = clip;
            audio.loop = bo;
            audio.playOnAwake = false;
            audio.volume = volume;
            AudioSourceDic.Add (name, audio);
        }

        // Play restarts a clip that is already playing, so rapid calls cut the previous sound off.
        AudioSourceDic[name].Play ();

    }
    /// <summary>
    ///手机震动功能 
    /// </summary>
    public void shock() {
        // Vibrates only in iOS player builds; other platforms ignore the call.
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            Handheld.Vibrate();
        }
    }
}
