/*
 * Checks that SaveRepository keeps every stored value across a restart of the host and that values
 * never written come back as their defaults. Values gathers eighteen plain properties in a fixed
 * order, so each test compares them with one expected array in a single assertion. The first test
 * writes everything, including lists, a texture and image settings, then calls Host.Setup on the
 * same SaveFolder before reading back. The second test reads without writing anything.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class SavedDataTests : GameTest
{
    /// <summary>The plain values of SaveRepository, in one row.</summary>
    static object[] Values()
    {
        // The values are boxed into one object array, so Assert.Equal compares them index by
        // index. A property added here needs its expected value at the same index in both tests.
        return new object[]
        {
            SaveRepository.FunPoints, SaveRepository.FunPointsReminderDate, SaveRepository.CommercialPlayedTime,
            SaveRepository.LastVideoUploadedTime, SaveRepository.FunpointChargedTime, SaveRepository.VibrationLength,
            SaveRepository.RecordDelay, SaveRepository.SecondCameraEnabled, SaveRepository.DisablePreviewReminder,
            SaveRepository.StartRecordAuto, SaveRepository.ApplicationVersion, SaveRepository.LocaleCode,
            SaveRepository.EveryplayUserId, SaveRepository.FirstCamera, SaveRepository.SecondCamera,
            SaveRepository.SelectedPrank, SaveRepository.TermsAgreed, SaveRepository.UserAge
        };
    }

    /// <summary>Every saved value is read back after a restart.</summary>
    [Fact]
    public void EverySavedValueSurvivesARestart()
    {
        // Every time part is non-zero, so a save that dropped the time of day would fail. Each
        // later date is offset by a different number of days, so swapping two date keys would also
        // show.
        var day = new DateTime(2024, 5, 6, 7, 8, 9);
        // A negative value, unlike the default of 10, also checks that the sign survives.
        SaveRepository.FunPoints = -3;
        SaveRepository.FunPointsReminderDate = day;
        SaveRepository.CommercialPlayedTime = day.AddDays(1);
        SaveRepository.LastVideoUploadedTime = day.AddDays(2);
        SaveRepository.FunpointChargedTime = day.AddDays(3);
        SaveRepository.VibrationLength = 750.5f;
        SaveRepository.RecordDelay = 2.5f;
        // False is used because the never-set default of this property reads as null, not false.
        SaveRepository.SecondCameraEnabled = false;
        SaveRepository.DisablePreviewReminder = true;
        SaveRepository.StartRecordAuto = true;
        SaveRepository.ApplicationVersion = "0.9";
        SaveRepository.LocaleCode = "es";
        SaveRepository.EveryplayUserId = "u7";
        SaveRepository.FirstCamera = "Front";
        SaveRepository.SecondCamera = "Back";
        SaveRepository.SelectedPrank = "UFO";
        SaveRepository.TermsAgreed = true;
        SaveRepository.UserAge = 33;
        SaveRepository.PrankSettings = new List<PrankSettings> { new PrankSettings { name = "UFO", puchased = true, metaData = "m" } };
        SaveRepository.UploadedVideos = new List<int> { 4, 5 };
        SaveRepository.UploadedVideosGUID = new List<string> { "g1" };
        SaveRepository.SaveCustomTexture("Tab", new Texture2D(40, 30));
        // Only three fields are set, so the untouched ones read back as false or 0 at the end.
        SaveRepository.SavePrankImageSettings("Tab", new ImageSettings { customSize = true, lbCornerX = 3, rtCornerY = 9 });

        // Setting up the host again over the same SaveFolder is the restart; everything asserted
        // after it has to come from storage.
        Host.Setup(SaveFolder, false, false);

        Assert.Equal(new object[] { -3, day, day.AddDays(1), day.AddDays(2), day.AddDays(3), 750.5f, 2.5f, false, true, true,
            "0.9", "es", "u7", "Front", "Back", "UFO", true, 33 }, Values());
        // Single requires exactly one entry, so the written list must come back without the
        // default BrokenScreen entry added to it.
        var prank = SaveRepository.PrankSettings.Single();
        Assert.True(prank.name == "UFO" && prank.puchased && prank.metaData == "m");
        Assert.Equal(new[] { 4, 5 }, SaveRepository.UploadedVideos);
        Assert.Equal(new[] { "g1" }, SaveRepository.UploadedVideosGUID);
        Assert.Equal(40, SaveRepository.GetTexture("Tab").width);
        var image = SaveRepository.GetPrankImageSettings("Tab");
        Assert.True(image.customSize && !image.fitVertical);
        Assert.Equal(new[] { 3, 0, 0, 9 }, new[] { image.lbCornerX, image.lbCornerY, image.rtCornerX, image.rtCornerY });
    }

    /// <summary>A value never set reads as its default.</summary>
    [Fact]
    public void ValuesNeverSetReadAsTheirDefaults()
    {
        var never = DateTime.MinValue;
        // Defaults by index: 10 points, 500 vibration, 1 second delay and a null second-camera
        // flag; LocaleCode is "en" and the prank is BrokenScreen.
        Assert.Equal(new object[] { 10, never, never, never, never, 500f, 1f, null, false, false,
            "", "en", "", "", "", "BrokenScreen", false, 0 }, Values());
        var prank = SaveRepository.PrankSettings.Single();
        Assert.True(prank.name == "BrokenScreen" && prank.puchased);
        Assert.Empty(SaveRepository.UploadedVideos);
        Assert.Empty(SaveRepository.UploadedVideosGUID);
        // Keys that were never saved give null for both the texture and the image settings.
        Assert.Null(SaveRepository.GetTexture("Tab"));
        Assert.Null(SaveRepository.GetPrankImageSettings("Tab"));
    }
}
