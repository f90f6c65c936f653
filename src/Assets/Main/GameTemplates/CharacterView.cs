/*
 * Presents the player's character: Awake finds child objects by fixed hierarchy paths and hides
 * the optional gear and board variants, and afterwards the code only changes visibility, textures
 * and Animator states on request. Callers use public methods that switch Animator states by name,
 * either at once with Play or blended with CrossFade, some of them guarded by the current layer-0
 * state. Each LateUpdate copies the position of a followed transform, which is a placeholder from
 * Awake until SetTarget supplies one. Two coroutines raise OnIntroJumpUpComplete and
 * OnDuckComplete after fixed delays. Sprite animators for sparks, a crash and a burst effect are
 * shown and replayed alongside the Animator states.
 */
using System;
using System.Collections.Generic;
using Game.Player;
using UnityEngine;
using Random = UnityEngine.Random;
using Animator = UnityEngine.Animator;

namespace Game.Player
{
    /// <summary>
    /// The visible character animation based on the locomotion component
    /// </summary>
    public class CharacterView : MonoBehaviour
    {
       
        /// <summary>
        /// Awake fills this from the same GameObject, so any value assigned in the Inspector is
        /// replaced.
        /// </summary>
        public Animator animator;
        public Animation animationComponent;
        private Vector3 positionView = Vector3.zero;

        /// <summary>
        /// Optional gear pieces under the character hierarchy. Awake hides all of them, and
        /// ChangeGearTexture shows at most one per call.
        /// </summary>
        private GameObject helmetAndPads;
        private GameObject unicornHorn;
        private GameObject mohawk;
        private GameObject puffball;
        private GameObject antlers;
        private GameObject goggles;
        private GameObject snowman;
        /// <summary>
        /// Materials of the seven board, truck and wheel renderers. Renderer.material returns a
        /// per-renderer instance, so retexturing these affects only this character.
        /// </summary>
        private List<Material> skateboardParts;

        /// <summary>
        /// Both animators start hidden. The sparks animator hides itself again when its clip
        /// completes, and PlayCrashedAnim shows the crash animator.
        /// </summary>
        private tk2dSpriteAnimator sparksAnimator;
        private tk2dSpriteAnimator crashAnimator;

        /// <summary>
        /// Alternative board meshes. ChangeSkateboardTexture turns all three off and then turns on
        /// the one that matches its ExtraGeo argument.
        /// </summary>
        private GameObject defaultBoard;
        private GameObject sledBoard;
        private GameObject fishBoard;

        
        /// <summary>
        /// Last pose passed to SetRootPose, mirrored into the Animator's integer RootPose
        /// parameter.
        /// </summary>
        private RootPose mode;

       
        /// <summary>
        /// Transform whose position this view copies in every LateUpdate. Awake points it at an
        /// empty placeholder object.
        /// </summary>
        private Transform target;
        private Transform transformComponent;


        /// <summary>
        /// Replaces the followed transform. Only its position is followed; rotation and scale are
        /// not.
        /// </summary>
        public void SetTarget(GameObject gameObject)
        {
            target = gameObject.transform;
        }
        /// <summary>
        /// Cast to int for the Animator parameter, so Standing is 0 and Skating is 1.
        /// </summary>
        public enum RootPose
        {
            Standing, Skating
        }
        /// <summary>
        /// Raised by coroutines a fixed time after the triggering call: 1 s after PlayIntro and 0.8
        /// s after Duck.
        /// </summary>
        public event EventHandler OnIntroJumpUpComplete;
        public event EventHandler OnDuckComplete;
       
