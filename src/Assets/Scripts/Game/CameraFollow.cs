/*
 * Drives the gameplay camera and the global vertex-warp shader settings. After
 * StartFollowingPlayer, LateUpdate eases the camera toward the target each frame, scaling angle,
 * height and forward follow speed from the player's run speed, and applies a frame-counted
 * horizontal shake on request. ChangeWarpSettings pushes preset curve and fade values into global
 * shader properties, which persist until something overwrites them. SetLevelBackground swaps sky
 * sprites, snow particles and the intro-area texture per level. Reset returns to the position from
 * SetStartingPosition and to the angle, distance and height captured in Start.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;

public class CameraFollow : MonoBehaviour
{
    /// <summary>
    /// Values 0 to 4 are preset ids that ChangeWarpSettings matches through casts; the integer
    /// constants below continue the same numbering.
    /// </summary>
    public enum ShaderWarpStyle
    {
        DefaultRight,
        HamsterWheel,
        ExtremeDown,
        MediumLeft,
        HardLeft,
    }

    private const int WarpWinter = 5;
    private const int WarpTurbo = 6;
    private const int WarpScreenshots = 7;

    /// <summary>
    /// Label of the last preset applied by ChangeWarpSettings.
    /// </summary>
    public string ShaderWarpNickname = string.Empty;
    private Vector3 shaderGoalWarp = new Vector3(0.0f, 0.0f, 0.0f);
    private Vector3 shaderCurrentWarp = new Vector3(0.0f, 0.0f, 0.0f);

    private float shaderGoalCurveStart = 25.0f;
    private float shaderCurrentCurveStart = 25.0f;

    /// <summary>
    /// Works with shakeCounter. While shake is set, each LateUpdate consumes one count, so shake
    /// length is measured in frames, not seconds.
    /// </summary>
    private bool shake;
    public Transform target;
    /// <summary>
    /// Supplies run speed, distance to ground and yaw. LateUpdate uses it without a null check, so
    /// it must be assigned whenever target is.
    /// </summary>
    public Game.Player.Locomotion locomotionTarget;
    public float angle = 15f;
    public float distance = 1.0f;
    public float height = 2.50f;
    Vector3 posCamera;
    Vector3 angleCam;
    public float FollowSpeedZ = 3f;
    
    public ParticleSystem SnowParticles;
    /// <summary>
    /// Set in Start to the most recently started instance, giving other code static access.
    /// </summary>
    public static CameraFollow instance;

    private Vector3 startingPosition;
    private Vector3 startingRotation;
    /// <summary>
    /// Packs angle, distance and height into x, y and z so Reset can restore them.
    /// </summary>
    private Vector3 defaultSettings;

    private Transform transformComponent;

    [HideInInspector]
    public bool CameraMovedToHard = false;

    [HideInInspector]
    public bool AllowDynamicCameraScaling = true;

    /// <summary>
    /// Pushed to the shader only by LateUpdate, and only while ChangeVertexShader is set.
    /// </summary>
    public float CurveStart = 0.02f;

    private int currentShaderWarp = 0;

    void Start()
    {
        transformComponent = transform;
        GetComponent<Camera>().backgroundColor = Singleton<Config>.Instance.FadeOutColor;
        instance = this;
        // Captured before the Winter preset and the distance write below, so Reset returns to the
        // inspector values.
        this.defaultSettings = new Vector3(this.angle, this.distance, this.height);

        GetComponent<Camera>().useOcclusionCulling = false;

        // Start always begins in the Winter preset.
        ChangeWarpSettings(WarpWinter);
        this.distance = 1.0f;
    }

    public GradientBackground GradientBg;
    public GameObject AuroraBackground;
    public UnityEngine.UI.Image Background;
    public UnityEngine.UI.Image TitleBackground;

    public MeshRenderer IntroArea;
    public Texture IntroAreaJungle;
    public Texture IntroAreaYeti;

    public DepthOfField DepthOfFieldEffect;

    public void SetLevelBackground(Global.Level level)
    {
        // Starting from the current sprite means a level with no case keeps its existing
        // background.
        Sprite bgImage = Background.sprite;

        switch (level)
        {
            case Global.Level.Snow:
                {
                    SnowParticles.gameObject.SetActive(true);
                    bgImage = Singleton<Global.PrefabData>.Instance.GetUnitySprite("auroraSkySlim");
                    IntroArea.material.mainTexture = IntroAreaYeti;
                }
                break;
            case Global.Level.Jungle:
                {
                    SnowParticles.gameObject.SetActive(false);
                    bgImage = Singleton<Global.PrefabData>.Instance.GetUnitySprite("jungleSkySlim");
                    IntroArea.material.mainTexture = IntroAreaJungle;
                }
                break;
            case Global.Level.Candy:
                {
                    SnowParticles.gameObject.SetActive(false);
                    bgImage = Singleton<Global.PrefabData>.Instance.GetUnitySprite("candySkySlim");
                    // Candy reuses the Yeti intro texture.
                    IntroArea.material.mainTexture = IntroAreaYeti;
                }
                break;
        }
        

        Background.sprite = bgImage;
        TitleBackground.sprite = bgImage;
    }

    public void ChangeSettingsToGameStart()
    {
    }

    public void ChangeSettingsToGameHard()
    {
    }

    /// <summary>
    /// Sets goal and current together so no transition between them is left pending.
    /// </summary>
    private void SetDefaultWarp(Vector3 warp, float curveStart)
    {
        this.shaderGoalWarp = warp;
        this.shaderGoalCurveStart = curveStart;

        this.shaderCurrentWarp = warp;
        this.shaderCurrentCurveStart = curveStart;
    }

    public void SetStartingPosition(Vector3 position, Vector3 eulerAngles)
    {
        startingPosition = position;
        startingRotation = eulerAngles;

    }

    public void ClearOutViewToPlayer(Vector3 targetPosition)
    {
    }

    bool allowUpdate = false;

    /// <summary>
    /// Until this is called, LateUpdate does nothing beyond the optional shader push.
    /// </summary>
    public void StartFollowingPlayer()
    {
        this.allowUpdate = true;
    }

    public void StopFollowingPlayer()
    {
        this.allowUpdate = false;
    }

    IEnumerator PrintPlayerRunSpeed()
    {
        // Logs every two seconds by restarting itself, and keeps running until this object's
        // coroutines are stopped.
        yield return new WaitForSeconds(2.0f);
        Debug.Log("RunSpeed[ " + this.locomotionTarget.runningSpeed + " ]");
        StartCoroutine(this.PrintPlayerRunSpeed());
    }

    public Vector4 ShaderMod;
    public bool ChangeVertexShader = false;
    void LateUpdate()
    {
        // Runs before the allowUpdate check, so inspector values override a preset even while the
        // camera is not following. It overwrites whatever ChangeWarpSettings set, every frame.
        if (this.ChangeVertexShader)
        {
            Shader.SetGlobalFloat("_CurveStartDistance", this.CurveStart);
            Shader.SetGlobalVector("_QOffset", ShaderMod);
        }

        if (!this.allowUpdate)
        {
            return;
        }

        if (target != null)
        {
            if (AllowDynamicCameraScaling)
            {
                // Mathf.Lerp clamps t to 0..1. At maximum speed damper is 0, giving angle 20,
                // height 11 and follow speed 6.3; at 24 or more below maximum it gives 10, 5 and
                // 4.4. For example, 12 below maximum gives 0.5, so angle 15, height 8 and speed
                // 5.35. These writes also replace what Reset restored.
                float damper = ((Config.PlayerMaximumRunSpeed - this.locomotionTarget.runningSpeed) / 24.0f);
                this.angle = Mathf.Lerp(20f, 10f, damper);
                this.height = Mathf.Lerp(11f, 5f, damper);
                this.FollowSpeedZ = Mathf.Lerp(6.30f, 4.40f, damper);
            }

            // Each axis uses exponential smoothing: rate times deltaTime is the share of the gap
            // closed this frame, so at 60 fps x closes about 8% per frame.
            posCamera.x = Mathf.Lerp(posCamera.x, target.position.x, 5f * Time.deltaTime);

            // On the ground t is 0 and the vertical follow rate is 3. At about 3.3 units or more
            // above ground it drops to 1, so jumps lift the camera more slowly.
            float newSpeed = Mathf.Lerp(3f, 1f, locomotionTarget.GetDistanceToGround() * 0.30f);
            posCamera.y = Mathf.Lerp(posCamera.y, target.position.y + height, newSpeed * Time.deltaTime);
            // Camera z sits distance units beyond the target and is approached at the speed-scaled
            // FollowSpeedZ.
            posCamera.z = Mathf.Lerp(posCamera.z, target.position.z + distance, FollowSpeedZ * Time.deltaTime);
            transformComponent.position = posCamera;
            angleCam.x = Mathf.Lerp(angleCam.x, angle, 10f * Time.deltaTime);
            // Yaw copies the player's yaw with a fixed 3 degree offset, and roll keeps its current
            // value.
            angleCam.y = locomotionTarget.transform.eulerAngles.y - 3.0f;
            angleCam.z = transformComponent.eulerAngles.z;

            transformComponent.eulerAngles = angleCam;

            if (shake)
            {
                Vector3 temp = transformComponent.position;

                if (shakeCounter > 0f)
                {
                    shakeCounter -= 1f;
                    // Range(-0.1, 0.2) is skewed right, so the shake drifts on average 0.05 units
                    // toward positive x. It is added after the smoothed position, so posCamera
                    // itself stays unshaken.
                    temp.x = transformComponent.position.x + UnityEngine.Random.Range(-0.1f, 0.2f);
                    GetComponent<Camera>().transform.position = temp;
                }
                else
                {
                    shake = false;
                }
            }
        }
    }
    /// <summary>
    /// Defaults to 40 frames; ActiveShake and ShakeForLanding overwrite it.
    /// </summary>
    private float shakeCounter = 40.0f;

    /// <summary>
    /// Copies startingPosition into the smoothed position, so following restarts from there instead
    /// of easing across from the last run; call SetStartingPosition first. Unity also calls a
    /// method with this name in the editor when the component is added or reset.
    /// </summary>
    public void Reset()
    {
        shake = false;
        posCamera.x = startingPosition.x;
        posCamera.y = startingPosition.y;
        posCamera.z = startingPosition.z;
        angle = defaultSettings.x;
        distance = defaultSettings.y;
        height = defaultSettings.z;
    }

    public void ActiveShake()
    {
        shakeCounter = 40f;
        shake = true;
    }

    public void ShakeForLanding()
    {
        shakeCounter = 7.0f;
        shake = true;
    }


    /// <summary>
    /// Values with no matching case do nothing. Presets write different subsets of globals: only
    /// some set _ColorFadeFalloff, _FadeOutColor or _FadeStartDistance. The rest keep whatever an
    /// earlier preset or ResetShaderToEditorSettings left, so the visible result depends on call
    /// order.
    /// </summary>
    public void ChangeWarpSettings(int value)
    {
        // Read up front but used only by the presets that write _FadeOutColor.
        Color bgColor = Singleton<Config>.Instance.FadeOutColor;
        switch (value)
        {
            case (int)ShaderWarpStyle.DefaultRight:
                {
                    ShaderWarpNickname = "DefaultRight";
                    Vector3 newWarp = new Vector3(1.50f, 3.00f, 3.00f);
                    // Only this preset and Screenshots record their offset as the goal warp.
                    shaderGoalWarp = newWarp;
                    Shader.SetGlobalFloat("_CurveStartDistance", 0.02f);
                    // Every preset sets the fourth _QOffset component to 0.
                    Shader.SetGlobalVector("_QOffset", new Vector4(newWarp.x, newWarp.y, newWarp.z, 0f));
                }
                break;
            case (int)ShaderWarpStyle.HamsterWheel:
                {
                    ShaderWarpNickname = "HamsterWheel";
                    Vector3 newWarp = new Vector3(-0.30f, 1.00f, 1.00f);
                    Shader.SetGlobalFloat("_CurveStartDistance", 0.02f);
                    Shader.SetGlobalVector("_QOffset", new Vector4(newWarp.x, newWarp.y, newWarp.z, 0f));
                }
                break;
            case (int)ShaderWarpStyle.ExtremeDown:
                {
                    ShaderWarpNickname = "XTremeDown";
                    Vector3 newWarp = new Vector3(-2.00f, 0.20f, 0.00f);
                    Shader.SetGlobalFloat("_CurveStartDistance", 30.0f);
                    Shader.SetGlobalVector("_QOffset", new Vector4(newWarp.x, newWarp.y, newWarp.z, 0f));
                }
                break;
            case (int)ShaderWarpStyle.MediumLeft:
                {
                    ShaderWarpNickname = "MediumLeft";
                    Vector3 newWarp = new Vector3(-0.20f, 0.01f, 0.00f);
                    Shader.SetGlobalFloat("_CurveStartDistance", 25.0f);
                    Shader.SetGlobalVector("_QOffset", new Vector4(newWarp.x, newWarp.y, newWarp.z, 0f));
                    Shader.SetGlobalFloat("_ColorFadeFalloff", 0.03f);
                }
                break;
            case (int)ShaderWarpStyle.HardLeft:
                {
                    ShaderWarpNickname = "HardLeft";
                    Vector3 newWarp = new Vector3(-3.00f, 0.03f, 2.00f);
                    Shader.SetGlobalFloat("_CurveStartDistance", 0.02f);
                    Shader.SetGlobalVector("_QOffset", new Vector4(newWarp.x, newWarp.y, newWarp.z, 0f));
                    Shader.SetGlobalFloat("_ColorFadeFalloff", 0.03f);
                    Shader.SetGlobalVector("_FadeOutColor", new Vector4(bgColor.r, bgColor.g, bgColor.b, bgColor.a));
                    Shader.SetGlobalFloat("_FadeStartDistance", 8.0f);
                }
                break;
            case WarpWinter:
                {   
                    ShaderWarpNickname = "Winter";
                    Vector3 newWarp = new Vector3(-75.90f, -22.83f, 0.00f);

                    Shader.SetGlobalFloat("_CurveStartDistance", 0.005f);
                    Shader.SetGlobalVector("_QOffset", new Vector4(newWarp.x, newWarp.y, newWarp.z, 0f));
                }
                break;
            case WarpTurbo:
                {
                    ShaderWarpNickname = "Turbo (Buggy)";
                    Vector3 newWarp = new Vector3(-0.02f, 0.00f, -8f);

                    Shader.SetGlobalFloat("_CurveStartDistance", 10.0f);
                    Shader.SetGlobalVector("_QOffset", new Vector4(newWarp.x, newWarp.y, newWarp.z, 0f));
                    Shader.SetGlobalFloat("_ColorFadeFalloff", 0.03f);
                    Shader.SetGlobalVector("_FadeOutColor", new Vector4(bgColor.r, bgColor.g, bgColor.b, bgColor.a));
                    Shader.SetGlobalFloat("_FadeStartDistance", 12f);
                }
                break;
            case WarpScreenshots:
                {
                    ShaderWarpNickname = "Screenshots";
                    Vector3 newWarp = new Vector3(1.50f, -1.00f, 3.00f);
                    shaderGoalWarp = newWarp;
                    Shader.SetGlobalFloat("_CurveStartDistance", 0.02f);
                    Shader.SetGlobalVector("_QOffset", new Vector4(newWarp.x, newWarp.y, newWarp.z, 0f));

                }
                break;
        }
    }

    /// <summary>
    /// Zeroes the offset, moves the curve start out to 1000, and resets falloff and fade start.
    /// _FadeOutColor is left as it was.
    /// </summary>
    public void ResetShaderToEditorSettings()
    {
        Vector3 newWarp = new Vector3(0f, 0f, 0f);
        Shader.SetGlobalVector("_QOffset", new Vector4(newWarp.x, newWarp.y, newWarp.z, 0f));
        Shader.SetGlobalFloat("_ColorFadeFalloff", 0.03f);
        Shader.SetGlobalFloat("_CurveStartDistance", 1000f);
        Shader.SetGlobalFloat("_FadeStartDistance", 8f);
    }
}
