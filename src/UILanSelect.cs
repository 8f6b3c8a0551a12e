/*
 * Language picker. On enable it shows the entry whose id matches the saved language at full
 * opacity and dims the others to 10% alpha. Selecting a code stores it, applies it to
 * Localization, redraws, then peels this menu and overlaps MenuOption again. Settings are saved
 * whenever the picker is disabled.
 */
using UnityEngine;

public class UILanSelect : MonoBehaviour {
    [System.Serializable]
    public class LanEntity
    {
        public string id;
        public SpriteRenderer bgImage;
    }

    public LanEntity[] lanEntity;

    void OnEnable()
    {
        UpdateUI();
    }

    void UpdateUI()
    {
        for (int i = 0; i < lanEntity.Length; i++)
        {
            if (lanEntity[i].id == SettingData.Instance.language)
            {
                lanEntity[i].bgImage.color = Color.white;
            }
            else
            {
                lanEntity[i].bgImage.color = new Color(1, 1, 1, 0.1f);
            }
        }
    }

    public void ButtonAct_Select(string code)
    {
        SettingData.Instance.language = code;
		Localization.language = SettingData.Instance.language;
        UpdateUI();
        BackEvent();
    }

    void OnDisable()
    {
        if (SettingData.Instance == null)
            return;
        SettingData.Instance.SaveSetting();
    }

    void BackEvent()
    {
        MenuProvider.Instance.PeelMenu(transform);
        MenuProvider.Instance.OverlapMenu("MenuOption");
    }
}
