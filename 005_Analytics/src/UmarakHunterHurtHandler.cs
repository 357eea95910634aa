/*
 * Replaces the Umarak hunter's normal death with a scripted fake defeat. HandleDeath stops
 * hurting, the AI and the opponent's CombatPositionHandler, zeroes the hurt and attack parameters,
 * sends an attack state back to idle, reports BossFakeDied and starts WaitReadyBeforeDeath. That
 * coroutine sets m_IgnoreStateEnter, waits for a "Ready" state on layer 0, picks a defeat variant
 * from progression and fires "UmarakDefeated". While state-enter handling is ignored, reaching a
 * "HurtToOutDone" state deactivates the object and reports it to BattleLoaderTemp. Animation
 * events trigger a camera shake and a two-phase glow then mask fade.
 */
using UnityEngine;
using System.Collections;
using BelmeZa;
using System.Collections.Generic;

public class UmarakHunterHurtHandler : HurtHandler
{
    public List<SkinnedMeshRenderer>    m_SkinnedMeshRenderers;
    /// <summary>
    /// Length of the whole fade in frames; each phase runs m_FadeOutFrame / 2 in integer division,
    /// so 31 gives 15 frames per phase.
    /// </summary>
    public int                          m_FadeOutFrame;
    public float                        m_BeginGlow;
    public float                        m_EndGlow;


    public float                        m_BeginMask;
    public float                        m_EndMask;

    public ShakeDataSO                  m_UmarakDeathShakeCameraData;

    protected override void HandleDeath()
    {
		m_CanBeHurt = false;

		m_IsUsingIDHurtThisFrame = true;
		
		GetComponent<AIController>().enabled = false;		
		
		m_Animator.SetInteger( ID_Hurt, 0 );
		m_Animator.SetInteger( ID_Attack, 0 );
		
		if( m_Animator.RunningStateIsTag( 0, "Attack" ) )
        {
            m_Animator.SetTrigger( "ResetToIdle" );    
        }
		
		StartCoroutine("WaitReadyBeforeDeath");
		
		Character opponent          = BattleLoaderTemp.Instance.GetOpponentOf( this.gameObject );
		CombatPositionHandler cph   = opponent.GetComponent<CombatPositionHandler>();

		cph.enabled = false;
		
		BattleLoaderTemp.Instance.BossFakeDied();
    }

    /// <summary>
    /// Hashed once per instance so the int overload of SetInteger skips string lookup.
    /// </summary>
    private int UMARAK_DEFEATED_ID = Animator.StringToHash("UmarakDefeatedId");

    public override void AnimatorStateEnter( int layerIndex )
    {
		// Once the coroutine sets m_IgnoreStateEnter, base handling is skipped; nothing in this
		// class clears it again.
		if( !m_IgnoreStateEnter )
		{
        	base.AnimatorStateEnter( layerIndex );
		}
		else
		{
			if( m_Animator.RunningStateIsTag( layerIndex, "HurtToOutDone" ) )
			{
				this.gameObject.SetActive( false );
                BattleLoaderTemp.Instance.UnitDisabled( this.gameObject );
			}
		}
    }

    /// <summary>
    /// Makes the opponent play "FakeLoss" and hands control to the fake-win sequence.
    /// </summary>
    public void StunToa()
    {
		Character toa 	= BattleLoaderTemp.Instance.GetOpponentOf( this.gameObject );
		toa.GetComponent<Animator>().SetTrigger("FakeLoss");
		
		BattleLoaderTemp.Instance.StartUmarakFakeWin();
    }

    bool m_IgnoreStateEnter;

    IEnumerator WaitReadyBeforeDeath()
    {
        m_IgnoreStateEnter = true;

        while( !m_Animator.RunningStateIsTag( 0, "Ready" ) )
        {
            yield return null;
        }

        int fightCompleted = MonoSingleton<ProgressionManager>.Instance.GetCurrentBattlefieldWonFightsAmount();
        // Won fights choose the variant: 0 → 1, 1 → 2, 2 → 4 when CurrentBattlefieldId equals the
        // battlefield fight count, else 3; any other count leaves the parameter as it was before
        // the trigger fires.
        switch(fightCompleted)
        {
            case 0:
                m_Animator.SetInteger(UMARAK_DEFEATED_ID, 1);
                break;
            case 1:
                m_Animator.SetInteger(UMARAK_DEFEATED_ID, 2);
                break;
            case 2:
                if(MonoSingleton<ProgressionManager>.Instance.CurrentBattlefieldId == MonoSingleton<ProgressionManager>.Instance.m_ProgressionStatsValues.m_BattlefieldFights.Count)
                {
                    m_Animator.SetInteger(UMARAK_DEFEATED_ID, 4);
                }
                else
                {
                    m_Animator.SetInteger(UMARAK_DEFEATED_ID, 3);
                }
                break;
        }

        m_Animator.SetTrigger("UmarakDefeated");
    }

    
    void UmarakFadeOutAnimEvent( AnimationEvent aEvent )
    {
        StartCoroutine( UmarakFadeOut() );
    }

    void UmarakShakeCameraAnimEvent( AnimationEvent aEvent )
    {
        Camera.main.GetComponent<Shaker>().CustomShake( m_UmarakDeathShakeCameraData.m_Data );
    }

    IEnumerator UmarakFadeOut()
    {
        int frame = 0;
        // Phase one moves glow from begin to end; the ratio runs from 0 to (n-1)/n, so with 10
        // frames the last value set is at 0.9. If m_FadeOutFrame is below 2, both phases are
        // skipped.
        while( frame < m_FadeOutFrame / 2 )
        {
            for( int i = 0; i < m_SkinnedMeshRenderers.Count; i++ )
            {
                float frameRatio = (float) frame / (float)(m_FadeOutFrame / 2);
                float value = Mathf.Lerp( m_BeginGlow, m_EndGlow, frameRatio );
                // Renderer.material gives each renderer its own material instance, so this change
                // does not reach other objects sharing the asset.
                m_SkinnedMeshRenderers[i].material.SetFloat( "_UnityMomentGlow", value );
            }
           
            frame++;
            yield return new WaitForEndOfFrame();
        }

        // Phase two runs the same timing on the mask value after the glow phase ends.
        frame = 0;
        while( frame < m_FadeOutFrame / 2 )
        {
            for( int i = 0; i < m_SkinnedMeshRenderers.Count; i++ )
            {
                float frameRatio = (float) frame / (float)(m_FadeOutFrame / 2);
                float value = Mathf.Lerp( m_BeginMask, m_EndMask, frameRatio );
                m_SkinnedMeshRenderers[i].material.SetFloat( "_UnityMomentMask", value );
            }


            frame++;
            yield return new WaitForEndOfFrame();
        }
    }
}
