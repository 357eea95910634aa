/*
 * Plain data holder for a pause menu: confirm, reset and quit callbacks, a default Action, and an
 * m_NeedConfirm flag.
 */
using System;
using UnityEngine;

public class PauseMenuStruct
{
    public delegate void OnQuitConfirmation();

    public delegate void OnQuitNoConfirmation();

    public OnQuitConfirmation m_CallbackOnConfirmed = null;

    public Action m_DefaultAction = null;

    public OnQuitNoConfirmation m_CallbackReset = null;

    public OnQuitNoConfirmation m_CallbackQuit = null;

    public bool m_NeedConfirm;
}
