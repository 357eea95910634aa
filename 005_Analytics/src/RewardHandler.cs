using UnityEngine;
using BelmeZa;
using System;


public class RewardHandler : MonoBehaviour
{
	/// <summary>
	/// Debug purposes only. If true will manually spawn the maxim amount of crystal possible in the scene.
	/// </summary>
	public bool m_ManuallySpawnMax = false;

	void Start()
	{
		BattleLoaderTemp.Instance.OnEnemyDied += onEnemyDied;
	}

	void OnDestroy()
	{
		if (BattleLoaderTemp.IsInstantiated)
		{
			BattleLoaderTemp.Instance.OnEnemyDied -= onEnemyDied;
		}
	}

	void Update()
	{
		if (m_ManuallySpawnMax)
		{
			// Spawns one crystal for every object the scene holds.
			spawnRewards(BattleLoaderTemp.Instance.m_CrystalGOList.Count);
			m_ManuallySpawnMax = false;
		}
	}

	private void onEnemyDied(GameObject aEnemy, int aEnemyId)
	{
		// Every RewardHandler hears every death, so only the one on the dead enemy spawns
		// crystals.
		if (aEnemy != gameObject)
		{
			return;
		}
		
		// About the reward, there needs to be N objects in the scene. not in pool, but just in the scene
		var amnt = BattleLoaderTemp.Instance.GetEnemyReward(aEnemyId);
		spawnRewards(amnt);
	}
	
	/// <summary>
	/// Spawns the crystals around the enemy.
	/// You cannot know the exact amount of crystals you'll get, but
	/// you need this amount of crystal GOs and crystal FXgo in the scene.
	///
	/// If this value is highr than the actual amount, then we'll cut it down and print a warn
	/// </summary>
	/// <param name="aCrystalAmount">How many rewards we want to spawn</param>
	private void spawnRewards(int aCrystalAmount)
	{
		var listReward = BattleLoaderTemp.Instance.m_CrystalGOList;
		var listFX     = BattleLoaderTemp.Instance.m_CrystalFXGOList;

		if (aCrystalAmount > listReward.Count || aCrystalAmount > listFX.Count)
		{
			Debug.LogError("The enemy that died gives " + aCrystalAmount + " crystals, but the scene only holds " +
			               Mathf.Min(listReward.Count, listFX.Count) + " (scene amount will be given; int values in the BattleLoaderTemp or " +
			               "ProgressionStatsValues.asset should be changed)");
			// The amount is capped at the scene's crystal and FX counts, and the spawn still goes ahead.
			aCrystalAmount = Mathf.Min(listReward.Count, listFX.Count);
		}

		for (var t = 0; t < aCrystalAmount; t++)
		{
			// Crystal and FX are paired by index. Each spawn starts at index 0, so the same scene
			// objects are reused and repositioned rather than drawn from a pool.
			var rewardGO = listReward[t];
			var fxGO     = listFX[t];
			spawnSingleReward(rewardGO, fxGO);
		}
	}

	/// <summary>
	/// Spawns a reward circularly around the enemy.
	/// It needs the reward GO and a fx gameobject to turn on when it gets
	/// eaten by the magnet.
	/// </summary>
	/// <param name="aRewardGO">go of the reward</param>
	/// <param name="aRewardFXGO">fx going to magnet</param>
	private void spawnSingleReward(GameObject aRewardGO, GameObject aRewardFXGO)
	{
		RewardPhysicsConfig cfg = BattleLoaderTemp.Instance.m_RewardPhysicsConfig;
		
		// This is an offset from the enemy, within m_Radius, not yet a world position.
		var spawnPos = UnityEngine.Random.insideUnitSphere * cfg.m_Radius;
		// make sure to only spawn above the enemy.
		enforcePosY(ref spawnPos);
		// make sure we don't spawn in the ground. 
		enforceNotTooCloseToFloor(ref spawnPos, cfg);
		
		// The velocity is taken from the local offset before it becomes a world position, so it
		// points away from the enemy's centre.
		var initVelOfReward = calculateInitialVelocity(spawnPos, cfg);
		
		// spawnPos needs to become a worldpos
		spawnPos += BattleLoaderTemp.Instance.CurrentEnemy.transform.position;

		var quat = calculateInitialRotation(spawnPos, initVelOfReward, cfg);
		// apply pos and rot.
		aRewardGO.transform.position = spawnPos;
		// Position and rotation are set before activation, so the crystal first appears at its
		// spawn point.
		aRewardGO.transform.rotation = quat;
		// set it alive. Should have RewardPhysics attached...
		aRewardGO.SetActive(true);
		
		setRewardCfg(aRewardGO.GetComponent<RewardPhysics>(),initVelOfReward, cfg, aRewardFXGO);
	}
	