        private void Awake()
        {
            // A bare GameObject gives target a valid transform before SetTarget is called, so
            // LateUpdate works from the first frame. Until then the view sits at that new object's
            // position, the world origin.
            var go = new GameObject();
            target = go.transform; 
            transformComponent = transform;

            // Each Find in Awake uses a fixed child path. Transform.Find returns null for an
            // absent path and the chained call then throws, so the prefab hierarchy must match
            // these paths.
            pizzaBurst = transformComponent.Find("PizzaBurst").GetComponent<tk2dSpriteAnimator>();
            pizzaBurst.AnimationCompleted += OnCoinAnimationComplete;
            pizzaBurst.Play();

            animator = GetComponent<Animator>();
            animationComponent = GetComponent<Animation>();

            helmetAndPads = transformComponent.Find("master/gameAssets_GRP/helmPads").gameObject;
            skateboardParts = new List<Material>();
            skateboardParts.Add(transformComponent.Find("master1/geometry_GRP/skateboard").gameObject.
                GetComponent<SkinnedMeshRenderer>().material);
            skateboardParts.Add(transformComponent.Find("master1/geometry_GRP/truck_front").gameObject.
                GetComponent<SkinnedMeshRenderer>().material);
            skateboardParts.Add(transformComponent.Find("master1/geometry_GRP/truck_rear").gameObject.
                GetComponent<SkinnedMeshRenderer>().material);
            skateboardParts.Add(transformComponent.Find("master1/geometry_GRP/wheel_frontLeft").gameObject.
                GetComponent<SkinnedMeshRenderer>().material);
            skateboardParts.Add(transformComponent.Find("master1/geometry_GRP/wheel_frontRight").gameObject.
                GetComponent<SkinnedMeshRenderer>().material);
            skateboardParts.Add(transformComponent.Find("master1/geometry_GRP/wheel_rearLeft").gameObject.
                GetComponent<SkinnedMeshRenderer>().material);
            skateboardParts.Add(transformComponent.Find("master1/geometry_GRP/wheel_rearRight").gameObject.
                GetComponent<SkinnedMeshRenderer>().material);
            unicornHorn = transformComponent.Find("master/gameAssets_GRP/horn").gameObject;
            mohawk = transformComponent.Find("master/gameAssets_GRP/mohawk").gameObject;
            puffball = transformComponent.Find("master/gameAssets_GRP/bindRoot_JNT/bindSpine_1_JNT/bindSpine_2_JNT/bindSpine_3_JNT/bindNeck_JNT/bindHead_JNT/puffball").gameObject;
            goggles = transformComponent.Find("master/gameAssets_GRP/bindRoot_JNT/bindSpine_1_JNT/bindSpine_2_JNT/bindSpine_3_JNT/bindNeck_JNT/bindHead_JNT/goggles").gameObject;
            antlers = transformComponent.Find("master/gameAssets_GRP/bindRoot_JNT/bindSpine_1_JNT/bindSpine_2_JNT/bindSpine_3_JNT/bindNeck_JNT/bindHead_JNT/antlers").gameObject;
            snowman = transformComponent.Find("master/gameAssets_GRP/bindRoot_JNT/bindSpine_1_JNT/bindSpine_2_JNT/bindSpine_3_JNT/bindNeck_JNT/bindHead_JNT/snowman").gameObject;
            // Start with no accessory visible. ChangeGearTexture repeats the same reset before it
            // picks one.
            goggles.SetActive(false);
            puffball.SetActive(false);
            antlers.SetActive(false);
            unicornHorn.SetActive(false);
            mohawk.SetActive(false);
            snowman.SetActive(false);

            // The default board is the whole geometry group, which also contains the seven
            // retexturable parts and the sparks and trail objects. Hiding it for a fish or sled
            // board therefore deactivates those as well.
            defaultBoard = transformComponent.Find("master1/geometry_GRP").gameObject;
            fishBoard = transformComponent.Find("master1/MSR1_CON/edgePivot01_CON/edgePivot02_CON/MoveScaleRotate_CON/centerPivot_CON/fishBoard").gameObject;
            sledBoard = transformComponent.Find("master1/MSR1_CON/edgePivot01_CON/edgePivot02_CON/MoveScaleRotate_CON/centerPivot_CON/sledBoard").gameObject;
            fishBoard.SetActive(false);
            sledBoard.SetActive(false);
            defaultBoard.SetActive(true);

            // Sparks start inactive, and SparksAnimComplete deactivates them after every play, so
            // PlaySparks has to reactivate the object before playing.
            var sparksObject = transformComponent.Find("master1/geometry_GRP/skateboard/SparksSprite").gameObject;
            sparksAnimator = sparksObject.GetComponent<tk2dSpriteAnimator>();
            sparksAnimator.AnimationCompleted += SparksAnimComplete;
            sparksAnimator.gameObject.SetActive(false);

            // Trail drawing stays off until PlayJump and is switched off again by PlayLanding.
            var trailObject = transformComponent.Find("master1/geometry_GRP/skateboard/TrailRenderer").gameObject;
            skateboardTrail = trailObject.GetComponent<TrailRenderer>();
            skateboardTrail.enabled = false;

            // The crash sprite stays inactive until PlayCrashedAnim activates and plays it.
            crashAnimator = transformComponent.Find("CrashSprite").gameObject.GetComponent<tk2dSpriteAnimator>();
            crashAnimator.gameObject.SetActive(false);

        }

