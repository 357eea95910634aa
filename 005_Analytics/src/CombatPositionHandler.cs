/*
 * Steps a battle character toward or away from its current opponent by writing a step direction
 * and a distance into its Animator, which then plays the move. Start subscribes to the battle
 * loader's opponent change, disabled and died events for either the player side or the enemy side,
 * and loads the first opponent's anchor data. AnimatorStateEnter picks one of three actions: start
 * a retreat to spawn, finish that retreat, or arm normal movement. While movement is armed, Update
 * compares the actors' distance with the preferred distance and sets the step. A retreat requested
 * outside the Ready state waits for the next Ready entry, and a finished player retreat starts the
 * next-enemy spawn timer.
 */
using UnityEngine;
using OpenLib.Util;

public class CombatPositionHandler : MonoBehaviour
{
    /// <summary>
    /// Hashed animator parameters. ID_Step carries -1, 0 or 1 for back, stay or forward, and
    /// MoveCurve carries the distance to cover.
    /// </summary>
    private static readonly int ID_Step = Animator.StringToHash("ID_Step");
    private static readonly int MoveCurve = Animator.StringToHash("MoveCurve");
    private static readonly int IsMovingBackToSpawn = Animator.StringToHash("IsMovingBackToSpawn");

    /// <summary>
    /// Edge-to-edge gap, in world units, below which this character backs away from an opponent
    /// that is near a wall or down.
    /// </summary>
    public const float MOVE_BACK_EPSILON = 1f;

    public Transform PositionAnchor;

    public float m_MoveDelay = 1f;

    public float BestDistanceWithOpponent { get; set; }
    public bool DisableMovement { get; set; }

    private Animator m_Animator;
    private Character m_Character;
    private Character m_OpponentCharacter;
    private float m_MinimalDistBetweenActor;
    /// <summary>
    /// Dead zone for CheckMoveForward: gaps strictly between the backward and forward thresholds
    /// produce step 0.
    /// </summary>
    private float m_ForwardThreshold;
    private float m_BackwardThreshold;
    /// <summary>
    /// Set only by CheckMovement, and true only when the last state entered was Ready; Update moves
    /// the character only while this is true.
    /// </summary>
    private bool m_CanMoveCharacter;
    /// <summary>
    /// Countdown in seconds between forward step decisions, reloaded from m_MoveDelay after each
    /// decision.
    /// </summary>
    private float m_MoveTimer;
    private Color debugColor;
    private float m_OpponentAnchorOffset;
    private float m_AnchorOffset;
    private Animator m_OpponentAnimator;
    private Transform m_InitialTransform;

    /// <summary>
    /// A retreat was requested while the character was not in Ready, so it runs at the next Ready
    /// entry.
    /// </summary>
    private bool m_MoveBackToSpawnWhenReady;
    /// <summary>
    /// A retreat is in progress; it blocks Update's movement until AnimatorStateEnter sees Ready
    /// again.
    /// </summary>
    private bool m_MovingBackToSpawn;

    // Trying to prevent a useless move due to near wall
    private bool m_CanMoveBackDueToNearWall = true;

    void Start()
    {
        m_Character = GetComponent<Character>();
        Character opponent = BattleLoaderTemp.Instance.GetOpponentOf(gameObject);

        if (m_Character.IsPlayer)
        {
            BattleLoaderTemp.Instance.OnEnemyChange += OnOpponentChange;
            BattleLoaderTemp.Instance.OnEnemyDisabled += onEnemyDisabled;
            BattleLoaderTemp.Instance.OnEnemyDied += onOpponentDied;
            m_InitialTransform = BattleLoaderTemp.Instance.m_PlayerStartPos;
            debugColor = Color.green;
            m_ForwardThreshold = 0.25f;
            m_BackwardThreshold = -0.25f;
        }
        else
        {
            BattleLoaderTemp.Instance.OnToaChange += OnOpponentChange;
            BattleLoaderTemp.Instance.OnToaDisabled += onToaDisabled;
            BattleLoaderTemp.Instance.OnToaDied += onOpponentDied;
            m_InitialTransform = BattleLoaderTemp.Instance.m_EnemyStartPos;
            debugColor = Color.red;
            m_ForwardThreshold = 0.25f;
            // A -100 lower bound means the enemy ignores any negative gap down to -100 and holds
            // still.
            m_BackwardThreshold = -100;
        }

        if (opponent != null)
        {
            // The old unit is passed as null, so the re-check in OnOpponentChange is skipped;
            // m_Animator is not assigned until the next line.
            OnOpponentChange(opponent.gameObject, null);
        }
        m_Animator = GetComponent<Animator>();
    }

