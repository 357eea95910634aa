/*
 * Keeps its game object alive across scene loads from Awake onward.
 */
using UnityEngine;

[FrimaManagerLauncher]
public class ApplicationManager : MonoBehaviour
{
    public void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }
}
