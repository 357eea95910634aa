/// <summary>
/// Animator state tags read by name (ToString) when a fighter's running state is tested.
/// </summary>
public enum EAnimationState
{
	Ready,
	Move,
	Attack,
	Hurt
}
