/*
 * Test driver that cycles the main camera's CameraBlender through a list of controller prefabs on
 * each space press, crossfading over two seconds with a sine ease. When the new controller follows
 * a position, the player is hooked up as its target.
 */
using UnityEngine;
using System.Collections.Generic;

public class TestCameraTransition : MonoBehaviour
{
	public GameObject m_Player;
	public List<CameraController> m_CamCtrlPrefabs;

	private int m_CurCtrl = 0;
	private CameraBlender m_MainCamBlender;
	
    private void Start()
    {
        m_MainCamBlender = Camera.main.GetComponent<CameraBlender>();
        // The first controller is applied at start with zero duration and no easing function.
        m_MainCamBlender.AddCameraTransition( m_CamCtrlPrefabs[m_CurCtrl].name, EBlendType.CROSSFADE, 0.0f, null, true, true);
    }

    private void Update()
    {
        if (Input.GetKeyDown("space"))
        {
			m_CurCtrl++;
			// Wraps back to the first prefab after the last one.
			m_CurCtrl = m_CurCtrl >= m_CamCtrlPrefabs.Count ? 0 : m_CurCtrl;
			AbstractCameraController cam = m_MainCamBlender.AddCameraTransition( 
				m_CamCtrlPrefabs[m_CurCtrl].name, 
				EBlendType.CROSSFADE,
				2.0f,
				EasingFunctionFactory.CreateSinFunction(),
				true, 
				true);

			FollowTargetPosition pos = cam.GetComponent<FollowTargetPosition>();
			if (pos == null)
			{
			    // SendMessage calls EnableControl on any component of the player that has it, and
			    // logs an error if none does.
			    m_Player.SendMessage("EnableControl", false);
			}
			else
			{
                //Update additional params based on player
			    pos.m_Target = m_Player;
                //Reenable player control
			    m_Player.SendMessage("EnableControl", true);	
			}		
        }
    }
}
