/*
 * Confirm and cancel callbacks passed to QuitConfirmMenu through InitInfo; null ones are skipped.
 */
using UnityEngine;

public class QuitConfirmMenuStruct
{
	public delegate void CallbackOnConfirm();

	public delegate void CallbackOnCancel();

	public CallbackOnConfirm m_CallbackOnConfirm = null;

	public CallbackOnConfirm m_CallbackOnCancel = null;
}
