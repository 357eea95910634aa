/*
 * Hosts the quick-time events. Start publishes the screen as the static ActiveScreen and collects
 * its nine QTE components into a list. BeginQTE picks the component whose Type matches the params,
 * subscribes to its completion and starts it. Only one QTE is tracked at a time, so beginning
 * another aborts the current one. Completion, EndQTE and AbortQTE all unsubscribe and clear it,
 * and a completion is forwarded through the static QTECompleted event.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using BelmeZa;

public class QTEScreen : UIScreen 
{
	public static event Action<BaseQTEEventArgs> QTECompleted;

	public static QTEScreen ActiveScreen;

	public Text DebugField;

	public SimpleSwipeQTE SimpleSwipe;
	public SimpleTapQTE SimpleTap;
	public ChoiceSwipeQTE ChoiceSwipe;
	public TimedTapQTE TimedTap;
	public TugOfWarQTE TugOfWar;
	public FreeingSpiritQTE FreeingSpirit;
	public FreeingSpiderQTE FreeingSpiders;
	public SummonBoostQTE SummonBoost;
	public UnityBoostQTE UnityBoost;

	private IQTE requestedQTE;
	private List<IQTE> QTEs = new List<IQTE>();

	private void Start()
	{
		ActiveScreen = this;
        
		QTEs.Add(SimpleSwipe);
		QTEs.Add(SimpleTap);
		QTEs.Add(ChoiceSwipe);
		QTEs.Add(TimedTap);
		QTEs.Add(TugOfWar);
		QTEs.Add(FreeingSpirit);
        QTEs.Add(FreeingSpiders);
        QTEs.Add(SummonBoost);
		QTEs.Add(UnityBoost);

	}
	
	protected override void OnDestroy ()
	{
		base.OnDestroy ();

		ActiveScreen = null;
		// Aborting here stops a QTE still running when the screen goes away and drops its
		// subscription.
		AbortQTE();
	}
	
	public void BeginQTE(BaseQTEParams aParams)
	{
		DebugField.text = "BeginQTE";
		
		if(requestedQTE != null)
		{
			requestedQTE.Abort();
			ClearRequestedQTE();
		}
		
		this.requestedQTE = QTEs.Find(a=>a.Type == aParams.QTEType);
		
		this.requestedQTE.QTECompleted += OnQTECompleted;
		
		this.requestedQTE.Begin(aParams);
	}

	private void OnQTECompleted(BaseQTEEventArgs aEventArgs)
	{
		// Unhooks before forwarding, so a later EndQTE or AbortQTE does nothing and a subscriber
		// may start the next QTE.
		ClearRequestedQTE();

		if( QTECompleted != null )
		{
			QTECompleted(aEventArgs);
		}
	}
	
	public void EndQTE()
	{
		DebugField.text = "EndQTE";
		
		if(requestedQTE != null)
		{
			requestedQTE.End();
			ClearRequestedQTE();
		}
	}
	
	public void AbortQTE()
	{
		DebugField.text = "AbortQTE";
		
		if(requestedQTE != null)
		{
			requestedQTE.Abort();
			ClearRequestedQTE();
		}
	}

	private void ClearRequestedQTE()
	{
		if(requestedQTE != null)
		{
			this.requestedQTE.QTECompleted -= OnQTECompleted;
			this.requestedQTE = null;
		}
	}
	
	public QTE_Type CurrentQTEType
	{
		get
		{
			if(requestedQTE != null)
			{
				return requestedQTE.Type;
			}
			// With no QTE tracked, SimpleTap is reported as the default type.
			return QTE_Type.SimpleTap;
		}
	}
}
