/*
 * Lets a scene object expose toggles that flip the active state of listed GameObjects. On Start,
 * if CheatModule exists, each entry with a GameObject becomes a toggle cheat, and the toggles are
 * spread over the sections in m_CheatSection. OnDestroy removes them again.
 */
using System.Collections.Generic;
using System;
using BelmeZa;
using UnityEngine;

public class TogglerCheat : MonoBehaviour {
    [Serializable]
    public class ObjectToToggle {
        public string m_Description;
        public GameObject m_GameObject;
    }

    public List<ECheatSection> m_CheatSection;
    public bool m_Active = true;
    public List<ObjectToToggle> m_ObjectToToggle;

    private List<AbstractCheat> m_Cheats = new List<AbstractCheat>();

    void Start() {
        if (MonoSingleton<CheatModule>.IsInstantiated) {
            CreateCheats();
        }
    }

    private void CreateCheats() {
        if (!m_Active) {
            return;
        }

        int index = 0;
        int cheatSectionIndex = 0;
        foreach (ObjectToToggle curObjectToToggle in m_ObjectToToggle) {
            if (curObjectToToggle.m_GameObject != null) {
                ObjectToToggle theObject = curObjectToToggle;
                // The toggle ignores the state it is given and flips activeSelf; its initial state
                // is the object's state when the cheat is created.
                CheatToggle.CallbackDelegate ToggleObjectActivation = ((bool aIsActive) => {
                    theObject.m_GameObject.SetActive(!theObject.m_GameObject.activeSelf);
                });

                // index is raised before the check, so the first seven objects land in the first
                // section and each later group of eight in the next; for example, the eighth
                // object starts section 1. Past the last listed section the index wraps to 0.
                index++;
                if (index % 8 == 0) {
                    cheatSectionIndex++;
                }
                if (cheatSectionIndex >= m_CheatSection.Count) {
                    cheatSectionIndex = 0;
                }

                AbstractCheat newAbstractCheat = MonoSingleton<CheatModule>.Instance.AddCheat(
                    m_CheatSection[cheatSectionIndex], CheatToggle.Create(theObject.m_Description, ToggleObjectActivation, theObject.m_GameObject.activeSelf));
                m_Cheats.Add(newAbstractCheat);
            }
        }
    }

    void OnDestroy() {
        if (MonoSingleton<CheatModule>.IsInstantiated) {
            foreach (AbstractCheat curCheat in m_Cheats) {
                MonoSingleton<CheatModule>.Instance.RemoveCheat(curCheat);
            }
        }
    }
}