        /// <summary>
        /// Handler for the sparks clip's AnimationCompleted; it hides the effect until the next
        /// PlaySparks.
        /// </summary>
        private void SparksAnimComplete(tk2dSpriteAnimator sprite, tk2dSpriteAnimationClip clip)
        {
            sparksAnimator.gameObject.SetActive(false);
        }

        /// <summary>
        /// Puts a gear texture on the helmet-and-pads mesh and picks the accessory for extraGeo.
        /// The horn and mohawk get a texture from a fixed key in the PrefabData singleton.
        /// SnowmanNose and Beanie use the gear texture's name plus "_extraGeo", so a texture named
        /// helmA looks up helmA_extraGeo. ExtraGeo values without a case here, such as the board
        /// values, leave every accessory hidden.
        /// </summary>
        public void ChangeGearTexture(Texture2D texture, Global.ExtraGeo extraGeo)
        {
            
            // Only the first material slot of the helmet renderer receives the texture.
            var mat = helmetAndPads.GetComponent<SkinnedMeshRenderer>().materials[0];
            mat.mainTexture = texture;

            // Every accessory is hidden first, so switching gear never leaves the previous piece
            // visible.
            unicornHorn.SetActive(false);
            mohawk.SetActive(false);
            goggles.SetActive(false);
            puffball.SetActive(false);
            antlers.SetActive(false);
            snowman.SetActive(false);

            switch (extraGeo)
            {
                case Global.ExtraGeo.None:
                    break;
                case Global.ExtraGeo.UnicornHorn:
                    var mohawkTexture = Singleton<Global.PrefabData>.Instance.GetTexture("mohawk_horn_diff");
                    unicornHorn.GetComponent<SkinnedMeshRenderer>().materials[0].mainTexture = mohawkTexture;
                    unicornHorn.SetActive(true);
                    break;
                case Global.ExtraGeo.MonsterHawk:
                    var monsterHawkTexture = Singleton<Global.PrefabData>.Instance.GetTexture("mohawk_horn_diff");
                    mohawk.GetComponent<SkinnedMeshRenderer>().materials[0].mainTexture = monsterHawkTexture;
                    mohawk.SetActive(true);
                    break;
                // SnowmanNose reuses the horn mesh with a gear-specific texture instead of using
                // its own object.
                case Global.ExtraGeo.SnowmanNose:
                    unicornHorn.SetActive(true);
                    var extraGeoTexture = Singleton<Global.PrefabData>.Instance.GetTexture(texture.name + "_extraGeo");
                    unicornHorn.GetComponent<SkinnedMeshRenderer>().materials[0].mainTexture = extraGeoTexture;
                    break;
                case Global.ExtraGeo.Goggles:
                    goggles.SetActive(true);
                    break;
                case Global.ExtraGeo.Beanie:
                    var beanieTexture = Singleton<Global.PrefabData>.Instance.GetTexture(texture.name + "_extraGeo");
                    puffball.GetComponent<MeshRenderer>().materials[0].mainTexture = beanieTexture;
                    puffball.SetActive(true);
                    break;
                case Global.ExtraGeo.MooseEars:
                    antlers.SetActive(true);
                    break;

            }



        }
        /// <summary>
        /// Shows the board variant named by extraGeo and gives it the texture; None shows the
        /// default board. Any other value leaves all three boards hidden.
        /// </summary>
        public void ChangeSkateboardTexture(Texture2D texture, Global.ExtraGeo extraGeo)
        {
            defaultBoard.SetActive(false);
            fishBoard.SetActive(false);
            sledBoard.SetActive(false);
            switch (extraGeo)
            {
                case Global.ExtraGeo.None:
                    fishBoard.SetActive(false);
                    sledBoard.SetActive(false);
                    defaultBoard.SetActive(true);
                    break;
                case Global.ExtraGeo.FishBoard:
                    fishBoard.SetActive(true);
                    sledBoard.SetActive(false);
                    defaultBoard.SetActive(false);
                    fishBoard.gameObject.GetComponent<MeshRenderer>().material.mainTexture = texture;
                    break;
                case Global.ExtraGeo.SledBoard:
                    fishBoard.SetActive(false);
                    sledBoard.SetActive(true);
                    defaultBoard.SetActive(false);
                    sledBoard.gameObject.GetComponent<MeshRenderer>().material.mainTexture = texture;
                    break;
            }

            // This runs after the switch for every value, so the default board already carries the
            // new texture if a later call switches back to it.
            foreach (var skateboardPart in skateboardParts)
            {
                skateboardPart.mainTexture = texture;
            }
        }
 