	/// <summary>
	/// Set the variables of the RewardPhysics. This component deals with all
	/// the physics of the reward movement (spawn, fall, magnet, and destroy).
	/// </summary>
	/// <param name="aRewPhys">the reward physics, set of behaviours of the reward</param>
	/// <param name="aInitVel">initial velocity of the reward</param>
	/// <param name="aCfg">config with variables</param>
	/// <param name="aRewardFXGO">fx going to magnet</param>
	private void setRewardCfg(RewardPhysics aRewPhys, Vector3 aInitVel, RewardPhysicsConfig aCfg, GameObject aRewardFXGO)
	{
		aRewPhys.SetInitialConfiguration(aCfg.m_TimeOfPhysics,
		                                 aCfg.m_GravityStrength,
		                                 aInitVel,
		                                 aCfg.m_FloorYPosition,
		                                 aCfg.m_Friction,
		                                 aCfg.m_YFriction,
		                                 aCfg.m_MinimumVelocityRebound,
		                                 BattleLoaderTemp.Instance.CurrentToa.GetComponent<RewardReceiverMagnet>().m_Target,
		                                 aCfg.m_MagnetBaseVelocity,
		                                 aCfg.m_MagnetAcceleration,
		                                 aCfg.m_MagnetSwallowDistance,
		                                 aRewardFXGO);
	}
	
	/// <summary>
	/// Calculates the initial velocity of a reward which is spawned based on spawnPos.
	/// "localSpawnPos" is the position around zero (0,0,0) where the reward will be spawned (where already is it,
	/// around a wanted radius, etc). It calculates the initial velocity based on the spawn position (vector from 0,0,0 to
	/// the spawn pos.
	/// </summary>
	/// <param name="aSpawnPos">Use a position "around" 0,0,0</param>
	/// <param name="aCfg">config for variables and such</param>
	/// <returns>the velocity</returns>
	private Vector3 calculateInitialVelocity(Vector3 aSpawnPos, RewardPhysicsConfig aCfg)
	{
		// Speed grows with distance from the centre. For example, offset (0, 1, 0.5) with
		// m_InitialVelocity 2 gives (0, 2, 1).
		return aSpawnPos * aCfg.m_InitialVelocity;
	}

	private Quaternion calculateInitialRotation(Vector3 aSpawnPos, Vector3 aInitVel, RewardPhysicsConfig aCfg)
	{
		// The crystal is tilted by m_Angle around the axis at right angles to both its flight and
		// up.
		var axisToRotateOn = Vector3.Cross(aInitVel, Vector3.up);
		return Quaternion.AngleAxis(aCfg.m_Angle, axisToRotateOn);
	}

	private void enforcePosY(ref Vector3 aVec3)
	{
		if (aVec3.y < 0)
		{
			// Mirrors the offset into the upper half of the sphere instead of redrawing it.
			aVec3.y = -aVec3.y;
		}
	}

	private void enforceNotTooCloseToFloor(ref Vector3 aVec3, RewardPhysicsConfig aCfg)
	{
		if (aVec3.y < aCfg.m_FloorYPosition)
		{
			// The floor value is compared against the local offset. For example, y 0.2 with floor
			// 0.5 becomes 0.8.
			aVec3.y += aCfg.m_FloorYPosition + 0.1f;
		}
	}
}
