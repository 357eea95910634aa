/*
 * Shows and hides lists of melee and ranged weapon objects; entering any animator state hides the
 * ranged weapons and shows the melee ones.
 */
using UnityEngine;
using System.Collections.Generic;

public class WeaponHandler : MonoBehaviour
{
    public List<GameObject> MeleeWeapon;
    public List<GameObject> RangedWeapon;

    public void ShowMeleeWeapon()
    {
        SetActive(MeleeWeapon, true);
    }

    public void HideMeleeWeapon()
    {
        SetActive(MeleeWeapon, false);
    }

    public void ShowRangedWeapon()
    {
        SetActive(RangedWeapon, true);
    }

    public void HideRangedWeapon()
    {
        SetActive(RangedWeapon, false);
    }

    /// <summary>
    /// A null list is skipped, as is any null entry inside it.
    /// </summary>
    private void SetActive(List<GameObject> aWeapon, bool aActive)
    {
        if (aWeapon == null)
        {
            return;
        }

        foreach (GameObject weapon in aWeapon)
        {
            if (weapon != null)
            {
                weapon.SetActive(aActive);
            }
        }
    }

    /// <summary>
    /// Runs on every state entry whatever its layer or tag, so any state change returns the fighter
    /// to its melee weapons.
    /// </summary>
    public void AnimatorStateEnter(int layerIndex)
    {
        HideRangedWeapon();
        ShowMeleeWeapon();
    }
}