        /// <summary>
        /// Animator.CrossFade takes its duration as a fraction of the state's length, so 0.2 blends
        /// over a fifth of it. Play, used elsewhere, switches without any blend.
        /// </summary>
        public void PlayGearSelectIdle()
        {
            animator.CrossFade("Checkout", 0.2f);
        }
        public void Yawn()
        {
            animator.CrossFade("Yawn", 0.1f);
        }
        public void PlayTitleScreenIdle()
        {
            animator.CrossFade("StandingIdle01", 0.1f);
        }
        public void PlayLevelSelectIdle()
        {
        }
        /// <summary>
        /// Starts the checkout-close sequence unless layer 0 is already in one of its three states,
        /// so repeated calls do not restart it.
        /// </summary>
        public void PlayStandingSkateboardFlip()
        {
            if (animator.GetCurrentAnimatorStateInfo(0).IsName("Base Layer.CheckoutCloseIntro") ||
                animator.GetCurrentAnimatorStateInfo(0).IsName("Base Layer.CheckoutCloseLoop") ||
                animator.GetCurrentAnimatorStateInfo(0).IsName("Base Layer.CheckoutCloseLoop2"))
            {
                return;
            }
            animator.CrossFade("CheckoutCloseIntro", 0.05f);
        }
        /// <summary>
        /// Stores the pose and writes it as an int parameter. It then snaps to DefaultState with a
        /// zero-length cross-fade, so the Animator restarts from that state with the new parameter
        /// already set.
        /// </summary>
        public void SetRootPose(RootPose rootPose)
        {
            mode = rootPose;
            animator.SetInteger("RootPose", (int)mode);
            animator.CrossFade("DefaultState", 0f);
        }
        /// <summary>
        /// Landing ends the trail that PlayJump switched on.
        /// </summary>
        public void PlayLanding()
        {
            skateboardTrail.enabled = false;
            animator.CrossFade("LandingBlend", 0.2f);
        }
 
        public void PlayFalling()
        {
            animator.CrossFade("FallingBlend", 0.2f);
        }
        Vector3 componentPosition = Vector3.zero;
        private void Update()
        {
        }
        private ParticleSystem coinParticles;
        private tk2dSpriteAnimator pizzaBurst;
        private TrailRenderer skateboardTrail;
        /// <summary>
        /// Replays the burst sprite animation, first played in Awake, for each collected coin.
        /// </summary>
        public void OnCoinCollected()
        {
            pizzaBurst.Play();
        }

        private void OnCoinAnimationComplete(tk2dSpriteAnimator arg1, tk2dSpriteAnimationClip arg2)
        {
      
        }

        /// <summary>
        /// LateUpdate runs after all Update calls in the frame, so the view picks up wherever the
        /// followed object moved this frame. Only the position is copied.
        /// </summary>
        public void LateUpdate()
        {
            transformComponent.position = target.position;
        }

        /// <summary>
        /// Play enters Jump without a blend, and the board trail stays on until PlayLanding.
        /// </summary>
        public void PlayJump()
        {
            skateboardTrail.enabled = true;
            animator.Play("Jump");
        }
        /// <summary>
        /// Starts the Intro state and the one-second JumpComplete coroutine.
        /// </summary>
        public void PlayIntro()
        {
            animator.Play("Intro");
            StartCoroutine(JumpComplete());
        }
        /// <summary>
        /// After one second, and only if OnIntroJumpUpComplete has subscribers, moves the followed
        /// object to z = 9, cuts at once to LandingBlend and raises the event.
        /// </summary>
        private System.Collections.IEnumerator JumpComplete()
        {
            yield return new WaitForSeconds(1f);
            if (OnIntroJumpUpComplete != null)
            {
                // This writes to the followed transform, not to the view; LateUpdate then copies
                // the new position, with x and y unchanged.
                var position = target.transform.position;
                position.z = 9f;
                target.transform.position = position;
                animator.CrossFade("LandingBlend", 0f);
                OnIntroJumpUpComplete(this, EventArgs.Empty);
            }
        }
        public void PlayCheckout()
        {
            animator.Play("Checkout");
        }

