/*
 * Drives a fighter's block. OnStartBlock and OnEndBlock set a request flag, and each Update turns
 * it into the animator's IsBlocking bool only while no complex QTE runs, the fighter is alive and
 * fighting is allowed. The IsBlocking property also requires the animator to be in a state tagged
 * Block, which AnimatorStateEnter records. On an enemy, the AIController's attack start and stop
 * events switch block warning particles on and off and run a short glow on the character material.
 * On the player, QTE events set and clear the complex-QTE flag that suppresses blocking.
 */
using System;
using System.Collections;
using BelmeZa;
using UnityEngine;
using System.Collections.Generic;

public class BlockHandler : MonoBehaviour
{
	public bool m_IsPlayer;
    public ActionBlockData m_BlockData;
	/// <summary>
	/// Input side of blocking, read every frame by Update and checked by the opponent's glow
	/// coroutine.
	/// </summary>
	private bool m_BlockRequested;
	/// <summary>
	/// Whether the state last entered on the layer passed to AnimatorStateEnter carries the Block
	/// tag.
	/// </summary>
	private bool m_InBlockState;

	private Animator m_Animator;
    private HealthHandler m_HealthHandler;

    //FX
    public GameObject m_BlockFX;
    public GameObject m_BlockOutFX;

    public SkinnedMeshRenderer m_CharacterMaterial;

    /// <summary>
    /// Blockable flag of the last enemy attack event; only a change from false to true restarts
    /// particles and glow, and only a true value lets the stop event fade them out.
    /// </summary>
    private bool m_LastSetFXStatus = false;
    /// <summary>
    /// True while a QTE other than SimpleTap runs; Update then keeps the animator out of block.
    /// </summary>
    private bool m_AComplexQTEIsHappening = false;

    private int m_ParamIsBlocking = Animator.StringToHash("IsBlocking");

    /// <summary>
    /// Both events fire only when the request flag actually changes, so repeated start or end calls
    /// raise them once.
    /// </summary>
    public event Action OnBlockRequestingStarted;
    public event Action OnBlockRequestingEnded;

    /// <summary>
    /// A requested block counts only after the animator has both the bool set and a Block-tagged
    /// state entered.
    /// </summary>
    public bool IsBlocking
    {
        get
        {
            return m_Animator.GetBool(m_ParamIsBlocking) && m_InBlockState;
        }
    }

	private void Start()
	{
		m_Animator = GetComponent<Animator>();
        m_HealthHandler = GetComponent<HealthHandler>();

        // Sets the animator's IsToa bool to whether this handler belongs to the player.
        m_Animator.SetBool("IsToa", m_IsPlayer);

        if (!m_IsPlayer)
        {
            // An enemy without an AIController gets no warning FX and no glow.
            AIController aiController = GetComponent<AIController>();
            if (aiController != null)
            {
                aiController.OnEnemyStartAttacking += onEnemyStartAttacking;
                aiController.OnEnemyStopAttacking += onEnemyStopAttacking;
            }
        }
        else
        {
            // Success and failure both end the complex-QTE state, so either result lets blocking
            // resume.
            QTEWindowHandler qteHandler = GetComponent<QTEWindowHandler>();
            qteHandler.QTEStarted += onQTEStarted;
            qteHandler.QTESucceeded += onQTEEnded;
            qteHandler.QTEFailed += onQTEEnded;
        }

        // Starts with the complex-QTE flag cleared so blocking is possible from the first frame.
        onQTEEnded();
	}

    private void OnEnable()
    {
        // Adds back what OnDisable removed; the first time, before Start has run, Start adds them.
        AIController aiController = GetComponent<AIController>();
        if (m_Animator != null && !m_IsPlayer && aiController != null)
        {
            aiController.OnEnemyStartAttacking += onEnemyStartAttacking;
            aiController.OnEnemyStopAttacking += onEnemyStopAttacking;
        }
    }

    private void OnDisable()
    {
        AIController aiController = GetComponent<AIController>();
        if (aiController != null)
        {
            aiController.OnEnemyStartAttacking -= onEnemyStartAttacking;
            aiController.OnEnemyStopAttacking -= onEnemyStopAttacking;
        }
    }

