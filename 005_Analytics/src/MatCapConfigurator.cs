/*
 * Applies battlefield-specific shading to a character. On Awake it reads the current battlefield's
 * type, asks the config asset for that type's matcap texture, ramp texture and matcap intensity,
 * and writes them onto every skinned mesh under this object, including inactive ones. If the
 * progression manager has not been created yet, nothing is changed.
 */
using UnityEngine;
using System.Collections.Generic;

public class MatCapConfigurator : MonoBehaviour {
	private const string MATCAP_TEXTURE_PROPERTY_NAME = "_Matcap";
	private const string RAMP_TEXTURE_PROPERTY_NAME = "_Ramp";
	private const string MATCAP_INTENSITY_PROPERTY_NAME = "_MatCapIntensity";

    public MatCapConfigSO	m_ConfigSO;
	public bool				m_ForceCutsceneRamp;

	private void Awake() 
	{
		if (!ProgressionManager.IsInstantiated)
		{
			return;
		}

		List<SkinnedMeshRenderer> skinnedMeshList = new List<SkinnedMeshRenderer>();
		GetComponentsInChildren<SkinnedMeshRenderer>(true, skinnedMeshList);

		EBattleFieldType battlefieldScene = Function_Util.GetAttribute<BattleFieldTypeAttribute> (ProgressionManager.Instance.BattlefieldScene).battlefieldType;

		Texture2D matCap = m_ConfigSO.GetMatCapTexture(battlefieldScene);
		Texture2D ramp;

		// The cutscene flag overrides only the ramp. The matcap and intensity still follow the
		// battlefield.
		if (m_ForceCutsceneRamp)
		{
			ramp = m_ConfigSO.m_CutsceneRamp;
		}
		else
		{
			ramp = m_ConfigSO.GetRampTexture(battlefieldScene);
		}

		float matCapIntensity = m_ConfigSO.GetMatCapIntensity(battlefieldScene);

		foreach (SkinnedMeshRenderer skinnedMesh in skinnedMeshList)
		{
			// Each value is written only if the material's shader exposes that property, so meshes
			// that use other shaders are skipped without error. Reading Renderer.material gives
			// each renderer its own material instance.
			if (skinnedMesh.material.HasProperty(MATCAP_TEXTURE_PROPERTY_NAME))
			{
				skinnedMesh.material.SetTexture(MATCAP_TEXTURE_PROPERTY_NAME, matCap);
			}

			if (skinnedMesh.material.HasProperty(MATCAP_INTENSITY_PROPERTY_NAME))
			{
				skinnedMesh.material.SetFloat(MATCAP_INTENSITY_PROPERTY_NAME, matCapIntensity);
			}

			if (skinnedMesh.material.HasProperty(RAMP_TEXTURE_PROPERTY_NAME))
			{
				skinnedMesh.material.SetTexture(RAMP_TEXTURE_PROPERTY_NAME, ramp);
			}
		}
	}
}
