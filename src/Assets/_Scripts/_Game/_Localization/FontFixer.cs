/*
 * Reapplies a TextMeshPro text's font material on its first Update and again after each locale
 * change, then refreshes any LocalizeStringEvent on the same object. The locale event only sets a
 * flag, and the work happens on the next Update.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Localization.Settings;
using UnityEngine.Localization.Components;

public class FontFixer : MonoBehaviour
{
    public TextMeshProUGUI textMeshProUGUI;
    public bool doUpdateFontMaterialFixOnUpdate = true;

    private void Awake()
    {
        // The static event is unsubscribed in OnDestroy, so it keeps no reference to a destroyed
        // component.
        LocalizationSettings.SelectedLocaleChanged += OnLocaleChanged;
    }

    private void OnDestroy()
    {
        LocalizationSettings.SelectedLocaleChanged -= OnLocaleChanged;
    }

    private void Update()
    {
        if (doUpdateFontMaterialFixOnUpdate == true)
        {
            // The flag is cleared first, so each request runs the fix exactly once.
            doUpdateFontMaterialFixOnUpdate = false;
            UpdateFontMaterialFix();
        }
    }

    /// <summary>
    /// Resets the shared material to the font asset's default material, which drops any other
    /// material assignment, then marks the text for a full rebuild.
    /// </summary>
    private void UpdateFontMaterialFix()
    {
        // Устанавливаем материал
        textMeshProUGUI.fontSharedMaterial = textMeshProUGUI.font.material;

        // Помечаем текст как измененный
        textMeshProUGUI.SetAllDirty();

        // Если используется LocalizeStringEvent, обновить строку
        var localizeEvent = GetComponent<LocalizeStringEvent>();
        if (localizeEvent != null)
        {
            localizeEvent.RefreshString();
        }
    }
    
    private void OnLocaleChanged(UnityEngine.Localization.Locale locale)
    {
        // Обновляем текст ТОЛЬКО когда язык реально изменился
        doUpdateFontMaterialFixOnUpdate = true;
    }
}
