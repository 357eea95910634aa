/*
 * Runs a tug-of-war clash between the current Toa and enemy. StartTugOfWarQTE moves the Toa to a
 * fixed z offset from the enemy, plays the clash sound, starts a tug-of-war QTE on the Toa's
 * QTEWindowHandler built from ClashData, and subscribes to its result events. Either result stops
 * the sound, unsubscribes, writes the win flag to both animators and clears IsTugOfWarActive. The
 * IsTugOfWarActive setter drives animator flags, camera transitions and shakes, and while it is
 * true Update turns the camera gizmo by the QTE gauge. ClashData must be set before
 * StartTugOfWarQTE runs.
 */
using UnityEngine;
using BelmeZa;

public class TugOfWarHandler : MonoSingleton<TugOfWarHandler>
{
	/// <summary>
	/// Backing field, read every frame by UpdateCamera so the setter's side effects are not
	/// triggered on reads.
	/// </summary>
	bool m_IsTugOfWarActive;


    public CameraControllerTransitionSO m_CameraIn;
    public CameraControllerTransitionSO m_CameraOut;

    public GameObject m_CameraGizmo;
    public float m_CameraGizmoRotationSmoothing = 0.2f;
    public float m_CameraMinAngle;
    public float m_CameraMaxAngle;
    
    public ShakeDataSO m_TugOfWarShakeStart;
    public ShakeDataSO m_TugOfWarShakeEnd;
	public HitData m_TugOfWarToaHitWin;
	public HitData m_TugOfWarEnemyHitWin;

    /// <summary>
    /// SmoothDampAngle velocity, reset in SetupCamera so a new clash does not inherit the previous
    /// clash's spin.
    /// </summary>
    float m_CameraSmoothCurVel;

	public bool WaitForAttack { get; set; }
	public ActionClashData ClashData { get; set; }

    public bool IsTugOfWarWin
    {
        set
        {
            // Write-only: the Toa gets the value and the enemy its opposite, so true gives Toa
            // true and enemy false.
            CharacterAnimator toaAnimator = BattleLoaderTemp.Instance.CurrentToa.GetComponent<CharacterAnimator>();
            CharacterAnimator enemyAnimator = BattleLoaderTemp.Instance.CurrentEnemy.GetComponent<CharacterAnimator>();

            toaAnimator.SetBool("IsTugOfWarWin", value);
            enemyAnimator.SetBool("IsTugOfWarWin", !value);
        }
    }

    public bool IsTugOfWarActive 
	{
		get 
		{
			return m_IsTugOfWarActive;
		}
		set 
		{
            Animator toaAnimator = BattleLoaderTemp.Instance.CurrentToa.GetComponent<Animator>();
            Animator enemyAnimator = BattleLoaderTemp.Instance.CurrentEnemy.GetComponent<Animator>();

            if (toaAnimator != null && enemyAnimator != null)
            {
                toaAnimator.SetBool("IsTugOfWarActive", value);
                enemyAnimator.SetBool("IsTugOfWarActive", value);
            
                // Starting a clash clears both win flags so a previous clash's result is not
                // carried into this one.
                if(value)
                {
                    toaAnimator.SetBool("IsTugOfWarWin", false);
                    enemyAnimator.SetBool("IsTugOfWarWin", false);
                }
            }

			m_IsTugOfWarActive = value;
            
			if( m_IsTugOfWarActive )
            {
				Camera.main.GetComponent<CameraBlender>().AddCameraTransition(m_CameraIn.m_Transition);
				Camera.main.GetComponent<Shaker>().CustomShake(m_TugOfWarShakeStart.m_Data);

                SetupCamera(toaAnimator.transform, enemyAnimator.transform);
            }
            else
            {
				Camera.main.GetComponent<CameraBlender>().AddCameraTransition(m_CameraOut.m_Transition);
				Camera.main.GetComponent<Shaker>().CustomShake( m_TugOfWarShakeEnd.m_Data );
            }
        }
	}

