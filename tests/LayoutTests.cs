/*
 * Checks the layout behaviours in the camera and start scenes, the spinner and tween demo scenes,
 * and the image and panel resizing components on objects made inside the test. The screen size is
 * set through Engine.SetScreen, and Near compares positions to within 0.01.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The layout behaviours and the tween demos in the example's scenes.</summary>
public class LayoutTests : GameTest
{
    static Vector3 Size(string name)
    {
        return Find(name).GetComponent<RectTransform>().sizeDelta;
    }

    [Fact]
    public void LayoutBehavioursFollowTheScreenInTheirScenes()
    {
        Agreed();
        Engine.SetScreen(1024, 768);
        Open("Camera");
        // The snapshot's 1920 height scales by 1024 / 1080 to about 1820.44.
        Wait(0.1f);
        // 1080x1920 cropped to a 1024x768 screen: full width, the height that keeps the aspect.
        Assert.Equal(new Vector3(1024, 1820.4445f, 0), Size("SnapShot"));
        Assert.Equal(new Vector3(1024, 768, 0), Size("Recorded"));
        var dot = Find("RecordingDot");
        // The recording dot flips every half second and is back to its first state after one
        // second.
        var on = dot.activeSelf;
        Wait(0.5f);
        Assert.Equal(!on, dot.activeSelf);
        Wait(0.5f);
        Assert.Equal(on, dot.activeSelf);

        // 768 / 600 = 1.28 on both axes.
        Open("Start");
        // The screen's height over the reference height of 600.
        Assert.Equal(new Vector3(1.28f, 1.28f, 1), Find("Panel").transform.localScale);
        Open("Basics");
        var spinner = Find("Spinner").transform;
        var y = spinner.rotation.eulerAngles.y;
        Wait(1);
        // The spinner turns 20 degrees about y each second.
        Assert.Equal(y + 20, spinner.rotation.eulerAngles.y, 2);
    }

    [Fact]
    public void ImageFillsOrFitsTheScreenKeepingItsAspect()
    {
        Engine.SetScreen(1024, 768);
        var img = new GameObject("img").AddComponent<Image>();
        img.sprite = Kit.Sprite("wide", 1000, 500);
        // The comments' examples: cropping fills the 768 height, fitting the 1024 width.
        var fit = img.gameObject.AddComponent<ResizeToFitScreenBehavior>();
        // Adding the component crops at once: the 2:1 sprite fills the 768 height and becomes 1536
        // wide.
        Assert.Equal(new Vector3(1536, 768, 0), img.rectTransform.sizeDelta);
        // ResizeImage(false) fits instead: width 1024, height 512.
        fit.ResizeImage(false);
        Assert.Equal(new Vector3(1024, 512, 0), img.rectTransform.sizeDelta);
        // FitImage(false, true) fits the height, (true, false) the width, and (true, true)
        // stretches to the whole screen.
        fit.FitImage(false, true);
        Assert.Equal(new Vector3(1536, 768, 0), img.rectTransform.sizeDelta);
        fit.FitImage(true, false);
        Assert.Equal(new Vector3(1024, 512, 0), img.rectTransform.sizeDelta);
        fit.FitImage(true, true);
        Assert.Equal(new Vector3(1024, 768, 0), img.rectTransform.sizeDelta);
        img.rectTransform.sizeDelta = new Vector2(1, 1);
        // Both false also gives the whole screen, here starting from a 1 by 1 size.
        fit.FitImage(false, false);
        Assert.Equal(new Vector3(1024, 768, 0), img.rectTransform.sizeDelta);
    }

    [Fact]
    public void PanelFollowsTheScreenEveryTwoSeconds()
    {
        var panel = (RectTransform)new GameObject("panel").transform;
        panel.gameObject.AddComponent<ResizePanelBehavior>();
        Wait(0.2f);
        // The panel takes the 1080 by 1920 screen of these tests straight away.
        Assert.Equal(new Vector3(1080, 1920, 0), panel.sizeDelta);
        Engine.SetScreen(1920, 1080);
        Wait(1.8f);
        // A screen change is picked up between 2.0 and 2.2 s after the panel was made, not before.
        Assert.Equal(new Vector3(1080, 1920, 0), panel.sizeDelta);
        Wait(0.2f);
        Assert.Equal(new Vector3(1920, 1080, 0), panel.sizeDelta);
    }

    static void Near(Vector3 expected, Transform t)
    {
        var d = t.position - expected;
        // A squared distance under 1e-4 means within 0.01 of the expected point.
        Assert.True(d.x * d.x + d.y * d.y + d.z * d.z < 1e-4, expected + " != " + t.position);
    }

    [Fact]
    public void TweenDemosMoveTurnAndScaleInTheirScenes()
    {
        // The scene starts its tweens in the second of Open's three frames.
        Open("Basics");
        var a = Find("CubeA").transform;
        var b = Find("CubeB").transform;
        Wait(1 - 2 / 30f);
        Near(new Vector3(-2, 2, 0), a);
        Near(new Vector3(0, 2, 0), b);
        Wait(1);
        Near(Vector3.zero, a);
        Near(new Vector3(2, 0, 0), b);
        Wait(5);
        // After seven seconds CubeA is back at its starting point.
        Near(new Vector3(-2, 2, 0), a);

        Open("Sequences");
        var t = Find("Target").transform;
        Wait(1 - 2 / 30f);
        Near(new Vector3(2, 2, 0), t);
        // The target turns 135 degrees about y in the first second, then its y scale drops to 0.2
        // and returns to 1.
        Assert.Equal(135f, t.rotation.eulerAngles.y, 2);
        Wait(1);
        Near(new Vector3(4, 2, 0), t);
        Assert.Equal(0.2f, t.localScale.y, 2);
        Wait(1);
        Near(new Vector3(2, 2, 0), t);
        Assert.Equal(1f, t.localScale.y, 2);
        // Four loops there and back: the third ends where the first did, the fourth at the start.
        Wait(3);
        Near(new Vector3(4, 2, 0), t);
        Wait(3);
        Near(Vector3.zero, t);
        Assert.Equal(0f, t.rotation.eulerAngles.y, 2);
    }
}