    void OnDestroy()
    {
        // Removing a handler that was never added is a no-op in C#, so both sides' handlers can be
        // removed unconditionally.
        if (BattleLoaderTemp.IsInstantiated)
        {
            BattleLoaderTemp.Instance.OnToaChange -= OnOpponentChange;
            BattleLoaderTemp.Instance.OnEnemyChange -= OnOpponentChange;
            BattleLoaderTemp.Instance.OnEnemyDisabled -= onEnemyDisabled;
            BattleLoaderTemp.Instance.OnToaDisabled -= onToaDisabled;
            BattleLoaderTemp.Instance.OnEnemyDied -= onOpponentDied;
            BattleLoaderTemp.Instance.OnToaDied -= onOpponentDied;
        }
    }

    private void OnOpponentChange(GameObject aNewUnit, GameObject aOldUnit)
    {
        if (aNewUnit != null)
        {
            m_OpponentAnimator = aNewUnit.GetComponent<Animator>();
            m_OpponentCharacter = aNewUnit.GetComponent<Character>();
            m_OpponentAnchorOffset = m_OpponentCharacter.m_AnchorPosition.localPosition.magnitude;
            m_AnchorOffset = m_Character.m_AnchorPosition.localPosition.magnitude;
            // The minimal centre distance is the sum of both anchor offsets. Example: offsets of
            // 1.5 and 2 keep the actors at least 3.5 apart.
            m_MinimalDistBetweenActor = m_OpponentAnchorOffset + m_AnchorOffset;

            // When the replaced opponent is the previous Toa, movement is re-armed at once
            // according to whether this character is already in Ready.
            if (aOldUnit != null && aOldUnit == BattleLoaderTemp.Instance.PreviousToa)
            {
                CheckMovement(0, m_Animator.RunningStateIsTag(0, EAnimationState.Ready.ToString()));
            }
        }
        else
        {
            m_OpponentCharacter = null;
            // With no opponent, the minimal distance drops to zero.
            m_MinimalDistBetweenActor = 0.0f;
        }
    }

    private void onOpponentDied(GameObject aOpponentGO, ETOA aOpponentGOId)
    {
        // Forwards to the int overload so both death events share one handler.
        onOpponentDied(aOpponentGO, (int)aOpponentGOId);
    }

    private void onOpponentDied(GameObject aOpponentGO, int aOpponentGOId)
    {
        // Stops Update entirely; only MoveBackToSpawnPos clears this flag again.
        DisableMovement = true;
    }

    private void onEnemyDisabled(GameObject aOpponentGO, int aOpponentGOId)
    {
        if (Debug.isDebugBuild)
        {
            Debug.Log("onEnemyDisabled");
        }

        // With no next enemy queued, the player stays where it is.
        if (BattleLoaderTemp.Instance.NextEnemy == null)
        {
            return;
        }
        
        if (m_Animator.RunningStateIsTag(0, EAnimationState.Ready.ToString()))
        {
            MoveBackToSpawnPos();
        }
        else
        {
            // The animator flag is raised now, while MoveBackToSpawnPos itself runs on the next
            // Ready entry.
            m_Animator.SetBool(IsMovingBackToSpawn, true);
            m_MoveBackToSpawnWhenReady = true;
        }
    }


    private void onToaDisabled(GameObject aOpponentGO, ETOA aOpponentGOId)
    {
        if (Debug.isDebugBuild)
        {
            Debug.Log("onToaDisabled");
        }

        if (m_Animator.RunningStateIsTag(0, EAnimationState.Ready.ToString()))
        {
            MoveBackToSpawnPos();
        }
        else
        {
            m_MoveBackToSpawnWhenReady = true;
        }
    }

    private void MoveBackToSpawnPos()
    {
        // Lifts a death-triggered stop. Update still skips movement until m_MovingBackToSpawn
        // clears.
        DisableMovement = false;
        Vector3 charactPosOnGround = m_InitialTransform.position - transform.position;
        // Step sign comes from whether spawn lies ahead of or behind the facing. Example: spawn 3
        // units behind gives ID_Step -1 and MoveCurve 3. Mathf.Sign(0) is 1, so standing exactly
        // at spawn gives step 1 with distance 0.
        float front = Mathf.Sign(Vector3.Dot(transform.forward, charactPosOnGround));
        float dist = Vector3.Distance(m_InitialTransform.position, transform.position);
        m_Animator.SetInteger(ID_Step, (int) front);
        m_Animator.SetFloat(MoveCurve, dist);
        m_Animator.SetBool(IsMovingBackToSpawn, true);
        m_MovingBackToSpawn = true;
    }

