/*
 * Relays three animation events to Action fields, which start as empty delegates so invoking them
 * without subscribers does nothing.
 */
using System;
using UnityEngine;

public class QTEAnimEventDispatcher : MonoBehaviour
{
	public Action OnQTEOutEndedEvent = delegate { };
    public Action OnPulseInEvent = delegate { };
    public Action OnPulseOutEvent = delegate { };

	public void OnQTEOutEnded()
	{
		OnQTEOutEndedEvent();
	}

    public void OnPulseIn()
    {
        OnPulseInEvent();
    }

    public void OnPulseOut()
    {
        OnPulseOutEvent();
    }
}
