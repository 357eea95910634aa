using UnityEngine;

/// <summary>
/// Sets the animator attack id to the combo breaker attack when states call for it.
/// </summary>
public class ComboBreakerHandler : MonoBehaviour
{
    public AttackID ComboBreakerId;
    private Animator animator;

    private int ID_Attack = Animator.StringToHash("ID_Attack");
    public bool ComboBreakerActive { get; set; }

    // Use this for initialization
    void Start()
    {
        animator = GetComponent<Animator>();
    }

    /// <summary>
    /// Usually called through states
    /// </summary>
    /// <returns>If combo breaker is okay to use</returns>
    public bool CheckForComboBreaker()
    {
        return false;
    }

    // Usually called through states
    public void DoComboBreaker()
    {
        animator.SetInteger(ID_Attack, (int)ComboBreakerId); 
    }
}
