/*
 * Tutorial event receiver. The pause event only acts during the Block step.
 */
using BelmeZa;
using UnityEngine;

public class TutorialHandler : UnityBehaviour
{
    public void TutorialCompleteEvent(TutorialData aData)
    {
    }

    public void TutorialInnerStepComplete(int aNumber)
    {
    }

    public void TutorialPauseEvent()
    {
        // The current player character is only paused while it is not blocking.
        if (MonoSingleton<TutorialManager>.Instance.CurrentStep == ETutorialStep.Block)
        {
            BlockHandler blockHandler = MonoSingleton<BattleLoaderTemp>.Instance.CurrentToa.GetComponent<BlockHandler>();
            if (!blockHandler.IsBlocking)
            {
                // The player's animator is slowed to 0.001 while the enemy's is stopped at exactly
                // 0.
                MonoSingleton<BattleLoaderTemp>.Instance.CurrentToa.GetComponent<Animator>().speed = 0.001f;
                MonoSingleton<BattleLoaderTemp>.Instance.CurrentEnemy.GetComponent<Animator>().speed = 0.0f;
            }
        }
    }
}
