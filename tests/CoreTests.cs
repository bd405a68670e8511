/*
 * Calls the Messenger, the navigation stack and the string serializer directly and checks their
 * results. The Messenger tests cover arities from zero to three arguments, handlers that return
 * values, priority listeners, removal by handler or by event name, Clear, and the mode that
 * demands a listener. The navigation test checks the defaults returned on an empty or one-entry
 * stack, and the serialization tests round-trip engine types and saved lists through JSON.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>Messenger, the navigation stack and serialising, called as the game calls them.</summary>
public class CoreTests : GameTest
{
    [Fact]
    public void MessengerDeliversEachEventToEveryHandler()
    {
        var got = new List<string>();
        // Handlers run in the order they were added.
        Messenger.AddListener("e0", () => got.Add("0a"));
        Messenger.AddListener("e0", () => got.Add("0b"));
        Messenger<int>.AddListener("e1", a => got.Add("1:" + a));
        Messenger<int, string>.AddListener("e2", (a, b) => got.Add("2:" + a + b));
        Messenger<int, string, bool>.AddListener("e3", (a, b, c) => got.Add("3:" + a + b + c));
        Messenger.Broadcast("e0");
        Messenger<int>.Broadcast("e1", 1);
        Messenger<int, string>.Broadcast("e2", 2, "x");
        Messenger<int, string, bool>.Broadcast("e3", 3, "y", true);
        Assert.Equal(new[] { "0a", "0b", "1:1", "2:2x", "3:3yTrue" }, got);
    }

    [Fact]
    public void MessengerReturnsValuesOneHandlerAtATime()
    {
        var got = new List<string>();
        Messenger.AddListener("r", () => { got.Add("h1"); return 1; });
        Messenger.AddListener("r", () => { got.Add("h2"); return 2; });
        // A broadcast with a callback hands each handler's result to the callback before the next
        // handler runs: h1, r1, h2, r2.
        Messenger.Broadcast<int>("r", v => got.Add("r" + v));
        Messenger<int, int, int>.AddListener("sum", (a, b, c) => a + b + c);
        Messenger<int, int, int>.Broadcast<int>("sum", 1, 2, 3, v => got.Add("s" + v));
        Assert.Equal(new[] { "h1", "r1", "h2", "r2", "s6" }, got);
    }

    [Fact]
    public void MessengerPriorityRemovalClearAndModes()
    {
        var got = new List<string>();
        Action<int> a = v => got.Add("a");
        Action<int> b = v => got.Add("b");
        Action<int> p = v => got.Add("p");
        Messenger<int>.AddListener("e", a);
        Messenger<int>.AddListener("e", b);
        // The third argument true adds a priority listener, which runs before the ones added
        // earlier.
        Messenger<int>.AddListener("e", p, true);
        Messenger<int>.Broadcast("e", 0);
        Assert.Equal(new[] { "p", "a", "b" }, got);

        got.Clear();
        // RemoveListener with a handler drops only that handler, priority or not.
        Messenger<int>.RemoveListener("e", a);
        Messenger<int>.RemoveListener("e", p);
        Messenger<int>.Broadcast("e", 0);
        Assert.Equal(new[] { "b" }, got);

        // Removing by name alone drops every listener of "e", including those added through
        // Messenger<int>: none of the next three broadcasts reaches b, and with no listener they
        // do not throw.
        Messenger.RemoveListener("e");
        Messenger<int>.Broadcast("e", 0);
        Messenger<int, int>.Broadcast("e", 0, 0);
        Messenger.Broadcast<int>("e", v => got.Add("r"));
        Messenger<int>.AddListener("e", a);
        Messenger<int>.Broadcast("e", 0);
        Assert.Equal(new[] { "b", "a" }, got);
        Messenger.RemoveListener("e");
        // With REQUIRE_LISTENER, a broadcast to an event without listeners throws
        // BroadcastException.
        Assert.Throws<BroadcastException>(() => Messenger<int>.Broadcast("e", 0, MessengerMode.REQUIRE_LISTENER));

        Messenger.AddListener("x", () => got.Add("x"));
        // Clear drops every listener, so "x" reaches nobody afterwards.
        Messenger.Clear();
        Messenger.Broadcast("x");
        Assert.Equal(new[] { "b", "a" }, got);
        Assert.Throws<BroadcastException>(() => Messenger.Broadcast("x", MessengerMode.REQUIRE_LISTENER));
    }

    [Fact]
    public void NavigationStackPushPeekPopAndClear()
    {
        // On an empty stack Peek and Pop return the default they are given.
        Assert.Equal("Camera", NavigationController.PeekSceneName("Camera"));
        Assert.Equal("Camera", NavigationController.PopSceneName("Camera"));
        NavigationController.Push("Camera");
        // With one scene pushed there is no previous scene, so the default comes back.
        Assert.Equal("Start", NavigationController.PeekPreviousSceneName("Start"));
        NavigationController.Push("Settings");
        NavigationController.Push("Help");
        Assert.Equal("Help", NavigationController.PeekSceneName());
        Assert.Equal("Settings", NavigationController.PeekPreviousSceneName());
        Assert.Equal("Help", NavigationController.PopSceneName());
        Assert.Equal("Settings", NavigationController.PopSceneName());
        NavigationController.Push("Help");
        // After Clear the parameterless Peek returns null.
        NavigationController.Clear();
        Assert.Null(NavigationController.PeekSceneName());
        Assert.Equal("Camera", NavigationController.PopSceneName("Camera"));
    }

    static T RoundTrip<T>(T value, out string json)
    {
        // The type is passed explicitly both ways, so the declared T chooses the converter.
        json = StringSerializationAPI.Serialize(typeof(T), value);
        return (T)StringSerializationAPI.Deserialize(typeof(T), json);
    }

    [Fact]
    public void RectIsWrittenAsItsEdgesAndReadBackEqual()
    {
        string json;
        var rect = new Rect(-5, 10, 20, 30.5f);
        Assert.Equal(rect, RoundTrip(rect, out json));
        // The rect is written by its edges: yMax is y + height, 10 + 30.5 = 40.5, and no width is
        // written.
        Assert.Contains("\"xMin\":-5", json);
        Assert.Contains("\"yMax\":40.5", json);
        Assert.DoesNotContain("width", json);
    }

    [Fact]
    public void EngineTypesGoThroughTheirConverters()
    {
        string json;
        var bounds = new Bounds(new Vector3(1, 2, 3), new Vector3(4, 5, 6));
        Assert.Equal(bounds, RoundTrip(bounds, out json));
        Assert.Contains("\"center\"", json);

        // LayerMask round-trips through its integer value.
        Assert.Equal(72, RoundTrip(new LayerMask { value = 72 }, out json).value);

        var curve = new AnimationCurve { keys = new[] { new Keyframe(0, 1), new Keyframe(2, 0.5f) { outTangent = 3 } },
            preWrapMode = WrapMode.PingPong, postWrapMode = WrapMode.Loop };
        var c = RoundTrip(curve, out json);
        // The keys and both wrap modes survive the round trip.
        Assert.Equal(curve.keys, c.keys);
        Assert.Equal(WrapMode.PingPong, c.preWrapMode);
        Assert.Equal(WrapMode.Loop, c.postWrapMode);

        var gradient = new Gradient { alphaKeys = new[] { new GradientAlphaKey(0.25f, 0), new GradientAlphaKey(1, 1) },
            colorKeys = new[] { new GradientColorKey(new Color(1, 0.5f, 0), 0.75f) } };
        var g = RoundTrip(gradient, out json);
        Assert.Equal(gradient.alphaKeys, g.alphaKeys);
        Assert.Equal(gradient.colorKeys, g.colorKeys);
    }

    [Fact]
    public void SavedListsGoThroughTheSerializer()
    {
        SaveRepository.PrankSettings = new List<PrankSettings> { new PrankSettings { name = "UFO", puchased = true, metaData = "m" } };
        SaveRepository.UploadedVideos = new List<int> { 7, 42 };
        SaveRepository.UploadedVideosGUID = new List<string> { "g-1" };
        // Assert.Single fails unless exactly one prank setting reads back.
        var prank = Assert.Single(SaveRepository.PrankSettings);
        Assert.Equal(new object[] { "UFO", true, "m" }, new object[] { prank.name, prank.puchased, prank.metaData });
        Assert.Equal(new[] { 7, 42 }, SaveRepository.UploadedVideos);
        Assert.Equal(new[] { "g-1" }, SaveRepository.UploadedVideosGUID);
    }
}
