/*
 * Button that raises OnLanguageSelectedEvent with its LanguageCode when clicked; Select disables
 * it to mark the current language, and Unselect enables it again.
 */
using UnityEngine;
using UnityEngine.UI;

public class LanguageButton : MonoBehaviour
{
	public string LanguageCode;

	/// <summary>
	/// Starts with an empty delegate, so it can be invoked without a null check.
	/// </summary>
	public event System.Action<string> OnLanguageSelectedEvent = delegate { };
	private Text m_LanguageText;
	private ButtonIgloo m_Button;
	/// <summary>
	/// Kept so that OnDestroy removes the same delegate instance that Start added.
	/// </summary>
	private UnityEngine.Events.UnityAction m_Action;

	private void Start()
	{
		m_LanguageText = GetComponentInChildren<Text>();
		m_Button = GetComponent<ButtonIgloo>();
		m_Action = OnLanguageClick;
		m_Button.onClick.AddListener(m_Action);
	}

	public void OnLanguageClick()
	{
		OnLanguageSelectedEvent(LanguageCode);
	}

	public void Select()
	{
		if (m_Button != null)
		{
			m_Button.interactable = false;
		}
	}

	public void Unselect()
	{
		if (m_Button != null)
		{
			m_Button.interactable = true;
		}
	}

	void OnDestroy()
	{
		if (m_Button != null)
		{
			m_Button.onClick.RemoveListener(m_Action);
		}
	}
}
