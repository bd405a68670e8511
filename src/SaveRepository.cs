/*
 * Persists app settings and state through ES2, one key per property, with the keys taken from
 * StaticVariables. Each getter checks ES2.Exists first and otherwise returns a fallback, mostly
 * from StaticRepository, while setters write straight through. DateTime values are stored as their
 * Ticks and rebuilt with new DateTime, and lists are stored as strings from
 * StringSerializationAPI. Textures and image settings use keys built from a caller's name plus a
 * suffix. ClearRepository deletes ES2's default folder.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public static class SaveRepository
{
    public static int FunPoints
    {
        get
        {
            // Reads StaticRepository.defaultFunPoints until a value has been saved; the default is
            // not written back, so Exists stays false until the setter runs.
            return ES2.Exists(StaticVariables.FunPoints) ? ES2.Load<int>(StaticVariables.FunPoints) : StaticRepository.defaultFunPoints;
        }
        set
        {
            ES2.Save(value, StaticVariables.FunPoints);
        }
    }

    public static DateTime FunPointsReminderDate
    {
        get
        {
            // Stored as a long of Ticks, and an unsaved key gives DateTime.MinValue. The Kind is
            // not stored, so a UTC value comes back with Kind Unspecified.
            return ES2.Exists(StaticVariables.FunPointsReminderDate) ? new DateTime(ES2.Load<long>(StaticVariables.FunPointsReminderDate)) : DateTime.MinValue;
        }
        set
        {
            ES2.Save(value.Ticks, StaticVariables.FunPointsReminderDate);
        }
    }

    public static DateTime CommercialPlayedTime
    {
        get
        {
            // Same Ticks round trip as FunPointsReminderDate, with DateTime.MinValue when nothing
            // is saved.
            return ES2.Exists(StaticVariables.CommercialPlayedTime) ? new DateTime(ES2.Load<long>(StaticVariables.CommercialPlayedTime)) : DateTime.MinValue;
        }
        set
        {
            ES2.Save(value.Ticks, StaticVariables.CommercialPlayedTime);
        }
    }

    public static DateTime LastVideoUploadedTime
    {
        get
        {
            return ES2.Exists(StaticVariables.LastVideoUploadedTime) ? new DateTime(ES2.Load<long>(StaticVariables.LastVideoUploadedTime)) : DateTime.MinValue;
        }
        set
        {
            ES2.Save(value.Ticks, StaticVariables.LastVideoUploadedTime);
        }
    }

    public static DateTime FunpointChargedTime
    {
        get
        {
            return ES2.Exists(StaticVariables.FunpointChargedTime) ? new DateTime(ES2.Load<long>(StaticVariables.FunpointChargedTime)) : DateTime.MinValue;
        }
        set
        {
            ES2.Save(value.Ticks, StaticVariables.FunpointChargedTime);
        }
    }

    public static float VibrationLength
    {
        get
        {
            return ES2.Exists(StaticVariables.VibrationLength) ? ES2.Load<float>(StaticVariables.VibrationLength) : StaticRepository.defaultVibrationLength;
        }
        set
        {
            ES2.Save(value, StaticVariables.VibrationLength);
        }
    }

    public static float RecordDelay
    {
        get
        {
            return ES2.Exists(StaticVariables.RecordDelay) ? ES2.Load<float>(StaticVariables.RecordDelay) : StaticRepository.defaultRecordDelay;
        }
        set
        {
            ES2.Save(value, StaticVariables.RecordDelay);
        }
    }

    public static bool? SecondCameraEnabled
    {
        get
        {
            return ES2.Exists(StaticVariables.SecondCameraEnabled) ? ES2.Load<bool>(StaticVariables.SecondCameraEnabled) : StaticRepository.secondCameraEnabledDefaultValue;
        }
        set
        {
            // Assigning null is ignored: nothing is saved, and the previous value, or the default,
            // keeps being read.
            if (value != null) ES2.Save(value.Value, StaticVariables.SecondCameraEnabled);
        }
    }

    public static bool? DisablePreviewReminder
    {
        get
        {
            return ES2.Exists(StaticVariables.DisablePreviewReminder) ? ES2.Load<bool>(StaticVariables.DisablePreviewReminder) : StaticRepository.disablePreviewReminderDefault;
        }
        set
        {
            // As with SecondCameraEnabled, null leaves the stored value untouched.
            if (value != null) ES2.Save(value.Value, StaticVariables.DisablePreviewReminder);
        }
    }

    public static bool StartRecordAuto
    {
        get
        {
            return ES2.Exists(StaticVariables.StartRecordAuto) ? ES2.Load<bool>(StaticVariables.StartRecordAuto) : StaticRepository.defaultStartRecordAuto;
        }
        set
        {
            ES2.Save(value, StaticVariables.StartRecordAuto);
        }
    }

    public static string ApplicationVersion
    {
        get
        {
            // Empty string when nothing is saved, so a first run reads as differing from any
            // non-empty version.
            return ES2.Exists(StaticVariables.ApplicationVersion) ? ES2.Load<string>(StaticVariables.ApplicationVersion) : string.Empty;
        }
        set
        {
            ES2.Save(value, StaticVariables.ApplicationVersion);
        }
    }

    public static string LocaleCode
    {
        get
        {
            return ES2.Exists(StaticVariables.LocaleCode) ? ES2.Load<string>(StaticVariables.LocaleCode) : StaticRepository.defaultLocaleCode;
        }
        set
        {
            ES2.Save(value, StaticVariables.LocaleCode);
        }
    }

    public static string EveryplayUserId
    {
        get
        {
            return ES2.Exists(StaticVariables.EveryplayUserId) ? ES2.Load<string>(StaticVariables.EveryplayUserId) : string.Empty;
        }
        set
        {
            ES2.Save(value, StaticVariables.EveryplayUserId);
        }
    }

    public static string FirstCamera
    {
        get
        {
            return ES2.Exists(StaticVariables.FirstCamera) ? ES2.Load<string>(StaticVariables.FirstCamera) : string.Empty;
        }
        set
        {
            ES2.Save(value, StaticVariables.FirstCamera);
        }
    }

    public static string SecondCamera
    {
        get
        {
            return ES2.Exists(StaticVariables.SecondCamera) ? ES2.Load<string>(StaticVariables.SecondCamera) : string.Empty;
        }
        set
        {
            ES2.Save(value, StaticVariables.SecondCamera);
        }
    }

    public static List<PrankSettings> PrankSettings
    {
        get
        {
            // The saved string is deserialized and cast with as, so a result of another type
            // becomes null rather than throwing. With nothing saved, a fresh one-entry list is
            // built on each read, holding the default prank marked purchased; changes to it are
            // lost unless assigned back through the setter.
            return ES2.Exists(StaticVariables.PrankSettings) ? StringSerializationAPI.Deserialize(typeof(List<PrankSettings>), ES2.Load<string>(StaticVariables.PrankSettings)) as List<PrankSettings> : InitPrankList();
        }
        set
        {
            ES2.Save(StringSerializationAPI.Serialize(typeof(List<PrankSettings>), value), StaticVariables.PrankSettings);
        }
    }

    private static List<PrankSettings> InitPrankList() {
        return new List<PrankSettings>() { new PrankSettings() { name = StaticRepository.defaultPrankName, puchased = true } };
    }

    public static List<int> UploadedVideos
    {
        get
        {
            // Adding an id takes a read, a change and an assignment back; changing the returned
            // list alone saves nothing.
            return ES2.Exists(StaticVariables.UploadedVideos) ? StringSerializationAPI.Deserialize(typeof(List<int>), ES2.Load<string>(StaticVariables.UploadedVideos)) as List<int> : new List<int>();
        }
        set
        {
            ES2.Save(StringSerializationAPI.Serialize(typeof(List<int>), value), StaticVariables.UploadedVideos);
        }
    }

    public static List<string> UploadedVideosGUID
    {
        get
        {
            return ES2.Exists(StaticVariables.UploadedVideosGUID) ? StringSerializationAPI.Deserialize(typeof(List<string>), ES2.Load<string>(StaticVariables.UploadedVideosGUID)) as List<string> : new List<string>();
        }
        set
        {
            ES2.Save(StringSerializationAPI.Serialize(typeof(List<string>), value), StaticVariables.UploadedVideosGUID);
        }
    }

    public static string SelectedPrank
    {
        get
        {
            return ES2.Exists(StaticVariables.SelectedPrank) ? ES2.Load<string>(StaticVariables.SelectedPrank) : StaticRepository.defaultPrankName;
        }
        set
        {
            ES2.Save(value, StaticVariables.SelectedPrank);
        }
    }

    public static void SaveCustomTexture(string name, Texture2D texture)
    {
        // Keys are the name plus "_CustomTexture", so the name "intro" gives
        // "intro_CustomTexture". GetTexture builds the same key and returns null when it is
        // absent.
        ES2.Save(texture, name + "_CustomTexture");
    }

    public static Texture2D GetTexture(string name)
    {
        var tag = name + "_CustomTexture";
        return ES2.Exists(tag) ? ES2.Load<Texture2D>(tag) : null;
    }

    public static void SavePrankImageSettings(string name, ImageSettings settings)
    {
        // ImageSettings use the suffix "_ImageSettings", so one name can hold both a texture and
        // settings under separate keys.
        ES2.Save(settings, name + "_ImageSettings");
    }

    public static ImageSettings GetPrankImageSettings(string name)
    {
        var tag = name + "_ImageSettings";
        return ES2.Exists(tag) ? ES2.Load<ImageSettings>(tag) : null;
    }

    public static void ClearRepository() {
        // Deletes ES2's default folder, removing the values saved there; afterwards, getters whose
        // keys lived there fall back to their defaults.
        ES2.DeleteDefaultFolder();
    }

    public static bool TermsAgreed {
        get {
            return ES2.Exists(StaticVariables.TermsAgreed) ? ES2.Load<bool>(StaticVariables.TermsAgreed) : false;
        }
        set {
            ES2.Save(value, StaticVariables.TermsAgreed);
        }
    }

    public static int UserAge {
        get {
            // 0 is returned when no age has been saved, so it cannot be told apart from a saved
            // age of 0.
            return ES2.Exists(StaticVariables.UserAge) ? ES2.Load<int>(StaticVariables.UserAge) : 0;
        }
        set {
            ES2.Save(value, StaticVariables.UserAge);
        }
    }
}
