/*
 * Plays one cutscene at a time: PlayCutscene instantiates the prefab configured for the id,
 * optionally at a given pose, and subscribes to its controller. When that controller ends, the
 * manager unsubscribes, deactivates it, raises OnCutsceneEnd with its id, destroys the clone and
 * clears the current slot. Custom animation events are forwarded through
 * OnCutsceneCustomAnimEvent, and OnDisable only drops the subscription, leaving the clone in
 * place.
 */
using BelmeZa;

using System;
using UnityEngine;

public class CutsceneManager : MonoBehaviour
{
    CutsceneController m_CurrentCutsceneCtrl;

    public Action<ECutsceneId> OnCutsceneEnd = (ECutsceneId a) => { };

    public Action<AnimationEvent> OnCutsceneCustomAnimEvent = (AnimationEvent a) => { };

    void Start()
    {

    }

    void OnDisable()
    {
        if (m_CurrentCutsceneCtrl != null)
        {
            UnregisterCutsceneEvent(m_CurrentCutsceneCtrl);
            m_CurrentCutsceneCtrl = null;
        }
    }

    public void PlayCutscene(ECutsceneId aName, Vector3 aPos, Quaternion aOri)
    {
        PlayCutscene_Impl(aName, aPos, aOri);
    }

    public void PlayCutscene(ECutsceneId aName)
    {
        PlayCutscene_Impl(aName);
    }

    /// <summary>
    /// Needs a cutscene playing; otherwise m_CurrentCutsceneCtrl is null and this throws.
    /// </summary>
    public void PauseCutscene()
    {
        m_CurrentCutsceneCtrl.PauseAnimation();
    }

    public void ResumeCutscene()
    {
        m_CurrentCutsceneCtrl.ResumeAnimation();
    }

    /// <summary>
    /// The clone is placed at the given pose only when both position and orientation are supplied;
    /// one alone is ignored.
    /// </summary>
    void PlayCutscene_Impl(ECutsceneId aCutsceneId, Vector3? aPos = null, Quaternion? aOri = null)
    {
        // A request while another cutscene plays is logged and dropped, not queued.
        if (m_CurrentCutsceneCtrl != null)
        {
            Debug.LogError("Cannot play cutscene " + aCutsceneId + ".Cutscene named " + m_CurrentCutsceneCtrl.name + " already playing.");
            return;
        }

        GameObject lCutscene = ECutsceneMapUtil.Config(aCutsceneId).CutscenePrefab.target as GameObject;
        if (lCutscene != null)
        {
            // Instantiate Prefab
            if (!aPos.HasValue || !aOri.HasValue)
            {
                m_CurrentCutsceneCtrl = GameObject.Instantiate(lCutscene).GetComponent<CutsceneController>();
            }
            else
            {
                m_CurrentCutsceneCtrl = (GameObject.Instantiate(lCutscene, aPos.Value, aOri.Value) as GameObject).GetComponent<CutsceneController>();
            }

            m_CurrentCutsceneCtrl.gameObject.SetActive(true);
            RegisterCutsceneControllerEvent(m_CurrentCutsceneCtrl);
        }
        else
        {
            Debug.LogError("Cannot find cutscene named " + aCutsceneId);
        }
    }

    void OnControllerCutsceneCustomAnimEvent(AnimationEvent aAnimEvent)
    {
        OnCutsceneCustomAnimEvent(aAnimEvent);
    }

    void OnControllerCutsceneEnd(CutsceneController aCutsceneCtrl)
    {
        // A mismatch is only logged; cleanup still uses the controller that ended.
        if (aCutsceneCtrl != m_CurrentCutsceneCtrl)
        {
            Debug.LogError("aCutsceneCtrl != m_CurrentCutsceneCtrl, investiguate!");
        }

        UnregisterCutsceneEvent(aCutsceneCtrl);
        // Deactivating at once stops its Update from overriding the camera's field of view, since
        // Destroy takes effect only at the end of the frame.
        aCutsceneCtrl.gameObject.SetActive(false);

        // Listeners get the id before the clone is destroyed and the slot cleared.
        OnCutsceneEnd(aCutsceneCtrl.m_CutSceneName);

        // Destroy the cutscene clone
        GameObject.Destroy(aCutsceneCtrl.gameObject);
        m_CurrentCutsceneCtrl = null;
    }

    void RegisterCutsceneControllerEvent(CutsceneController aCsC)
    {
        aCsC.OnCutsceneEnd += OnControllerCutsceneEnd;
        aCsC.OnCutsceneCustomAnimEvent += OnControllerCutsceneCustomAnimEvent;
    }

    void UnregisterCutsceneEvent(CutsceneController aCsC)
    {
        aCsC.OnCutsceneEnd -= OnControllerCutsceneEnd;
        aCsC.OnCutsceneCustomAnimEvent -= OnControllerCutsceneCustomAnimEvent;
    }
}
