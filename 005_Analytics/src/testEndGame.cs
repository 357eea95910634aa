/*
 * Turns two inspector checkboxes into one-shot triggers that end the battle.
 */
using UnityEngine;

public class testEndGame : MonoBehaviour
{
    public bool m_WinGame;	
    public bool m_LoseGame;
	
	void Update()
	{
		// Win takes priority when both are set; both flags clear every frame.
		if (m_WinGame)
		{
			BattleLoaderTemp.Instance.EndGame_Win();
		}
		else if (m_LoseGame)
		{
			BattleLoaderTemp.Instance.EndGame_Lose();
		}
		
		m_WinGame = false;
		m_LoseGame = false;
	}
}
