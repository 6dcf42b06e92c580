/*
 * Handles the settings panel's vibration toggle, the click vibration called by other managers'
 * buttons, and a one-time rate prompt. The haptic key is 1 when vibration is on and defaults to
 * on. Init must run before OpenSetting, since it resolves the panel and the label.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 设置界面：震动开关、评价弹窗
/// </summary>
public class SettingManager : MonoBehaviour
{
    private static SettingManager instance;
    public static SettingManager Instance
    {
        get { return instance; }
    }

    private Transform settingUi;
    private Text hapticText;

    private void Awake()
    {
        instance = this;
    }

    public void Init()
    {
        settingUi = GameObject.Find("Canvas").transform.Find("Setting");
        Button hapticBtn = settingUi.Find("haptic").GetComponent<Button>();
        // The label is read from the button's own GameObject, so that object needs a Text
        // component.
        hapticText = hapticBtn.GetComponent<Text>();
        UpdateHaptic();
        hapticBtn.onClick.RemoveAllListeners();
        hapticBtn.onClick.AddListener(delegate
        {
            // Any stored value other than 1 counts as off and flips to 1.
            PlayerPrefs.SetInt("haptic", PlayerPrefs.GetInt("haptic", 1) == 1 ? 0 : 1);
            UpdateHaptic();
            // Called after the toggle, so switching vibration on vibrates at once and switching it
            // off does not.
            ButtonClickHaptic();
        });
        Button closeBtn = settingUi.Find("close").GetComponent<Button>();
        closeBtn.onClick.RemoveAllListeners();
        closeBtn.onClick.AddListener(delegate
        {
            settingUi.gameObject.SetActive(false);
        });
    }

    private void UpdateHaptic()
    {
        hapticText.text = PlayerPrefs.GetInt("haptic", 1) == 1 ? "震动：开" : "震动：关";
    }

    /// <summary>
    /// 按钮震动，开启震动时才震
    /// </summary>
    public void ButtonClickHaptic()
    {
        if (PlayerPrefs.GetInt("haptic", 1) == 1)
        {
            Handheld.Vibrate();
        }
    }

    public void OpenSetting()
    {
        settingUi.gameObject.SetActive(true);
    }

    /// <summary>
    /// 评价弹窗，只弹一次
    /// </summary>
    public void ShowRate()
    {
        if (PlayerPrefs.GetInt("rateShown", 0) == 1)
        {
            return;
        }
        // The flag is saved before the panel opens, so the prompt counts as shown even if it is
        // never dismissed.
        PlayerPrefs.SetInt("rateShown", 1);
        Transform rateUi = GameObject.Find("Canvas").transform.Find("Rate");
        rateUi.gameObject.SetActive(true);
        Button closeBtn = rateUi.Find("close").GetComponent<Button>();
        closeBtn.onClick.RemoveAllListeners();
        closeBtn.onClick.AddListener(delegate
        {
            rateUi.gameObject.SetActive(false);
        });
    }
}
