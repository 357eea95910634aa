/*
 * Receives animation events and forwards a ShakeDataSO asset to the Shaker on the main camera.
 */
using UnityEngine;

public class ShakeAnimEventHandler : MonoBehaviour
{
	private Shaker m_CameraShaker;
	
	private void Start()
	{
		// The Shaker is looked up once at Start; if the main camera has none, shakes are skipped
		// without a message.
		m_CameraShaker = Camera.main.GetComponent<Shaker>();
	}
	
	private void ApplyCameraShakeSO(UnityEngine.Object aShakeData)
	{
		// The direct cast throws InvalidCastException for an object of another type, before the
		// null check is reached.
		ShakeDataSO data = (ShakeDataSO)aShakeData;
		if ( m_CameraShaker != null && data != null)
		{
			m_CameraShaker.CustomShake(data.m_Data);
		}
	}
	
	[System.Obsolete("Use ApplyCameraShakeSO function directly")]
	private void ApplyCameraShake(AnimationEvent aEvent)
	{
		// The 'as' cast yields null for a wrong type, and that case is logged.
		ShakeDataSO data = aEvent.objectReferenceParameter as ShakeDataSO;
		if(data == null)
		{
			Debug.LogError("ShakeAnimEventHandler::ApplyCameraShake : provided object reference param is not a ShakeDataSO.");
			return;
		}
		
		ApplyCameraShakeSO(data);
	}
}
