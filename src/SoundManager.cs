/*
 * Plays looping background music on one AudioSource and one-shot effects on another, so effects
 * sound over the music without stopping it. Start begins the home music, and switching tracks
 * replaces the clip and restarts playback.
 */
using UnityEngine;

//背景音乐和音效
public class SoundManager : MonoBehaviour
{
    public AudioSource bgmsource;
    public AudioSource soundsource;

    public AudioClip bgm;
    public AudioClip bgm_game;
    public AudioClip find;
    public AudioClip error;
    public AudioClip tips;
    public AudioClip addtime;
    public AudioClip success;
    public AudioClip lose;

    // Start is called before the first frame update
    void Start()
    {
        Audio_BGM();
    }

    //主页音乐
    public void Audio_BGM()
    {
        PlayBGM(bgm);
    }

    //游戏中音乐
    public void Audio_BGMGame()
    {
        PlayBGM(bgm_game);
    }

    /// <summary>
    /// loop is set every time, so each track repeats until Audio_StopBGM or the next PlayBGM call.
    /// </summary>
    void PlayBGM(AudioClip clip)
    {
        bgmsource.clip = clip;
        bgmsource.loop = true;
        bgmsource.Play();
    }

    public void Audio_StopBGM()
    {
        bgmsource.Stop();
    }

    public void Audio_Find()
    {
        // PlayOneShot leaves soundsource.clip unchanged, so several effects can overlap.
        soundsource.PlayOneShot(find);
    }

    public void Audio_Error()
    {
        soundsource.PlayOneShot(error);
    }

    public void Audio_Tips()
    {
        soundsource.PlayOneShot(tips);
    }

    public void Audio_Addtime()
    {
        soundsource.PlayOneShot(addtime);
    }

    public void Audio_Success()
    {
        soundsource.PlayOneShot(success);
    }

    public void Audio_Lose()
    {
        soundsource.PlayOneShot(lose);
    }
}