    private void SetupCamera( Transform aToa, Transform aEnemy )
    {
        // Midpoint of the two fighters, e.g. Toa at z -5.6 and enemy at z 0 put the gizmo at z
        // -2.8.
        Vector3 middleCenter = ( aToa.position + aEnemy.position ) * .5f;

        m_CameraGizmo.transform.position = middleCenter;

        m_CameraSmoothCurVel = 0;
    }


    public void StartTugOfWarQTE()
    {
        GameObject toaGo = BattleLoaderTemp.Instance.CurrentToa;
        GameObject enemyGo = BattleLoaderTemp.Instance.CurrentEnemy;

        Vector3 toaPos = toaGo.transform.position;
        Vector3 enemyPos = enemyGo.transform.position;

        // Only z changes: the Toa is placed 5.6 units behind the enemy on z, keeping its own x and
        // y.
        toaPos.z = enemyPos.z - 5.6f;
        toaGo.transform.position = toaPos;

        MonoSingleton<AudioManager>.Instance.PlaySound( ESounds.Toa_Clash_SFX.ToString() );


      
        BaseQTEParams qteParams = new BaseQTEParams();
        qteParams.QTEType                   = QTE_Type.TugOfWar;
        qteParams.ForceToReach              = ClashData.QTE_ForceToReach;
        qteParams.PlayerForcePerTap         = ClashData.QTE_PlayerForcePerTap;
        qteParams.EnemyForceCurve           = ClashData.QTE_EnemyForceCurve;

        QTEWindowHandler qteWindowHandler  = BattleLoaderTemp.Instance.CurrentToa.GetComponent<QTEWindowHandler>();
        qteWindowHandler.StartQTE( qteParams, 0f, 1f );

        // UnregisterQTE removes both handlers whichever one fires, so a later StartTugOfWarQTE
        // does not stack duplicate subscriptions.
        qteWindowHandler.QTEFailed += QTEFailed;
        qteWindowHandler.QTESucceeded += QTESuccess;
    }

    void QTESuccess()
    {
        MonoSingleton<AudioManager>.Instance.StopSound( ESounds.Toa_Clash_SFX.ToString() );

        UnregisterQTE();

        // The win flag is set before the active flag drops, so the animators have the result when
        // the clash ends.
        IsTugOfWarWin = true;
        IsTugOfWarActive = false;
    }

    void QTEFailed()
    {
        MonoSingleton<AudioManager>.Instance.StopSound( ESounds.Toa_Clash_SFX.ToString() );

        UnregisterQTE();

        IsTugOfWarWin = false;
        IsTugOfWarActive = false;
    }

    void UnregisterQTE()
    {
        QTEWindowHandler qteWindowHandler  = BattleLoaderTemp.Instance.CurrentToa.GetComponent<QTEWindowHandler>();
        qteWindowHandler.QTEFailed -= QTEFailed;
        qteWindowHandler.QTESucceeded -= QTESuccess;
    }

    


    protected override void Init()
	{
		
	}

    void Update()
    {
        UpdateCamera();
    }

    void UpdateCamera()
    {
        if ( m_IsTugOfWarActive )
        {
            float ratio = QTEScreen.ActiveScreen.TugOfWar.GaugeRatio;
            // The gauge ratio picks a yaw between the two limits, e.g. -20 and 20 with ratio 0.5
            // give 0; SmoothDampAngle then eases the current yaw toward it, and the rotation is
            // rebuilt with yaw only, dropping any x or z tilt.
            float destAngle = Mathf.LerpAngle( m_CameraMinAngle, m_CameraMaxAngle, ratio );

            destAngle = Mathf.SmoothDampAngle( m_CameraGizmo.transform.eulerAngles.y, destAngle, ref m_CameraSmoothCurVel, m_CameraGizmoRotationSmoothing );
            m_CameraGizmo.transform.rotation = Quaternion.Euler( 0, destAngle, 0 );
        }
    }


   

}
