/*
 * Moves the character from animator curves. Each frame outside a transition, it places the body at
 * the position captured when the current state began, plus a forward distance (ForwardCurve ×
 * PowerCurve × MoveCurve) and an up offset. Raycasts against walls shorten the forward distance.
 * The result is then clamped so the fighters neither cross nor drift past the maximum distance,
 * and kept at or above the player's start height. IsNearWall is refreshed every frame from a short
 * backward ray, and ForcePosition overrides a single frame. CombatPositionHandler writes
 * MoveCurve, so the step distance it requests scales the motion here.
 */
using UnityEngine;

public class MotionCurvesHandler : MonoBehaviour
{
	/// <summary>
	/// Rays start this far behind their origin, so a wall touching the origin is hit at a distance
	/// of about 0 and yields no motion.
	/// </summary>
	private const float CHECK_WALL_LIMIT_EPSILON = 0.01f;
    private const float IS_NEAR_WALL_RAY_LENGHT = 7f;
	/// <summary>
	/// The backward check uses a ray long enough to reach the arena's far wall.
	/// </summary>
	private const float ARENA_LENGTH = 500f;

	public Transform PositionAnchor;
	public float m_MaxDistanceWithOpponent = 15f;
    public bool IsNearWall
    {
        get;
        private set;
    }

    private Transform OpponentPositionAnchor;
    private GameObject m_Opponent;
	private Animator m_Animator;

	private Vector3 m_PositionOnStateEnter;
	/// <summary>
	/// The anchor's distance, laid along the facing, computed once at Start; it places this body
	/// relative to the opponent's anchor.
	/// </summary>
	private Vector3 m_OffsetWithAnchor;

	private int m_ParamPower = Animator.StringToHash("PowerCurve");
	private int m_ParamUp = Animator.StringToHash("UpCurve");
	private int m_ParamForward = Animator.StringToHash("ForwardCurve");
	private int m_ParamMove = Animator.StringToHash("MoveCurve");

	private float Power
	{
		get
		{
			// Example: PowerCurve 0.5 with MoveCurve 6 gives a power of 3.
			return m_Animator.GetFloat(m_ParamPower) * m_Animator.GetFloat(m_ParamMove);
		}
	}

	private float UpMotion
	{
		get
		{
			return m_Animator.GetFloat(m_ParamUp);
		}
	}

	private float ForwardMotion
	{
		get
		{
			// With ForwardCurve at 1, that power of 3 moves the body 3 units forward from the
			// state-start position.
			return m_Animator.GetFloat(m_ParamForward) * Power;
		}
	}

	private bool m_ForcePos = false;
	private Vector3 m_ForcedPos;

	private float m_StartHeight;

	void Start()
	{
        Character character = GetComponent<Character>();
        m_Animator = GetComponent<Animator>();
		m_PositionOnStateEnter = transform.position;
		m_OffsetWithAnchor = transform.forward * (PositionAnchor.position - m_PositionOnStateEnter).magnitude;
		// Both fighters use the player's start height as their floor.
		m_StartHeight = BattleLoaderTemp.Instance.m_PlayerStartPos.position.y;

        Character opponent = BattleLoaderTemp.Instance.GetOpponentOf(gameObject);

        if (character.IsPlayer)
        {
            BattleLoaderTemp.Instance.OnEnemyChange += OnOpponentChange;
        }
        else
        {
            BattleLoaderTemp.Instance.OnToaChange += OnOpponentChange;
        }

        OnOpponentChange(opponent.gameObject, null);
        // Computed once here, so IsNearWall is valid before the first Update.
        UpdateIsNearWall();
    }

    void OnDestroy()
    {
        if (BattleLoaderTemp.IsInstantiated)
        {
            BattleLoaderTemp.Instance.OnToaChange -= OnOpponentChange;
            BattleLoaderTemp.Instance.OnEnemyChange -= OnOpponentChange;
        }
    }

    private void OnOpponentChange(GameObject newOpponent, GameObject oldOpponent)
    {
        m_Opponent = newOpponent;
        if (newOpponent != null)
        {
            OpponentPositionAnchor = newOpponent.GetComponent<Character>().m_AnchorPosition;
        }
    }

	public void AnimatorStateEnter(int layerIndex)
	{
        Vector3 entryPosition = transform.position;

        // Little hack to make sure we stay on the ground after summoning
        if (entryPosition.y < 2f)
        {
            // Heights below 2 snap to 0 at state start; Update then lifts the body back to
            // m_StartHeight.
            entryPosition.y = 0f;
        }

        m_PositionOnStateEnter = entryPosition;
	}

