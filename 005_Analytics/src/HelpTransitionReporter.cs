/*
 * Forwards TransitionInCompleted and TransitionOutCompleted to the HelpMenu set through the
 * HelpMenu property. The Animator is fetched in Awake, and the menu uses it to fire the
 * transitions.
 */
using UnityEngine;

public class HelpTransitionReporter : MonoBehaviour
{
	private HelpMenu m_HelpMenu;

	private Animator m_Animator;

	public HelpMenu HelpMenu
	{
		set
		{
			m_HelpMenu = value;
		}
	}

	public Animator Animator
	{
		get
		{
			return m_Animator;
		}
	}

	private void Awake()
	{
		m_Animator = GetComponent<Animator>();
	}

	private void Start()
	{
	}

	private void Update()
	{
	}

	public void TransitionInCompleted()
	{
		m_HelpMenu.OnSubScreenFullyIn();
	}

	public void TransitionOutCompleted()
	{
		m_HelpMenu.OnSubScreenFullyOut();
	}
}
