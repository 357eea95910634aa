/*
 * Holds the callback that UpgradeMenu invokes when the default button tag arrives.
 */
using UnityEngine.Events;
using UnityEngine.UI;
using BelmeZa;
using UI.BattleImpl;
using UnityEngine;
using UnityEngine.EventSystems;

public class UpgradeMenuStruct
{
    public delegate void CallbackOnReturn();
    public CallbackOnReturn m_CallbackOnReturn;
}
