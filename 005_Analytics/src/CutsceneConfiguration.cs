/*
 * Serializable data holding the reference to one cutscene's prefab.
 */
using UnityEngine;

[System.Serializable]
public class CutsceneConfiguration
{
    public BelmeZa.RData CutscenePrefab;
}
