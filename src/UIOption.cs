/*
 * Shows and edits the settings: segmented music and effect volume bars, a control-type tab and the
 * current language name. Slider input is snapped to the number of bar segments. Settings are saved
 * on disable, on a control-type change and when a slider is released.
 */
using UnityEngine;

using System;

public class UIOption : MonoBehaviour
{

    public GameObject[] musicVolume;
    public GameObject[] effectVolume;
    public DCTab controlType;
    public TextMesh langaugeTextMesh;

    void OnEnable()
    {
        UpdateUI();
    }

    void OnDisable()
    {
        SettingData.Instance.SaveSetting();
    }

    void UpdateUI()
    {
        if (SettingData.Instance == null)
            return;

        for (int i = 0; i < musicVolume.Length; i++)
        {
            // A bar lights when the volume reaches its share. With 4 bars and volume 0.5, bars 0
            // and 1 (0.25 and 0.5) are on and bars 2 and 3 are off.
            musicVolume[i].SetActive((SettingData.Instance.musicVolume >= (float)(i + 1) / (float)musicVolume.Length));
        }

        for (int i = 0; i < effectVolume.Length; i++)
        {
            effectVolume[i].SetActive((SettingData.Instance.effectVolume >= (float)(i + 1) / (float)effectVolume.Length));
        }

        controlType.TabSelect(SettingData.Instance.controlType);

        langaugeTextMesh.text = Localization.Get(SettingData.Instance.language).ToUpper();
    }

    public void ButtonAct_ControlType(int num)
    {
        SettingData.Instance.controlType = num;
        UpdateUI();
        SettingData.Instance.SaveSetting();
    }

    public void Slider_Volume(float vol)
    {
        // Floors to whole steps: with 4 bars, slider 0.6 gives (int)2.4 = 2, stored as 0.5. Only
        // 1.0 reaches full volume. The music player is given a quarter of the stored value.
        SettingData.Instance.musicVolume = (int)(vol*musicVolume.Length) / (float)musicVolume.Length;
        MusicManager.setVolume(SettingData.Instance.musicVolume / 4f, 0);
        UpdateUI();
    }

    public void Slider_Effect(float vol)
    {
        SettingData.Instance.effectVolume = (int)(vol * effectVolume.Length) / (float)effectVolume.Length;
        UpdateUI();
    }

    /// <summary>
    /// Saving on pointer release, rather than in the slider callbacks, writes the settings once per
    /// drag.
    /// </summary>
    public void PointUp_slider()
    {
        SettingData.Instance.SaveSetting();
    }

    public void ButtonAct_Language()
    {
        MenuProvider.Instance.OverlapMenu("MenuLangaugeSelect");
    }

    public void ButtonAct_ResetGame()
    {
        DataClass.Instance.DataReset();
    }
}
