using System.Collections.Generic;
using Game.Player;
using Global;
using Metagame;
using Shell;
using UnityEngine;

namespace SkateUniverse.Host
{
    /// <summary>
    /// The two scenes, built as Unity would load them: each object's inspector fields are set before its Awake.
    /// Models and art are blank placeholders.
    /// </summary>
    public partial class GameHost
    {
        private const string HeadPath = "master/gameAssets_GRP/bindRoot_JNT/bindSpine_1_JNT/bindSpine_2_JNT/bindSpine_3_JNT/bindNeck_JNT/bindHead_JNT/";
        private const string BoardPath = "master1/MSR1_CON/edgePivot01_CON/edgePivot02_CON/MoveScaleRotate_CON/centerPivot_CON/";

        // name, layer, collider size, collider centre y (track pieces of ObjectFactory's list): ground on 18, ramps on 17,
        // pickups on 15, the layer Locomotion's ground and side casts leave out
        private static readonly (string name, int layer, Vector3 size, float centerY)[] TrackPieces =
        {
            ("TrackGround", 18, new Vector3(1f, 1f, 1f), -0.5f),
            ("Pizza", 15, new Vector3(0.8f, 0.8f, 0.8f), 1f),
            ("WinterGoldfish", 15, new Vector3(0.8f, 0.8f, 0.8f), 1f),
            ("LongBlock1x", 0, new Vector3(2f, 2.5f, 2f), 1.25f),
            ("WinterBlock1x", 0, new Vector3(2f, 2.5f, 2f), 1.25f),
            ("DuckObstacleMiddle", 0, new Vector3(2.5f, 2f, 1f), 2.5f),
            ("Ramp1x", 17, new Vector3(2.5f, 1f, 3f), 0.5f),
            ("WinterRamp1x", 17, new Vector3(2.5f, 1f, 3f), 0.5f),
            ("LeafPlant1x", 0, new Vector3(1f, 2f, 1f), 1f),
            ("GumdropOrange", 0, new Vector3(1f, 2f, 1f), 1f),
            ("GumdropRed", 0, new Vector3(1f, 2f, 1f), 1f),
            ("GumdropBlue", 0, new Vector3(1f, 2f, 1f), 1f),
            ("WinterFirTree2x", 0, new Vector3(1f, 2f, 1f), 1f),
        };

        private void BuildLoaderScene()
        {
            GameObject loaderObject = Inactive("Loader", null);
            Loader loader = loaderObject.AddComponent<Loader>();
            loader.Splash = Child(loaderObject, "Splash").AddComponent<UISprite>();
            loader.MivoVelSplash = Child(loaderObject, "MivoVelSplash").AddComponent<UISprite>();
            loader.TrustELogo = Child(loaderObject, "TrustELogo").AddComponent<UISprite>();
            loader.LogoStingAndVO = loaderObject.AddComponent<AudioSource>();
            loader.IntroCamera = Child(loaderObject, "IntroCamera").AddComponent<Camera>();

            GameObject sequence = Child(loaderObject, "LaunchAnimation");
            Renderer(sequence);
            loader.AnimatedSequence = sequence.AddComponent<AnimatedTexture>();
            loader.AnimatedSequence.m_animationSequence = new List<Texture>();
            for (int i = 0; i < 3; i++)
            {
                loader.AnimatedSequence.m_animationSequence.Add(Texture("LaunchAnimationSequence_0" + i));
            }
            loaderObject.SetActive(true);

            new GameObject("IntroScreen").AddComponent<IntroScreen>();
        }

