/*
 * Contract for a quick-time event of a given QTE_Type, driven by Begin, End and Abort, and
 * reporting through QTECompleted.
 */
using UnityEngine;
using System;

public interface IQTE {

	event Action<BaseQTEEventArgs> QTECompleted;

	QTE_Type Type { get; }

	void Begin(BaseQTEParams aParams);

	void End();

	void Abort();
}