        public void PlayLookAround()
        {
            animator.CrossFade("IdleLookLeft", 0.2f);
        }

        

        /// <summary>
        /// Celebrations are skipped while layer 0 is in Duck, so a duck is not interrupted.
        /// </summary>
        public void PlayCelebration()
        {
            if (animator.GetCurrentAnimatorStateInfo(0).IsName("Base Layer.Duck"))
            {
                return;
            }
            // Integer Random.Range excludes its upper bound, giving 0, 1 or 2 with equal chance,
            // one value per celebration state.
            var value = Random.Range(0, 3);
            if (value == 0)
            {
                animator.Play("Celebrate01");
            }
            else if (value == 1)
            {
                animator.Play("Celebrate02");
            }
            else
            {
                animator.Play("Celebrate03");
            }
        }

        /// <summary>
        /// Shows and plays the crash sprite alongside the Crash state.
        /// </summary>
        public void PlayCrashedAnim()
        {
            crashAnimator.gameObject.SetActive(true);
            crashAnimator.Play();
            animator.Play("Crash");
        }

        public void OlliUp()
        {
            animator.CrossFade("OlliUp",0.2f);
        }

        public void UpRamp()
        {
            animator.Play("UpRamp");
        }
        public void OlliLow()
        {
            animator.CrossFade("OlliLow", 0.2f);
        }
        
        /// <summary>
        /// A second left change while LaneChangeLeftBlend is still current cross-fades to the
        /// double variant instead of restarting the blend.
        /// </summary>
        public void ChangeLanesLeft()
        {
            if (animator.GetCurrentAnimatorStateInfo(0).IsName("Base Layer.LaneChangeLeftBlend"))
            {
                animator.CrossFade("LaneChangeLeftDouble", 0.1f); 
            } else
            {
                animator.CrossFade("LaneChangeLeftBlend", 0.1f);
            }
            
        }
 
        /// <summary>
        /// Mirrors ChangeLanesLeft using the right-hand states.
        /// </summary>
        public void ChangeLanesRight()
        {
            if (animator.GetCurrentAnimatorStateInfo(0).IsName("Base Layer.LaneChangeRightBlend"))
            {
                animator.CrossFade("LaneChangeRightDouble", 0.1f);
            }
            else
            {
                animator.CrossFade("LaneChangeRightBlend", 0.1f);
            }

        }
        public void PlayBumpedIntoWallLeft()
        {
            animator.Play("BumpWallLeft");
        }
 
        public void PlayBumpedIntoWallRight()
        {
            animator.Play("BumpWallRight");
        }

        /// <summary>
        /// The sparks object must be activated before Play because SparksAnimComplete deactivated
        /// it after the last clip.
        /// </summary>
        public void PlaySparks()
        {
            sparksAnimator.gameObject.SetActive(true);
            sparksAnimator.Play();
        }

        /// <summary>
        /// Each call starts its own DuckComplete coroutine, so overlapping calls raise
        /// OnDuckComplete once per call, each 0.8 s after its own call.
        /// </summary>
        public void Duck()
        {
            animator.Play("Duck");
            StartCoroutine(DuckComplete());

        }

        private System.Collections.IEnumerator DuckComplete()
        {
            yield return new WaitForSeconds(0.8f);
            if (OnDuckComplete != null)
            {
                OnDuckComplete(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Randomly sets the PlayAltIdle Animator flag. A roll of 1 sets it true unless the Height
        /// parameter exceeds 1, in which case the flag keeps its previous value. A roll of 0 clears
        /// it.
        /// </summary>
        private void SetSkateIdle()
        {
            // Integer range 0 to 2, upper bound excluded, yields 0 or 1 with equal chance.
            var value = UnityEngine.Random.Range(0, 2);
            if (value == 1)
            {
                if (animator.GetFloat("Height") > 1)
                {
                    return;
                }
                animator.SetBool("PlayAltIdle", true);
            } else
            {
                animator.SetBool("PlayAltIdle", false);

            }
        }

    }
}
