/*
 * Boot sequence that survives scene loads. It loads the main game scene additively while a
 * separate 2-second timer hides one logo. Whichever of the two finishes second sees both flags set
 * and starts FadeOutLogo, so the fade starts once. The fade waits 2 seconds, plays the sting,
 * waits 1 second, switches the shell to the title screen, then after 0.25 seconds hides the splash
 * and logo and destroys the loader 5 seconds later.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Shell;
using static Shell.ShellPrefabs;
using Global;
using Holoville.HOTween;
using DarkTonic.MasterAudio;
using UnityEngine.SceneManagement;

public class Loader : MonoBehaviour
{
    public UISprite Splash;
    public UISprite MivoVelSplash;
    public UISprite TrustELogo;

    public AudioSource LogoStingAndVO;

    public Camera IntroCamera;

    public AnimatedTexture AnimatedSequence;

    private bool mivoVelLogoDone;
    private bool loadingDone;
    private tk2dSpriteAnimator titleSequenceAnimator;
    private PlaySoundResult result;
    private bool destroying;

    // Use this for initialization
    void Start()
    {
        DontDestroyOnLoad(this);

        StartCoroutine(HideMivoVelLogo());
        StartCoroutine(LoadLevelWithProgress("MainGameCleaned"));
    }

    IEnumerator LoadLevelWithProgress(string level)
    {
        AsyncOperation async = SceneManager.LoadSceneAsync(level, LoadSceneMode.Additive);
        async.allowSceneActivation = true;

        // Yields once per frame until the additive load completes.
        while (!async.isDone)
            yield return false;

        loadingDone = true;
        // Both coroutines set their own flag and then test both, so only the later one starts the
        // fade.
        if (mivoVelLogoDone && loadingDone)
            StartCoroutine(FadeOutLogo());
    }

    IEnumerator HideMivoVelLogo()
    {
        yield return new WaitForSeconds(2f);
        MivoVelSplash.gameObject.SetActive(false);
        mivoVelLogoDone = true;
        if (mivoVelLogoDone && loadingDone)
            StartCoroutine(FadeOutLogo());

    }

    IEnumerator DestroyMe()
    {
        yield return new WaitForSeconds(5f);
        Destroy(this.gameObject);
    }

    IEnumerator FadeOutLogo()
    {
        yield return new WaitForSeconds(2f);
        LogoStingAndVO.Play();
        yield return new WaitForSeconds(1f);
        ShellManager.Instance.ChangeScreen(ScreenPrefab.TitleScreen);
        yield return new WaitForSeconds(0.25f);
        Splash.gameObject.SetActive(false);
        TrustELogo.gameObject.SetActive(false);
        StartCoroutine(DestroyMe());
    }
}
