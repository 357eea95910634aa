/*
 * Tracks the player's unspent crystals and raises an event whenever that amount is set. It also
 * derives a total by adding the spent amounts that SkillManager reports for each upgrade category.
 * Start loads the saved unspent value and computes that total, and a static helper formats counts
 * for display.
 */
using UnityEngine;

[FrimaManager()]
public class CurrencyManager : BelmeZa.MonoSingleton<CurrencyManager>
{
	public static readonly int MAX_CRYSTAL = 9999;

	public delegate void UnspentCrystalValueChanged();
	public event UnspentCrystalValueChanged OnUnspentCrystalValueChanged;

	private int m_UnspentCrystal;
	public int UnspentCrystal
	{
		get { return m_UnspentCrystal; }
		set 
		{ 
			m_UnspentCrystal = value;
			if (OnUnspentCrystalValueChanged != null)
				OnUnspentCrystalValueChanged();
		}
	}

	private int m_TotalCrystal;
	public int TotalCrystal { get { return m_TotalCrystal; } }

	public static string GetCrystalAmountAsString(int aCrystalCount)
	{
		// Values outside 0..9999 are clamped first, so -5 shows as "0" and 12000 as "9 999"; 1234
		// becomes "1 234", and 1005 pads its lower part to "1 005".
		aCrystalCount = Mathf.Clamp(aCrystalCount, 0, MAX_CRYSTAL);
		if (aCrystalCount < 1000)
			return aCrystalCount.ToString();
		else
		{
			string lowerPart = (aCrystalCount % 1000).ToString();
			while(lowerPart.Length < 3)
				lowerPart = "0" + lowerPart;

			return (aCrystalCount / 1000).ToString() + " " + lowerPart;
		}
	}

	void Start()
	{
		loadFromDisk();
	}

	protected override void Init ()
	{
		SaveSkillUpgrade.Instance.RegisterCurrencyManager();
	}

	void loadFromDisk()
	{
		if (SaveSkillUpgrade.Instance.m_SaveLoaded)
			m_UnspentCrystal = SaveSkillUpgrade.Instance.UnspentCrytal;

		// The field is written directly, so loading raises no change event; TotalCrystal is only
		// computed here.
		m_TotalCrystal = m_UnspentCrystal;

		// Calculate crystal spend
		var sManager = SkillManager.Instance;
		for (EUpgrade currentUpgrade = EUpgrade.SPIRIT_ANIMAL; currentUpgrade >= EUpgrade.ATTACK; currentUpgrade--)
		{
			var spentCrystalForCurrentUpgrade = sManager.GetSpentCrystalForUpgrade(currentUpgrade);
			m_TotalCrystal += spentCrystalForCurrentUpgrade;
		}
	}
}