        private void BuildMainScene()
        {
            new GameObject("InternetReachabilityVerifier").AddComponent<InternetReachabilityVerifier>();

            GameObject emailObject = Inactive("SalesforceEmail", null);
            SalesforceEmail email = emailObject.AddComponent<SalesforceEmail>();
            email.clientId = ClientId;
            email.clientSecret = ClientSecret;
            email.emailKey = EmailKey;
            email.hostEndpoint = Email.BaseUrl;
            email.authEndpoint = Email.BaseUrl;
            emailObject.SetActive(true);

            new GameObject("GoogleAnalytics").AddComponent<GoogleAnalytics>();

            GameObject cameraObject = Inactive("Main Camera", null);
            cameraObject.transform.position = new Vector3(0f, 3f, 3f);
            cameraObject.AddComponent<Camera>();
            CameraFollow follow = cameraObject.AddComponent<CameraFollow>();
            follow.SnowParticles = Child(cameraObject, "SnowParticles").AddComponent<ParticleSystem>();
            follow.DepthOfFieldEffect = cameraObject.AddComponent<DepthOfField>();
            follow.GradientBg = cameraObject.AddComponent<GradientBackground>();
            follow.AuroraBackground = Child(cameraObject, "AuroraBackground");
            follow.Background = Child(cameraObject, "Background").AddComponent<UnityEngine.UI.Image>();
            follow.TitleBackground = Child(cameraObject, "TitleBackground").AddComponent<UnityEngine.UI.Image>();
            follow.IntroArea = Renderer(new GameObject("IntroArea"));
            follow.IntroAreaJungle = Texture("introAreaJungle");
            follow.IntroAreaYeti = Texture("introAreaYeti");
            cameraObject.SetActive(true);

            GameObject start = new GameObject("PlayerStartPosition");
            start.transform.position = new Vector3(0f, 0.05f, 0f);

            GameObject runnerObject = Inactive("EndlessRunner", null);
            runnerObject.AddComponent<ShellPrefabs>();
            runnerObject.AddComponent<ShellAnimationHelper>();
            ObjectFactory factory = runnerObject.AddComponent<ObjectFactory>();
            factory.ObjectPrefabs = BuildTrackPieces();
            factory.SharedAssetForTextureSwap = factory.ObjectPrefabs[0].gameObject;
            factory.JungleTexture = Texture("jungleTrack_diff");
            factory.CandyTexture = Texture("candyTrack_diff");
            factory.SnowTexture = Texture("snowTrack_diff");
            runnerObject.AddComponent<PrefabData>();
            runnerObject.AddComponent<Config>().FadeOutColor = new Color(0.55f, 0.8f, 0.95f, 1f);
            runnerObject.AddComponent<SkateUniverseAnalytics>();
            EndlessRunner runner = runnerObject.AddComponent<EndlessRunner>();
            runner.PlayerStartPosition = start;
            runner.ActualPlayer = BuildCharacter();
            runner.FollowCamera = follow;
            runner.AuroraBackground = follow.AuroraBackground;
            runnerObject.SetActive(true);

            GameManager = (Game.GameManager)ShellManager.Instance.gameManager;
            GameManager.OnGameStateEntered += (sender, args) => State = ((GameState)((GameEventArgs)args).State).ToString();
        }

        private GameObject BuildCharacter()
        {
            GameObject character = new GameObject("Chuck");
            character.AddComponent<Animator>();
            character.AddComponent<Animation>();
            Child(character, "PizzaBurst").AddComponent<tk2dSpriteAnimator>();
            Child(character, "CrashSprite").AddComponent<tk2dSpriteAnimator>();
            foreach (string path in new[] { "master/gameAssets_GRP/helmPads", "master/gameAssets_GRP/horn", "master/gameAssets_GRP/mohawk",
                "master1/geometry_GRP/skateboard", "master1/geometry_GRP/truck_front", "master1/geometry_GRP/truck_rear",
                "master1/geometry_GRP/wheel_frontLeft", "master1/geometry_GRP/wheel_frontRight",
                "master1/geometry_GRP/wheel_rearLeft", "master1/geometry_GRP/wheel_rearRight" })
            {
                Child(character, path).AddComponent<SkinnedMeshRenderer>().sharedMaterial = new Material();
            }
            foreach (string path in new[] { HeadPath + "puffball", HeadPath + "goggles", HeadPath + "antlers", HeadPath + "snowman",
                BoardPath + "fishBoard", BoardPath + "sledBoard" })
            {
                Renderer(Child(character, path)).sharedMaterial = new Material();
            }
            Child(character, "master1/geometry_GRP/skateboard/SparksSprite").AddComponent<tk2dSpriteAnimator>();
            Child(character, "master1/geometry_GRP/skateboard/TrailRenderer").AddComponent<TrailRenderer>();
            return character;
        }

        private List<Transform> BuildTrackPieces()
        {
            GameObject holder = Inactive("TrackPieces", null);
            Material shared = new Material();
            var pieces = new List<Transform>();
            foreach (var piece in TrackPieces)
            {
                GameObject prefab = Child(holder, piece.name);
                prefab.layer = piece.layer;
                prefab.AddComponent<MeshRenderer>().sharedMaterial = shared;
                BoxCollider box = prefab.AddComponent<BoxCollider>();
                box.size = piece.size;
                box.center = new Vector3(0f, piece.centerY, 0f);
                if (piece.name == "Pizza" || piece.name == "WinterGoldfish")
                {
                    Child(prefab, "PizzaGlow").AddComponent<MeshRenderer>().sharedMaterial = shared;
                }
                pieces.Add(prefab.transform);
            }
            return pieces;
        }

        private static GameObject Inactive(string name, GameObject parent)
        {
            GameObject go = new GameObject(name);
            go.SetActive(false);
            if (parent != null)
            {
                go.transform.SetParent(parent.transform, false);
            }
            return go;
        }

        /// <summary>The child at a slash path under parent, made where missing.</summary>
        private static GameObject Child(GameObject parent, string path)
        {
            Transform current = parent.transform;
            foreach (string part in path.Split('/'))
            {
                Transform next = current.Find(part);
                if (next == null)
                {
                    next = new GameObject(part).transform;
                    next.SetParent(current, false);
                }
                current = next;
            }
            return current.gameObject;
        }

        private static MeshRenderer Renderer(GameObject go)
        {
            MeshRenderer renderer = go.AddComponent<MeshRenderer>();
            renderer.sharedMaterial = new Material();
            return renderer;
        }

        private static Texture2D Texture(string name)
        {
            Texture2D texture = new Texture2D(1, 1);
            texture.name = name;
            return texture;
        }
    }
}