	void Update()
	{
		// A forced position is applied for one frame and skips curve motion for that frame; during
		// a transition the body is not moved.
		if (m_ForcePos)
		{
			m_ForcePos = false;
			transform.position = m_ForcedPos;
		}
		else if (!m_Animator.IsInTransition(0))
		{
			// Position is rebuilt from the state-start base every frame, so the curves give
			// absolute offsets rather than accumulated steps.
			float forwardMotion = CheckWallLimitReached(ForwardMotion);
			transform.position = m_PositionOnStateEnter + transform.forward * forwardMotion + transform.up * UpMotion;

			if (forwardMotion != 0f)
			{
				ClampMovement();
			}

			// The body is never allowed below the start height.
			if (transform.position.y < m_StartHeight)
			{
				Vector3 newPos = transform.position;
				newPos.y = m_StartHeight;
				transform.position = newPos;
			}
		}

        UpdateIsNearWall();
    }

    private void ClampMovement()
    {
        // Without an active opponent, the wall raycasts are the only limit.
        if (m_Opponent == null || !m_Opponent.activeSelf)
        {
            return;
        }

        Vector3 myPos = transform.position;
        Vector3 pointToOpponent = myPos - OpponentPositionAnchor.position;
        Vector3 pointToMe = myPos - PositionAnchor.position;
        Vector3 opponentToMe = OpponentPositionAnchor.position - PositionAnchor.position;

        // If we're passing over each other
        if (pointToMe.sqrMagnitude > pointToOpponent.sqrMagnitude || Vector3.Dot(pointToMe, pointToOpponent) < 0f)
        {
            // The pivot is nearer the opponent's anchor than its own, or lies between the two
            // anchors, so the fighters have crossed. It snaps back so that its own anchor sits on
            // the opponent's anchor.
            transform.position = OpponentPositionAnchor.position - m_OffsetWithAnchor;
        }
        // If we're too far and need to be pulled together
        else if (opponentToMe.sqrMagnitude > m_MaxDistanceWithOpponent * m_MaxDistanceWithOpponent)
        {
            // Pulls the body back so the anchors stay m_MaxDistanceWithOpponent apart.
            transform.position = OpponentPositionAnchor.position - m_OffsetWithAnchor - transform.forward * m_MaxDistanceWithOpponent;
        }
    }

    private float CheckWallLimitReached(float aMotion)
    {
        // Zero motion takes the forward path.
        if (aMotion >= 0)
        {
            return CheckForwardLimit(aMotion);
        }
        
        return CheckBackwardLimit(aMotion);
    }

    private float CheckForwardLimit(float aMotion)
    {
        // Forward rays run only without an active opponent; with one, ClampMovement bounds the
        // motion. Example: motion 3 with a wall hit at 2.01 returns 2.0.
        if (m_Opponent == null || !m_Opponent.activeSelf)
        {
            Vector3 forw = transform.forward;
            RaycastHit hit;
            bool wall = Physics.Raycast(m_PositionOnStateEnter - forw * CHECK_WALL_LIMIT_EPSILON, forw, out hit, aMotion + CHECK_WALL_LIMIT_EPSILON);
            
            if (wall)
            {
                if (hit.distance - CHECK_WALL_LIMIT_EPSILON <= 0f)
                {
                    return 0f;
                }

                if (hit.distance - CHECK_WALL_LIMIT_EPSILON >= aMotion)
                {
                    return aMotion;
                }

                return hit.distance - CHECK_WALL_LIMIT_EPSILON;
            }
        }
        
        return aMotion;
    }

    private float CheckBackwardLimit(float aMotion)
    {
        RaycastHit hit;
        Vector3 forw = transform.forward;
        float motion = Mathf.Abs(aMotion);
        // No hit within the arena length returns 0, so the body moves back only when a wall is
        // found behind it. Example: motion -3 with a hit at 1.51 returns -1.5.
        bool wall = Physics.Raycast(m_PositionOnStateEnter + forw * CHECK_WALL_LIMIT_EPSILON, -forw, out hit, ARENA_LENGTH);
        
        if (wall)
        {
            if (hit.distance - CHECK_WALL_LIMIT_EPSILON <= 0f)
            {
                return 0f;
            }

            if (hit.distance - CHECK_WALL_LIMIT_EPSILON >= motion)
            {
                return aMotion;
            }

            return Mathf.Sign(aMotion) * (hit.distance - CHECK_WALL_LIMIT_EPSILON);
        }
        
        return 0f;
    }

    public void UpdateIsNearWall()
    {
        // Measured from the state-start position rather than the current one: true when a wall
        // lies within 7 units behind.
        IsNearWall = Physics.Raycast(m_PositionOnStateEnter + transform.forward * CHECK_WALL_LIMIT_EPSILON, -transform.forward, IS_NEAR_WALL_RAY_LENGHT + CHECK_WALL_LIMIT_EPSILON);
    }

    /// <summary>
    /// Takes effect on the next Update and lasts one frame.
    /// </summary>
    public void ForcePosition(Vector3 aForcedPos)
    {
        m_ForcedPos = aForcedPos;
        m_ForcePos = true;
    }
}