    public void AnimatorStateEnter(int layerIndex)
    {
        // MotionCurvesHandler multiplies PowerCurve by MoveCurve. Resetting it to 1 outside Move
        // states lets those states play at their authored scale.
        if (!m_Animator.RunningStateIsTag(layerIndex, EAnimationState.Move.ToString()))
        {
            m_Animator.SetFloat(MoveCurve, 1f);
        }
        
        bool isIdle = m_Animator.RunningStateIsTag(layerIndex, EAnimationState.Ready.ToString());
        // Order matters: a deferred retreat starts first, then a Ready entry after a retreat ends
        // it, and only otherwise is normal movement re-armed.
        if (m_MoveBackToSpawnWhenReady && isIdle)
        {
            m_MoveBackToSpawnWhenReady = false;
            MoveBackToSpawnPos();
        }
        else if (m_MovingBackToSpawn && isIdle)
        {
           m_Animator.SetBool(IsMovingBackToSpawn, false);
           m_MovingBackToSpawn = false;

            if (m_Character.IsPlayer)
            {
                BattleLoaderTemp.Instance.StartSpawnNextEnemyTimer();
            }
        }
        else
        {
            CheckMovement(layerIndex, isIdle);
        }

        // Attacking or being hurt re-arms the one-time wall backoff used in Update.
        if (m_Animator.RunningStateIsTag(layerIndex, EAnimationState.Attack.ToString()) ||
            m_Animator.RunningStateIsTag(layerIndex, EAnimationState.Hurt.ToString()))
        {
            m_CanMoveBackDueToNearWall = true;
        }
    }

    private void CheckMovement(int layerIndex, bool aIsReady)
    {
        // The step is cleared on every state entry, so a step is never replayed from a stale
        // value.
        m_Animator.SetInteger(ID_Step, 0);
        
        if (aIsReady)
        {
            m_CanMoveCharacter = true;
            // Arming resets the timer, so the first forward step waits a full m_MoveDelay unless
            // this character is near a wall.
            m_MoveTimer = m_MoveDelay;
        }
        else
        {
            m_CanMoveCharacter = false;
        }
    }

    private void Update()
    {
        // Everything is frozen while movement is disabled or while the current Toa is summoning.
        if (DisableMovement || BattleLoaderTemp.Instance.CurrentToa.GetComponent<SummonHandler>().IsInSummon)
        {
            return;
        }

        if (Application.isEditor)
        {
            // Editor-only marker at the preferred distance ahead, raised one unit along up.
            Vector3 targetPos = transform.forward * BestDistanceWithOpponent + transform.position + transform.up;
            DrawUtil.DrawPos(targetPos, debugColor);
        }

        if (!m_MovingBackToSpawn &&
            m_CanMoveCharacter &&
            !m_OpponentAnimator.RunningStateIsTag(0, EAnimationState.Move.ToString()))
        {
            float distBetweenActor = Vector3.Distance(m_OpponentCharacter.transform.position, m_Character.transform.position);
            float usedDist = Mathf.Max(BestDistanceWithOpponent, m_MinimalDistBetweenActor);
            // Example: 10 apart, best 4 and minimal 3.5 give usedDist 4 and a gap of 6. At 3 apart
            // the gap clamps to 0, so this value is never negative.
            float dist = Mathf.Max(0, distBetweenActor - usedDist);

            // Backing off replaces approaching when the opponent has its back near a wall, or is a
            // player who is down.
            if (m_OpponentCharacter.m_MotionCurveHandler.IsNearWall || (m_OpponentCharacter.IsPlayer && m_OpponentCharacter.m_HurtHandler.IsDown()))
            {
                // Centre distance minus both anchor offsets gives the edge-to-edge gap compared
                // against MOVE_BACK_EPSILON.
                float actualDistBetweeActor = distBetweenActor - m_AnchorOffset - m_OpponentAnchorOffset;
                // A non-player character gets one immediate 8-unit backstep per re-arm when the
                // opponent is near a wall; after that it backs off only when the gap falls below
                // 1.
                if (m_CanMoveBackDueToNearWall && m_OpponentCharacter.m_MotionCurveHandler.IsNearWall && !m_Character.IsPlayer)
                {
                    m_CanMoveBackDueToNearWall = false;
                    m_MoveTimer = m_MoveDelay;
                    MoveBack(8f);
                }
                else 
                {
                    if (actualDistBetweeActor < MOVE_BACK_EPSILON)
                    {
                        m_MoveTimer = m_MoveDelay;
                        MoveBack(8f);
                    }
                }
            }
            else
            {
                CheckMoveForward(dist);
            }
        }
    }

    private void MoveBack(float aDistance)
    {
        m_Animator.SetInteger(ID_Step, -1);
        m_Animator.SetFloat(MoveCurve, aDistance);
    }

    private void CheckMoveForward(float aDistance)
    {
        m_MoveTimer -= Time.deltaTime;

        // Being near a wall skips the wait and decides a step every frame.
        if (m_MoveTimer <= 0 || m_Character.m_MotionCurveHandler.IsNearWall)
        {
            m_MoveTimer = m_MoveDelay;

            // Example: with the player's thresholds, a gap of 6 gives step 1 and MoveCurve 6,
            // while a gap of 0.2 gives step 0.
            int step = (int)Mathf.Sign(aDistance);
            if (aDistance < m_ForwardThreshold && aDistance > m_BackwardThreshold)
            {
                step = 0;
            }

            m_Animator.SetInteger(ID_Step, step);
            m_Animator.SetFloat(MoveCurve, Mathf.Abs(aDistance));
        }
    }
}