    private void OnDestroy()
    {
        // For an enemy this unsubscribes from the AIController on BattleLoaderTemp's CurrentEnemy,
        // and only while that singleton still exists.
        if (MonoSingleton<BattleLoaderTemp>.IsInstantiated == true && m_IsPlayer == false)
        {
            GameObject toa = MonoSingleton<BattleLoaderTemp>.Instance.CurrentEnemy;

            if (toa != null)
            {
                AIController aiController = toa.GetComponent<AIController>();
                aiController.OnEnemyStartAttacking -= onEnemyStartAttacking;
                aiController.OnEnemyStopAttacking -= onEnemyStopAttacking;
            }
        }
        else if (m_IsPlayer == true)
        {
            QTEWindowHandler qteHandler = GetComponent<QTEWindowHandler>();
            qteHandler.QTEStarted -= onQTEStarted;
            qteHandler.QTESucceeded -= onQTEEnded;
            qteHandler.QTEFailed -= onQTEEnded;
        }
    }

    public void AnimatorStateEnter(int layerIndex)
    {
        // Called on each state entry, so entering a state without the tag clears the flag.
        m_InBlockState = Function_Util.RunningStateIsTag(m_Animator, layerIndex, AnimatorStateTag.BLOCK);
    }

    public void OnStartBlock()
    {
        if (!m_BlockRequested && OnBlockRequestingStarted != null)
            OnBlockRequestingStarted();

        m_BlockRequested = true;

        // The block sound plays on every call, even when a block was already requested.
        MonoSingleton<AudioManager>.Instance.PlaySound(ESounds.Toa_Block_SFX.ToString(), 1, 0, 0);

        // tutorial stuff
        if (MonoSingleton<TutorialManager>.Instance.CurrentStep == ETutorialStep.Block)
        {
            MonoSingleton<BattleLoaderTemp>.Instance.CurrentToa.GetComponent<Animator>().speed = 1f;
            StartCoroutine(TutorialBlock());

        }
    }

	public void OnEndBlock()
	{
        if (m_BlockRequested && OnBlockRequestingEnded != null)
            OnBlockRequestingEnded();

		m_BlockRequested = false;
 	}


    // tutorial block triggering
    private IEnumerator TutorialBlock()
    {
        // Watches 15 frames; if the request flag is false in any of them, block stays false and
        // the enemy's animator keeps its current speed, otherwise its speed is set back to 1.
        int time = 0;
        bool block = true;

        while (time < 15)
        { 
            if (m_BlockRequested == false)
            {
                block = false;
            }

            ++time;
            yield return new WaitForEndOfFrame();
        }
        
        if (block)
        {
            MonoSingleton<BattleLoaderTemp>.Instance.CurrentEnemy.GetComponent<Animator>().speed = 1f;
        }
    }

	private void Update()
	{
        // All five conditions must hold; for example, a held request while a FreeingSpirit QTE
        // runs gives false, so the animator drops out of block.
        bool isBlocking = m_BlockRequested && !m_AComplexQTEIsHappening && m_HealthHandler != null && m_HealthHandler.IsAlive
                        && BattleLoaderTemp.Instance.IsFightingCurrentlyAllowed;

        m_Animator.SetBool(m_ParamIsBlocking, isBlocking);
	}

    private void onEnemyStartAttacking(bool aIsBlockable)
    {
        // A non-blockable attack changes no FX here but sets m_LastSetFXStatus to false below, so
        // the next blockable attack restarts the effects.
        if (aIsBlockable)
        {
            m_BlockFX.SetActive(true);
            ParticleSystem[] particleSystems = m_BlockFX.GetComponentsInChildren<ParticleSystem>(true);

            foreach (ParticleSystem particleSystem in particleSystems)
            {
                particleSystem.enableEmission = true;
            }
        }

        // Back-to-back blockable attacks keep the running particles and glow; only a switch from
        // non-blockable restarts them.
        if (m_LastSetFXStatus == false && aIsBlockable)
        {
            ParticleSystem[] particleSystems = m_BlockFX.GetComponentsInChildren<ParticleSystem>();

            foreach (ParticleSystem particleSystem in particleSystems)
            {
                particleSystem.Clear();
                particleSystem.Play();
            }

            StartCoroutine("AnticipationTimeScaling");
        }

        m_LastSetFXStatus = aIsBlockable;
    }

