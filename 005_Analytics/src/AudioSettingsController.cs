/*
 * Binds two UI sliders to audio category volumes. On start each slider reads the current level,
 * and each slider change writes its value back. The music slider drives only the Music category.
 * The SFX slider drives combat, UI and ambiance volumes together, skipping any category the audio
 * controller does not return. Changes stay unsaved until SaveSettings runs.
 */
using BelmeZa;
using UnityEngine;

public class AudioSettingsController : MonoBehaviour
{
    public SliderIgloo m_MusicSlider = null;
    public SliderIgloo m_SFXSlider = null;


    void Start()
    {
        SetupSliders();
    }

    private void SetupSliders()
    {
        m_MusicSlider.value = AudioController.GetCategoryVolume(SoundCategory.Music.ToString());
        // The SFX slider starts from the UI category alone while it writes three categories, so if
        // their volumes differed, the first drag sets all three to the same value.
        m_SFXSlider.value = AudioController.GetCategoryVolume(SoundCategory.UISFX.ToString());
    }

    public void OnMusicSliderModified(float aFillValue)
    {
        SetMusicVolume(aFillValue);
    }

    public void OnSFXSliderModified(float aFillValue)
    {
        SetSFXVolume(aFillValue);
    }

    public void OnSFXSliderReleased()
    {
        // A sample sound plays once on release, not on every drag step, so the user hears the new
        // level.
        MonoSingleton<AudioManager>.Instance.PlaySound(ESounds.Slider_SFX.ToString(), 1f, 0f, 0f);
    }

    public void SaveSettings()
    {
        MonoSingleton<SaveOptions>.Instance.SaveAll();
    }

    private void SetMusicVolume(float aVolume)
    {
        if(IsSoundCategoryUsed(SoundCategory.Music))
        {
            AudioController.SetCategoryVolume(SoundCategory.Music.ToString(), aVolume);
        }
    }

    private void SetSFXVolume(float aVolume)
    {
        if(IsSoundCategoryUsed(SoundCategory.CombatSFX))
        {
            AudioController.SetCategoryVolume(SoundCategory.CombatSFX.ToString(), aVolume);
        }
        if(IsSoundCategoryUsed(SoundCategory.UISFX))
        {
            AudioController.SetCategoryVolume(SoundCategory.UISFX.ToString(), aVolume);
        }
        if(IsSoundCategoryUsed(SoundCategory.AmbianceSFX))
        {
            AudioController.SetCategoryVolume(SoundCategory.AmbianceSFX.ToString(), aVolume);
        }
    }

    /// <summary>
    /// A category counts as used when the audio controller returns one for its name, which keeps
    /// volume writes to existing categories.
    /// </summary>
    private bool IsSoundCategoryUsed(SoundCategory aSoundCategory)
    {
        return AudioController.GetCategory(aSoundCategory.ToString()) != null;
    }
}
