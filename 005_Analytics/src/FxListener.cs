/*
 * Spawns particle effects from animation-event data at anchor points on this object or on its
 * current opponent, then pools or destroys each one once its particles stop. Start caches this
 * object's anchor map and subscribes to the battle loader: characters that are the player follow
 * enemy changes, other characters follow toa changes, and objects without a Character follow enemy
 * changes. FxEvent spawns an effect and records it in m_ActiveFX. Update polls that list every
 * frame and releases finished effects. OnDestroy unsubscribes from both events.
 */
using System.Collections.Generic;
using UnityEngine;

public class FxListener : MonoBehaviour
{
	private AnchorHandler m_SelfAnchorMap;
	private AnchorHandler m_OpponentAnchorMap;

	public bool m_IgnorePool = false;

	/// <summary>
	/// Each effect spawned by FxEvent, stored with its pool group so Update can release it the same
	/// way it was spawned.
	/// </summary>
	private List<FXPoolEntry> m_ActiveFX = new List<FXPoolEntry>();

	/// <summary>
	/// Fetched lazily, so GetAnchorTransform still finds the anchor map if FxEvent runs before
	/// Start.
	/// </summary>
	private AnchorHandler SelfAnchorMap
	{
		get
		{
			if (m_SelfAnchorMap == null)
			{
				m_SelfAnchorMap = GetComponent<AnchorHandler>();
			}

			return m_SelfAnchorMap;
		}
	}

	private class FXPoolEntry
	{
		public PoolUtil.EPoolGroup poolgroup;
		public GameObject gameObject;
		public ParticleSystem fxInstance;
	}

	private void Start()
	{
		m_SelfAnchorMap = GetComponent<AnchorHandler>();
		Character c = GetComponent<Character>();

		if (c != null)
		{
			Character opponent = BattleLoaderTemp.Instance.GetOpponentOf(gameObject);

			if (c.IsPlayer)
			{
				BattleLoaderTemp.Instance.OnEnemyChange += OnOpponentChange;
			}
			else
			{
				BattleLoaderTemp.Instance.OnToaChange += OnOpponentChange;
			}

			if (opponent != null)
			{
				// Binds the opponent that already exists here, because the subscription above only
				// reacts when the event is raised.
				OnOpponentChange(opponent.gameObject, null);
			}
		}
		else
		{
			GameObject enemy = BattleLoaderTemp.Instance.CurrentEnemy;
			BattleLoaderTemp.Instance.OnEnemyChange += OnOpponentChange;

			if (enemy != null)
			{
				OnOpponentChange(enemy.gameObject, null);
			}
		}
	}

	private void OnDestroy()
	{
		if (BattleLoaderTemp.IsInstantiated)
		{
			// Both handlers are removed whichever one was added; removing a handler that was never
			// added to a C# event has no effect.
			BattleLoaderTemp.Instance.OnEnemyChange -= OnOpponentChange;
			BattleLoaderTemp.Instance.OnToaChange -= OnOpponentChange;
		}
	}

	private void OnOpponentChange(GameObject newOpponent, GameObject oldOpponent)
	{
		if (newOpponent != null)
		{
			m_OpponentAnchorMap = newOpponent.GetComponent<Character>().m_AnchorHandler;
		}
		else
		{
			m_OpponentAnchorMap = null;
		}
	}

	public void FxEvent(UnityEngine.Object aData)
	{
		//Check if the player wants FXs or not
		if (CheatModule.IsInstantiated && !CheatModule.Instance.AreFXEnabled)
		{
			return;
		}

		if (aData == null)
		{
			//This event allows users to prepare several fx in the animation and let the artists play around with timings without having to open two menus....
			return;
		}

		FxData fx = (FxData)aData;
		// Anchors are resolved even for Override targets. For an Override target
		// GetAnchorTransform returns this object's transform, which is then used only if the
		// effect is parented.
		Transform positionTransform = GetAnchorTransform(fx.Position.Target, fx.Position.AnchorType);
		Transform rotationTransform = GetAnchorTransform(fx.Rotation.Target, fx.Rotation.AnchorType);
		Vector3 position = (fx.Position.Target == FxData.ETarget.Override ? fx.Position.Override : positionTransform.position);
		Quaternion rotation = (fx.Rotation.Target == FxData.ETarget.Override ? Quaternion.Euler(fx.Rotation.Override) : rotationTransform.rotation);
		GameObject fxObject;

		//Spawn the desired prefab, pooled or not
		if (fx.Poolgroup != PoolUtil.EPoolGroup.NOT_POOLED && !m_IgnorePool)
		{
			fxObject = PoolUtil.SpawnPooledObject(fx.Poolgroup, fx.PrefabWhenPooled, position, rotation);
		}
		else
		{
			fxObject = UnityEngine.Object.Instantiate(fx.PrefabWhenNotPooled, position, rotation) as GameObject;
		}

		//Set the object as the child of the character if desired
		if (fx.IsChildOfPositionAnchor)
		{
			fxObject.transform.SetParent(positionTransform);
		}

		//Add the object to be updated to be destroyed.
		ParticleSystem particle = fxObject.GetComponentInChildren<ParticleSystem>();
		m_ActiveFX.Add(new FXPoolEntry() { poolgroup = fx.Poolgroup, fxInstance = particle, gameObject = fxObject });
	}

	/// <summary>
	/// Self reads this object's anchor map and Opponent reads the opponent's. Any other target, or
	/// an anchor the map returns as null, falls back to this object's own transform.
	/// </summary>
	private Transform GetAnchorTransform(FxData.ETarget aTarget, EAnchorType aAnchor)
	{
		GameObject desiredObject = null;

		if (aTarget == FxData.ETarget.Self)
		{
			desiredObject = SelfAnchorMap.GetAnchor(aAnchor);
		}
		else if (aTarget == FxData.ETarget.Opponent)
		{
			desiredObject = m_OpponentAnchorMap.GetAnchor(aAnchor);
		}
		
		if (desiredObject == null)
		{
			return transform;
		}
		else
		{
			return desiredObject.transform;
		}
	}

	public void Update()
	{
		//Check each active FX and delete them when they're not alive anymore
		for (int i = m_ActiveFX.Count - 1; i >= 0; --i)
		{
			// ParticleSystem.IsAlive() turns false once the system and its children have stopped
			// emitting and hold no live particles.
			if (m_ActiveFX[i].fxInstance != null && !m_ActiveFX[i].fxInstance.IsAlive())
			{
				if (m_ActiveFX[i].poolgroup != PoolUtil.EPoolGroup.NOT_POOLED && !m_IgnorePool)
				{
					PoolUtil.PoolObject(m_ActiveFX[i].poolgroup, m_ActiveFX[i].gameObject);
				}
				else
				{
					GameObject.Destroy(m_ActiveFX[i].gameObject);
				}

				m_ActiveFX.RemoveAt(i);
			}
		}	
	}
}
