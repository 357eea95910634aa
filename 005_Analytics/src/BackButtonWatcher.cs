/*
 * Survives scene loads and raises OnBackButtonPressed on each frame the Escape key goes down,
 * which is Unity's mapping of the Android back button.
 */
using UnityEngine;
using System;

public class BackButtonWatcher : MonoBehaviour
{
    public event Action OnBackButtonPressed;

    void Start()
    {
        DontDestroyOnLoad(gameObject);
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
            if (OnBackButtonPressed != null)
                OnBackButtonPressed();
    }

}
