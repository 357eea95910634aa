/*
 * Button for one ETOA value. A click raises OnToaClick with this button, and the setters toggle
 * the active marker and the number label.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using InControl;

public class ToaButton : MonoBehaviour
{
    public event Action<ToaButton> OnToaClick;

    public ETOA toa;
    public GameObject buttonActive;
    public Text ToaNumber;

    public void OnClick()
    {
        OnToaClick(this);
    }

    public void SetButtonActive(bool aActive)
    {
        buttonActive.SetActive(aActive);
    }

    public void SetToaNumber(int aNumber)
    {
        // Zero shows an empty label instead of "0".
        ToaNumber.text = (aNumber != 0) ? aNumber.ToString() : string.Empty;
    }
}