    /// <summary>
    /// Glows the first character material white, unless this fighter already requests a block: the
    /// glow rises from 0 toward 1.5 over 0.5 s, stops rising early once the opponent blocks or
    /// requests a block, then falls back over the time already spent.
    /// </summary>
    private IEnumerator AnticipationTimeScaling()
    {
        if(m_BlockRequested)
            yield break;
        
        float timeToWait = 0.5f;
        float initialTimeToWait = timeToWait;

        Material characterMaterial = null;
        if (m_CharacterMaterial != null)
        {
            characterMaterial = m_CharacterMaterial.materials[0];
        }

        
        while(timeToWait > 0)
        {
            timeToWait -= Time.deltaTime;

            
            Character opponent = BattleLoaderTemp.Instance.GetOpponentOf(gameObject);
            // Breaking here makes the fade below start from the glow reached so far rather than
            // from 1.5.
            if (opponent != null && (opponent.GetComponent<BlockHandler>().IsBlocking || opponent.GetComponent<BlockHandler>().m_BlockRequested))
                break;

            if (characterMaterial != null)
            {
                Color col = Color.white;

                characterMaterial.EnableKeyword("UNITYMOMENT_ON");
                characterMaterial.DisableKeyword("UNITYMOMENT_OFF");

                characterMaterial.SetColor("_UnityMomentColor", col);
                // Example: with 0.25 s of 0.5 left, glow is Lerp(0, 1.5, 0.5) = 0.75.
                float glow = Mathf.Lerp(0.0f, 1.5f, 1 - timeToWait / initialTimeToWait);
                characterMaterial.SetFloat("_UnityMomentGlow", glow);

                characterMaterial.SetFloat("_UnityMomentMask", 1.5f);
            }

            yield return null;
        }

        // Runs the same ramp backwards until timeToWait passes 0.5, where Lerp's clamping leaves
        // the glow at 0.
        while (timeToWait <= initialTimeToWait)
        {
            timeToWait += Time.deltaTime;

            if (characterMaterial != null)
            {
                Color col = Color.white;

                characterMaterial.EnableKeyword("UNITYMOMENT_ON");
                characterMaterial.DisableKeyword("UNITYMOMENT_OFF");

                characterMaterial.SetColor("_UnityMomentColor", col);
                float glow = Mathf.Lerp(0.0f, 1.5f, 1 - timeToWait / initialTimeToWait);
                characterMaterial.SetFloat("_UnityMomentGlow", glow);
                characterMaterial.SetFloat("_UnityMomentMask", 1.5f);
            }

            yield return null;
        }
    }

    private void onEnemyStopAttacking()
    {
        // Only after a blockable attack: block FX stop emitting new particles and the optional
        // block-out FX replays from the start.
        if (m_LastSetFXStatus == true)
        {
            ParticleSystem[] particleSystems = m_BlockFX.GetComponentsInChildren<ParticleSystem>(true);

            foreach (ParticleSystem particleSystem in particleSystems)
            {
                particleSystem.enableEmission = false;
            }

            if (m_BlockOutFX != null)
            {
                m_BlockOutFX.SetActive(true);
                particleSystems = m_BlockOutFX.GetComponentsInChildren<ParticleSystem>(true);

                foreach (ParticleSystem particleSystem in particleSystems)
                {
                    particleSystem.Clear();
                    particleSystem.Play();
                }                
            }
        }

        m_LastSetFXStatus = false;
    }

    private void OnApplicationPause(bool aIsPaused)
    {
        // Ends a held block when the app pauses, so the request flag and OnBlockRequestingEnded do
        // not stay set through the pause.
        if (m_BlockRequested && aIsPaused)
        {
            OnEndBlock();
        }
    }

    private void onQTEStarted(BaseQTEParams aQTE)
    {
        // SimpleTap QTEs still allow blocking; every other type suppresses it until QTESucceeded
        // or QTEFailed.
        if (aQTE.QTEType != QTE_Type.SimpleTap)
        {
            m_AComplexQTEIsHappening = true;
        }
    }

    private void onQTEEnded()
    {
        m_AComplexQTEIsHappening = false;
    }
}
