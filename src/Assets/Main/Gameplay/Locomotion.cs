/*
 * Moves the player forward along z each frame and steers between fixed lane x positions. Jumps,
 * falls and ramps are simulated by writing transform.position directly. Start builds the lane list
 * through SetupLanes. Jump, Duck, StopDucking and ChangeLanes only set state such as the target
 * height, the ducking flag or the target x, and Update consumes that state. Update sphere-casts
 * for ground, track segments, ramps, obstacles ahead, pickups and side walls and raises events for
 * what it finds. It then builds the new position in a local copy and writes it back once, except
 * that a crash raises OnCrashed and ends the frame early.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Game.Player
{


    public class Locomotion : MonoBehaviour
    { 
        /// <summary>
        /// Rise rate per frame, as a fraction of the remaining height. Jump recomputes
        /// jumpAccelerateHigh from speed; each rising frame then lowers the rate by
        /// jumpAccelerateIterator until it reaches jumpAccelerateLow.
        /// </summary>
        public float jumpAccelerateLow = 0.06f;
        public float jumpAccelerateHigh = 0.30f;
        public float jumpAccelerateIterator = 0.09f;
        /// <summary>
        /// Growth factor for fallAccelerationModifier. Update recomputes it every frame between
        /// fallIteratorMin and fallIteratorMax, so the Inspector value is overwritten.
        /// </summary>
        public float fallIterator = 1.5f;

        /// <summary>
        /// Start and cap of fallAccelerationModifier during a fall. With the defaults, 6 × 1.5
        /// already exceeds 2.2, so the modifier drops to 2.2 on the first falling frame and stays
        /// there.
        /// </summary>
        public float fallAccelerationLow = 6f;
        public float fallAccelerationHigh = 2.2f;

        private bool jumpingUp;
        private bool isFalling;
        private bool isDucking;
        /// <summary>
        /// Absolute y the current jump rises to. Jump sets it to the current height plus
        /// jumpUpTarget or bigJumpUpTarget.
        /// </summary>
        private float adjustedY;
        private float fallAcceleration = 0f;
        private bool onGround;
        /// <summary>
        /// Track owner id of the last segment reported through OnEnteredNewTrackSegment; -1 before
        /// the first one.
        /// </summary>
        public int CurrentTrackSegment = -1;
        /// <summary>
        /// When false, Update, Jump, ChangeLanes and Duck return at once.
        /// </summary>
        public bool AllowUpdate = true;
        private float jumpUpTarget = 8f;

        private float bigJumpUpTarget = 13f;
        private Transform transformComponent;

        /// <summary>
        /// Radius of the downward ground casts, and the height kept above the ground point when a
        /// fall is clamped.
        /// </summary>
        private float groundOffset = 0.05f;

        private float distanceToGround = 0f;

        private bool onRamp = false;

        private float fallDistance = 0f;

        /// <summary>
        /// Counts consecutive grounded frames; fallDistance is reset once it passes 20.
        /// </summary>
        private int onGroundCounter = 0;

        public float sideMovementDistance = 3.08f;
        private float horizontalMoveSpeed = 0.6f;

        public float runningSpeed = 40f;

        private float runningSpeedMax = Config.PlayerMaximumRunSpeed;
        /// <summary>
        /// Signed x distance from the current position to the lane target, negative when the target
        /// is to the left. It is 0 once the target is reached.
        /// </summary>
        public float LaneChangeDistance = 0f; 

        /// <summary>
        /// Index into lanes; SetupLanes sets it to the middle lane.
        /// </summary>
        private int currentLane = 1;

        private RaycastHit groundHit;
        private RaycastHit frontHit;
        private Collidable collidable;

        private Vector3 positionAbove;
        private Vector3 tempPosition;
        private Vector3 moveTargetPosition = Vector3.zero;
        private RaycastHit rampHit;
        private RaycastHit sideHit;
        private RaycastHit[] coinHits; 
        public event EventHandler OnDucked;
        public event EventHandler OnJumped;
        public event EventHandler OnFalling ;
        public event EventHandler OnSuperJump;
        public event EventHandler OnRampStarted;
        public event EventHandler OnLanded;
        public event EventHandler OnCrashed;
        public event EventHandler OnChangedLanesLeft;
        public event EventHandler OnChangedLanesRight;
        public event EventHandler OnBumpedIntoWallLeft;
        public event EventHandler OnBumpedIntoWallRight;
        public event EventHandler OnEnteredNewTrackSegment;
        public event EventHandler<CoinCollectedEventArgs> OnCollectedCoin;
    
        /// <summary>
        /// transformComponent is cached before SetupLanes reads the starting position, so the lanes
        /// are centred on where the object stands at Start.
        /// </summary>
        public void Start()
        {
            transformComponent = transform;
            SetupLanes();
        }

        private System.Collections.IEnumerator TraceRunningSpeed()
        {
            yield return new WaitForSeconds(5f);
            StartCoroutine(TraceRunningSpeed());
            
        }
        /// <summary>
        /// Builds the lane centres as copies of the current position, offset along x by multiples
        /// of Config.LaneChangeDistance. Only the x of a lane is read later. With 3 lanes and a
        /// distance of 3.08 starting at x = 0, the lanes sit at -3.08, 0 and 3.08.
        /// </summary>
        public void SetupLanes()
        {
            sideMovementDistance = Config.LaneChangeDistance;
            var position = transformComponent.position;
            lanes = new List<Vector3>();
            if (Config.TotalLanes == 3)
            {
                currentLane = 1;
                position.x -= sideMovementDistance;
                lanes.Add(position);
                lanes.Add(transformComponent.position);
                position = transformComponent.position;
                position.x += sideMovementDistance;
                lanes.Add(position);

            }
            if (Config.TotalLanes == 5)
            {
                currentLane = 2;
                position.x -= sideMovementDistance * 2f;
                lanes.Add(position);
                position = transformComponent.position;
                position.x -= sideMovementDistance;
                lanes.Add(position);
                lanes.Add(transformComponent.position);
                position = transformComponent.position;
                position.x += sideMovementDistance;
                lanes.Add(position);
                position.x += sideMovementDistance;
                lanes.Add(position);
            }

            // TransformPoint of the local origin is this object's world position, so the target
            // starts here, with x moved to the starting lane.
            moveTargetPosition = transformComponent.TransformPoint(Vector3.zero);
            moveTargetPosition.x = lanes[currentLane].x;
        }

        public void SetRunningSpeed(float speed)
        {
            runningSpeed = speed;
            adjustedTimeScale = 1f;
        }
        public float GetRunningSpeed()
        {
            return runningSpeed;
        }

        /// <summary>
        /// Sets the lane without a bounds check, so i must be a valid lanes index. The target x
        /// only moves once lanes exist.
        /// </summary>
        public void ForceChangeLane(int i)
        {
            currentLane = i;
            if (lanes.Count > 0)
            {
                moveTargetPosition.x = lanes[currentLane].x;
            }
        }
        public float GetDistanceToGround()
        {
            return distanceToGround;
        }
        public float GetFallDistance()
        {
            return fallDistance;
        }
        public float GetFallAcceleration()
        {
            return fallAcceleration;
        }
        /// <summary>
        /// Largest fallAcceleration seen since the last Jump or ramp frame. Update samples it
        /// before that frame's fall step.
        /// </summary>
        public float GetBestFallAcceleration()
        {
            return fallAccelerationForLanding;
        }
        private float adjustedTimeScale = 1f;

        int totalJumps = 0;
      
        /// <summary>
        /// Jump lerps between these by lerpedRunningSpeed: 0.25 at maximum speed, down to 0.14 once
        /// speed is 24 or more below the maximum.
        /// </summary>
        private float jumpAccelerateHighMin = 0.14f;
        private float jumpAccelerateHighMax = 0.25f;

        /// <summary>
        /// Update lerps fallIterator from 2.5 at maximum speed down to 1.5 at 24 or more below it.
        /// </summary>
        private float fallIteratorMin = 1.5f;
        private float fallIteratorMax = 2.5f;

        private List<Vector3> lanes = new List<Vector3>();
        /// <summary>
        /// Multiplied by fallIterator on each falling frame, up to fallAccelerationHigh. It is
        /// reset to fallAccelerationLow on a jump, at the jump's peak and on every grounded frame.
        /// </summary>
        private float fallAccelerationModifier = 6f;
        private float jumpAcceleration;
        /// <summary>
        /// Arms a jump by setting a target height and the starting rise rate; Update then does the
        /// rising. Only one jump is allowed until Update resets totalJumps, on the ground or on a
        /// ramp.
        /// </summary>
        public void Jump()
        {
            
            if (!AllowUpdate)
            {
                return;
            }
            if (totalJumps >= 1)
            {
                return;
            }
            // Mathf.Lerp clamps its fraction to 0..1, so every speed far below the maximum gives
            // jumpAccelerateHighMin.
            jumpAccelerateHigh = Mathf.Lerp(jumpAccelerateHighMax, jumpAccelerateHighMin, lerpedRunningSpeed);
            jumpAcceleration = jumpAccelerateHigh;
            fallAccelerationModifier = fallAccelerationLow; 
            totalJumps += 1;
            // Starts a fresh peak record for GetBestFallAcceleration.
            fallAccelerationForLanding = 0;
            if (OnJumped != null)
            {
                OnJumped(this, EventArgs.Empty);
            }

            // Jumping while ducking is a super jump to 13 units above the current height instead
            // of 8.
            if (isDucking)
            {
                if (OnSuperJump != null)
                {
                    OnSuperJump(this, EventArgs.Empty);
                }
                adjustedY = transformComponent.position.y + bigJumpUpTarget;
            } else
            {
                adjustedY = transformComponent.position.y + jumpUpTarget;
            }
            jumpingUp = true;

        }

        /// <summary>
        /// Moves the lane target by direction and ignores moves past either end; the actual slide
        /// happens in Update. Only +1 and -1 raise an event, right and left respectively.
        /// </summary>
        public void ChangeLanes(int direction)
        {
            if (!AllowUpdate)
            {
                return;
            }
            var newLane = currentLane + direction;
            if (newLane > lanes.Count - 1 || newLane < 0)
            {
                return;
            }
            currentLane = newLane;
            moveTargetPosition.x = lanes[currentLane].x;
            // y and z of the target are refreshed here, but Update reads only its x.
            moveTargetPosition.y = transformComponent.position.y;
            moveTargetPosition.z = transformComponent.position.z;
            if (direction == 1)
            {
                if (OnChangedLanesRight != null)
                {
                    OnChangedLanesRight(this, EventArgs.Empty);
                }
            }
            else if (direction == -1)
            {
                if (OnChangedLanesLeft != null)
                {
                    OnChangedLanesLeft(this, EventArgs.Empty);
                }
                
            }
        }

        /// <summary>
        /// Cancels any rise in progress, so the player starts falling in the next Update. It sets
        /// the ducking flag, which lowers the obstacle cast and turns the next Jump into a super
        /// jump.
        /// </summary>
        public void Duck()
        {
            if (!AllowUpdate)
            {
                return;
            }
            if (jumpingUp)
            {
                jumpingUp = false;
            }
            isDucking = true;
            if (OnDucked != null)
            {
                OnDucked(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Only clears the flag; no event is raised.
        /// </summary>
        public void StopDucking()
        {
            isDucking = false;
        }
        private float fallAccelerationForLanding = 0f;
       
        private float lerpedRunningSpeed = 0f;
        /// <summary>
        /// Runs in a fixed order. The ground and track casts come first, then the ramp, obstacle,
        /// pickup and wall casts from the unmoved position. Lateral, vertical and forward movement
        /// follow on tempPosition, which is written back in one assignment at the end.
        /// </summary>
        public void Update()
        {
            // A zero time scale pauses the whole simulation. Lateral steps are per frame, not per
            // second, and would otherwise continue while paused.
            if (Time.timeScale == 0f)
            {
                return;
            }
            if (!AllowUpdate)
            {
                return;
            }
            // Fraction used by the speed lerps. It is 0 at maximum speed, 1 at 24 below it, and
            // larger still further below, before Lerp clamps it. With speed 40 and a maximum of 52
            // it is 0.5.
            lerpedRunningSpeed = (runningSpeedMax - runningSpeed) / 24f;
            fallIterator = Mathf.Lerp(fallIteratorMax, fallIteratorMin, lerpedRunningSpeed);
 
            if (runningSpeed < runningSpeedMax)
            {
                // Speed grows by 0.07 per second, so closing a gap of 24 takes about 343 seconds.
                runningSpeed += 0.07f * Time.deltaTime;
            } else
            {
                runningSpeed = runningSpeedMax;
            }


            // The downward casts start 5 units above the player, so the ground below is found even
            // when the player sits slightly inside it.
            positionAbove = transformComponent.position;
            positionAbove.y += 5f;


            // All layers except layer 15.
            var groundMask = ~(1 << 15);
            distanceToGround = 0f;
            
            var rayTarget =  new RaycastHit();

            // Only a hit on a Collidable with CanSkateOnTop counts as ground. rayTarget is filled
            // only when such ground was found this frame.
            if (Physics.SphereCast(positionAbove, groundOffset, Vector3.down, out groundHit, 30f, groundMask))
            {
                collidable = groundHit.collider.gameObject.GetComponent<Collidable>();
                if (collidable != null && collidable.CanSkateOnTop)
                {
                    distanceToGround = Vector3.Distance(transformComponent.position, groundHit.point);
                    rayTarget = groundHit;
                    // Within 0.2 units counts as grounded: the jump allowance resets, and OnLanded
                    // fires only on the first grounded frame after a fall.
                    if (distanceToGround <= 0.2f)
                    {
                        totalJumps = 0;
                        onGround = true;
                        if (isFalling)
                        {
                            if (OnLanded != null)
                            {
                                OnLanded(this, EventArgs.Empty);
                            }
                        }
                        isFalling = false;
                    }
                    else
                    {
                        onGround = false;
                    }
                }
            }

            // Layer 18 only. A Track collidable with a different TrackOwnerId raises
            // OnEnteredNewTrackSegment.
            var trackMask = 1 << 18;
            if (Physics.SphereCast(positionAbove, groundOffset, Vector3.down, out groundHit, 30f, trackMask))
            {
                collidable = groundHit.collider.gameObject.GetComponent<Collidable>();
                if (CurrentTrackSegment != collidable.TrackOwnerId && collidable.ObjectCategory == Collidable.Category.Track)
                {
                    if (OnEnteredNewTrackSegment != null)
                    {
                        OnEnteredNewTrackSegment(this, EventArgs.Empty);
                        CurrentTrackSegment = collidable.TrackOwnerId;
                    }
                }

            }
            // Records the peak fall speed before this frame's fall step changes it.
            if (fallAcceleration > fallAccelerationForLanding)
            {
                fallAccelerationForLanding = fallAcceleration;
            }

            tempPosition = transformComponent.position;
            //Ramp detection
            var position = transformComponent.position;
            // The ramp cast looks ahead by a tenth of the running speed, 4 units at speed 40, on
            // layer 17 only. onRamp latches on a collidable named Ramp1x and clears as soon as the
            // cast misses.
            if (Physics.SphereCast(position, 1f, Vector3.forward, out rampHit, runningSpeed * 0.1f, 1 << 17))
            {
                collidable = rampHit.collider.gameObject.GetComponent<Collidable>();
                if (collidable != null && !onRamp && collidable.name == "Ramp1x")
                {
                    onRamp = true;
                    OnRampStarted(this, EventArgs.Empty);
                }
            }
            else
            {
                onRamp = false;
            }

            //Forward object detection
            var rayPosition = transformComponent.position;
            // The obstacle cast starts 2 units up. Ducking lowers it to 0.5 and narrows the sphere
            // radius from 0.4 to 0.1.
            rayPosition.y += 2f;
            var castRadius = 0.4f;
            if (isDucking)
            {
                rayPosition.y -= 1.5f;
                castRadius = 0.1f;
            }
            // Look-ahead scales with speed: 2.4 units at speed 40. Starting one unit behind the
            // player (z-- below) also covers the space the player currently occupies.
            var distance = runningSpeed * 0.06f;

            rayPosition.z--;

            // Uses the default layer mask, so every layer is tested. A crash needs a Collidable
            // with FrontCollisionCausesCrash, no ramp and an OnCrashed subscriber.
            if (Physics.SphereCast(rayPosition, castRadius, Vector3.forward, out frontHit, distance))
            {
                collidable = frontHit.collider.gameObject.GetComponent<Collidable>();
                if (collidable != null && !onRamp && collidable.FrontCollisionCausesCrash && OnCrashed != null)
                {
                    // A crash cancels the rise and drops the player to 0.5 above the ground found
                    // 3 units behind, then returns before any movement this frame.
                    jumpingUp = false;
                    positionAbove.z -= 3f;
                    if (Physics.SphereCast(positionAbove, 0.1f, Vector3.down, out groundHit, 20f, groundMask))
                    {
                        tempPosition.y = groundHit.point.y + 0.5f;
                        transformComponent.position = tempPosition;
                    }
                    OnCrashed(this, EventArgs.Empty);
                    return;
                }
            }

            
            rayPosition = transformComponent.position;
            rayPosition.y += 1f;
            rayPosition.z--;
            // The pickup sweep collects every hit in a single cast, radius 0.7 from 1 unit up,
            // with the same look-ahead.
            coinHits = Physics.SphereCastAll(rayPosition, 0.7f, Vector3.forward, distance);
            if (coinHits.Length > 0)
            {
                foreach (var hit in coinHits)
                {
                    

                    collidable = hit.collider.gameObject.GetComponent<Collidable>();
                    // Each pickup raises OnCollectedCoin with its coin type and then has
                    // DestroyCollidable called on it; nothing happens without a subscriber.
                    if (collidable != null && collidable.IsPickup && OnCollectedCoin != null)
                    {
                        var coinArgs = new CoinCollectedEventArgs();
                        coinArgs.coinType = collidable.CustomCoinType;
                        OnCollectedCoin(this, coinArgs);
                        collidable.DestroyCollidable();
                    }
                }
            }

            //Forward side detection

            var sidePosition = transformComponent.position;
            sidePosition.y += 1;
            // A wall on the left while the player is still right of its target means a leftward
            // slide is blocked. OnBumpedIntoWallLeft fires and the lane target moves back one lane
            // to the right.
            if (Physics.SphereCast(sidePosition, 0.25f, Vector3.left, out sideHit, 1f, groundMask))
            {
                if (tempPosition.x > moveTargetPosition.x)
                {
                    if (OnBumpedIntoWallLeft != null)
                    {
                        OnBumpedIntoWallLeft(this, EventArgs.Empty);
                    }
                    ChangeLanes(1);
                }
            }
            // Mirror of the left check, for a wall on the right during a rightward slide.
            if (Physics.SphereCast(sidePosition, 0.25f, Vector3.right, out sideHit, 1f, groundMask))
            {
                if (tempPosition.x < moveTargetPosition.x)
                {
                    if (OnBumpedIntoWallRight != null)
                    {
                        OnBumpedIntoWallRight(this, EventArgs.Empty);
                    }
                    ChangeLanes(-1);
                }
            }
            // Ramps count as ground for the jump allowance.
            if (onRamp)
            {
                totalJumps = 0;
                onGround = true;
            }

            // Forward motion is per second, while the lateral motion below is a fixed step per
            // frame.
            tempPosition.z += runningSpeed * Time.deltaTime;

            // Lateral step per frame: 1 unit at maximum speed, down to 0.3 at 24 or more below. At
            // 1 unit, a 3.08 lane change takes four frames, the last one clamped to the target.
            horizontalMoveSpeed = Mathf.Lerp(1f, 0.3f, lerpedRunningSpeed);

            // Each branch steps toward the target and snaps onto it when it would overshoot. After
            // the first branch snaps, the second sees equal values and does nothing.
            if (tempPosition.x > moveTargetPosition.x)
            {
                tempPosition.x -= horizontalMoveSpeed;

                if (tempPosition.x < moveTargetPosition.x)
                {
                    tempPosition.x = moveTargetPosition.x;
                    LaneChangeDistance = 0f;
                }
                else
                {
                    LaneChangeDistance = moveTargetPosition.x - tempPosition.x;
                }
            }

            if (tempPosition.x < moveTargetPosition.x)
            {
                tempPosition.x += horizontalMoveSpeed;

                if (tempPosition.x > moveTargetPosition.x)
                {
                    tempPosition.x = moveTargetPosition.x;
                    LaneChangeDistance = 0f;
                }
                else
                {
                    LaneChangeDistance = moveTargetPosition.x - tempPosition.x;
                }
            }
            // Height still to climb, measured before this frame's rise.
            var remainingRise = adjustedY - tempPosition.y;

            if (jumpingUp)
            {
                onGround = false;
                
                // Rising stops within 0.1 of the target height.
                if (tempPosition.y < adjustedY - 0.1f)
                {
                  
                    // The rise rate drops by jumpAccelerateIterator each frame until it is at or
                    // below jumpAccelerateLow, then holds at 0.06 by default. Starting from 0.14,
                    // the first frame uses 0.05 and later frames use 0.06.
                    if (jumpAcceleration > jumpAccelerateLow)
                    {
                        jumpAcceleration -= jumpAccelerateIterator;
                    }
                    else
                    {
                        jumpAcceleration = jumpAccelerateLow;
                    }
                    // Each frame closes a share of the remaining gap, scaled so that at 100 frames
                    // per second the share applies once per frame. At 60 fps a rate of 0.06 closes
                    // about 10% of the gap per frame, so the rise slows near the peak.
                    tempPosition.y += remainingRise * jumpAcceleration * (Time.deltaTime * 100f);

                } else
                {
                    // Peak reached: snap to it, mark the player as falling and start the fall from
                    // rest.
                    isFalling = true;
                    tempPosition.y = adjustedY;
                    jumpingUp = false;
                    fallAcceleration = 0;
                    fallAccelerationModifier = fallAccelerationLow;

                }
            }

            if (!jumpingUp)
            {
                if (!onGround && !onRamp)
                {
                    // The modifier grows by fallIterator unless the result would reach
                    // fallAccelerationHigh, in which case it is set to fallAccelerationHigh.
                    if (fallAccelerationModifier * fallIterator < fallAccelerationHigh)
                    {
                        fallAccelerationModifier *= fallIterator;
                    }
                    else
                    {
                        
                        fallAccelerationModifier = fallAccelerationHigh;
                    }
                    // Fall speed grows by deltaTime × modifier and is subtracted directly from y.
                    // After one second at 60 fps with a 2.2 modifier, the player drops about 2.2
                    // units per frame.
                    fallAcceleration += (Time.deltaTime * fallAccelerationModifier);
                    tempPosition.y -= fallAcceleration;
                    // Clamps to groundOffset above the point found by this frame's ground cast,
                    // and lands.
                    if (tempPosition.y < rayTarget.point.y + groundOffset)
                    {
                        tempPosition.y = rayTarget.point.y + groundOffset;
                        fallAcceleration = 0f;
                        onGround = true;
                    }
                }
                
            }
            // On a ramp the player climbs 0.4 units and moves 0.1 further forward per frame, with
            // the fall state cleared.
            if (onRamp)
            {
                fallAccelerationForLanding = 0f;
                fallAcceleration = 0f;
                onGround = true;
                tempPosition.y += 0.4f;
                tempPosition.z += 0.1f;
                distanceToGround = 0f;
            }

            // OnFalling fires on every airborne frame that is not rising, not only once.
            if (!jumpingUp && !onGround && !onRamp)
            {
                isFalling = true;
                if (OnFalling != null)
                {
                    OnFalling(this, EventArgs.Empty);
                }
            }
            // Every grounded frame resets the jump allowance and the fall state.
            if (onGround)
            {
                totalJumps = 0;
                fallAcceleration = 0f;
                fallAccelerationModifier = fallAccelerationLow;
                onGroundCounter++;
                if (onGroundCounter > 20)
                {
                    fallDistance = 0f;
                }
            }
            else
            {
                onGroundCounter = 0;
            }

            // Single write-back of all of this frame's movement.
            transformComponent.position = tempPosition;
        }
    }     
}
