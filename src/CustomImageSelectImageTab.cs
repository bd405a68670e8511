/*
 * Edits one custom image's settings. The user picks an album image and chooses either fit flags or
 * a custom rectangle set by two corners, and the values are stored in SaveRepository under
 * tabName. Awake loads any saved settings into the controls and only then attaches the toggle
 * handlers. Those handlers keep the fit toggles and the custom-size toggle exclusive and show the
 * corner fields only for custom size. Settings are saved when SavePrankSettingsExtended is
 * broadcast, and a picked image is saved at once.
 */
using UnityEngine;
using UnityEngine.UI;
using VoxelBusters.NativePlugins;

public class CustomImageSelectImageTab : MonoBehaviour {

    public string tabName;

    public Toggle fitVertical;
    public Toggle fitHorisontal;
    public Toggle customSize;

    public GameObject lbCorner;
    public InputField lbCornerX;
    public InputField lbCornerY;

    public GameObject rtCorner;
    public InputField rtCornerX;
    public InputField rtCornerY;

    void Awake()
    {
        // The load runs before the listeners below exist, so setting the toggles there does not
        // trigger the exclusivity handlers. EnableCustomSizeFields sets the corner fields directly
        // instead.
        InitImageSettings();

        fitVertical.onValueChanged.AddListener(DisableCustomSizeFields);
        fitHorisontal.onValueChanged.AddListener(DisableCustomSizeFields);
        customSize.onValueChanged.AddListener(DisableFitFields);

        Messenger.AddListener(Messeages.SavePrankSettingsExtended, SavePrankSettings);
    }

    public void ImageSelect()
    {
        NPBinding.UI.SetPopoverPointAtLastTouchPosition();
        NPBinding.MediaLibrary.PickImage (eImageSource.ALBUM, 1f , PickImageFinished);
    }

    public void ImagePreview()
    {
        
    }

    public void SavePrankSettings()
    {
        SaveRepository.SavePrankImageSettings(tabName, GetSettings());
    }

    public void InitImageSettings()
    {

        var settings = SaveRepository.GetPrankImageSettings(tabName);
        // With nothing saved, the controls keep their values from the scene.
        if(settings == null)
        {
            return;
        }

        SelectSetings(settings);
        EnableCustomSizeFields(settings.customSize);
    }

    /// <summary>
    /// Only a successful pick is stored; a cancel or a failure keeps the previous texture.
    /// </summary>
    private void PickImageFinished(ePickImageFinishReason _reason, Texture2D texture)
    {
        if(_reason == ePickImageFinishReason.SUCCESS)
        {
            SaveRepository.SaveCustomTexture(tabName, texture);
        }
    }

    /// <summary>
    /// Turning a fit toggle on clears custom size, which calls DisableFitFields(false), a no-op, so
    /// the handlers don't loop. Turning it off changes nothing.
    /// </summary>
    private void DisableCustomSizeFields(bool state)
    {
        if(state == true)
        {
            customSize.isOn = false;

            lbCorner.SetActive(false);
            rtCorner.SetActive(false);
        }
    }

    private void EnableCustomSizeFields(bool state)
    {
        lbCorner.SetActive(state);
        rtCorner.SetActive(state);
    }

    /// <summary>
    /// Clearing the fit toggles calls DisableCustomSizeFields(false), which does nothing, so the
    /// corner fields stay shown.
    /// </summary>
    private void DisableFitFields(bool state)
    {
        if(state == true)
        {
            fitVertical.isOn = false;
            fitHorisontal.isOn = false;

            lbCorner.SetActive(true);
            rtCorner.SetActive(true);
        }
    }

    public void SelectSetings(ImageSettings settings)
    {
        fitVertical.isOn = settings.fitVertical;
        fitHorisontal.isOn = settings.fitHorisontal;

        customSize.isOn = settings.customSize;

        lbCornerX.text = System.Convert.ToString(settings.lbCornerX);
        lbCornerY.text = System.Convert.ToString(settings.lbCornerY);
        rtCornerX.text = System.Convert.ToString(settings.rtCornerX);
        rtCornerY.text = System.Convert.ToString(settings.rtCornerY);
    }

    public ImageSettings GetSettings()
    {
        ImageSettings settings = new ImageSettings();

        settings.fitVertical = fitVertical.isOn;
        settings.fitHorisontal = fitHorisontal.isOn;

        settings.customSize = customSize.isOn;

        settings.lbCornerX = GetCorrdinate(lbCornerX);
        settings.lbCornerY = GetCorrdinate(lbCornerY);

        settings.rtCornerX = GetCorrdinate(rtCornerX);
        settings.rtCornerY = GetCorrdinate(rtCornerY);

        return settings;
    }

    /// <summary>
    /// Gives 0 unless custom size is on. Text that isn't an integer also gives 0, since TryParse
    /// sets value to 0 on failure: "250" gives 250, "12.5" gives 0.
    /// </summary>
    private int GetCorrdinate(InputField field)
    {
        if (customSize.isOn == false)
        {
            return 0;
        }

        int value = 0;

        int.TryParse(field.text, out value);

        return value;
    }

}
