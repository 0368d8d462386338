/*
 * Checks the static Tools helpers directly, without starting a game: screen to game unit
 * conversion, the next local time at a given hour, time formatting and Unix conversion, file
 * helpers on disk, and array joining.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

// The tools the game rests on.
public class ToolsTests
{
    [Fact]
    public void ScreenPixelsBecomeGameUnits()
    {
        // The cases use 100 pixels per unit. The default and LEFTBOTTOM cases subtract half of 640
        // by 1136 first, so 640 becomes (640 - 320) / 100 = 3.2, while CENTER only divides, so 100
        // becomes 1.
        Assert.Equal(new Vector2(3.2f, 5.68f), Tools.Screen2Game(new Vector2(640, 1136)));
        Assert.Equal(new Vector2(0, 0), Tools.Screen2Game(new Vector2(320, 568), Tools.ScreenPosType.LEFTBOTTOM));
        Assert.Equal(new Vector2(1, 2), Tools.Screen2Game(new Vector2(100, 200), Tools.ScreenPosType.CENTER));
    }

    [Fact]
    public void NextNineInTheEveningIsAheadAndWithinADay()
    {
        // now is read before the call, so the result must lie after it and no more than a day
        // ahead: later today before 21:00, otherwise tomorrow.
        var now = DateTime.Now;
        var next = Tools._GetNextLocalTime(21);
        Assert.Equal(21, next.Hour);
        Assert.Equal(0, next.Minute);
        Assert.Equal(0, next.Second);
        Assert.True(next > now && next <= now.AddDays(1));
        Assert.Equal(now.Hour < 21 ? now.Date : now.Date.AddDays(1), next.Date);
    }

    [Fact]
    public void TimesFormatAndConvert()
    {
        // 3725 s is 1 h 2 min 5 s. 90000 s shows as 25 hours, so hours do not wrap at 24.
        Assert.Equal("01:02:05", Tools._GetHHMMSSTime(3725));
        Assert.Equal("25:00:00", Tools._GetHHMMSSTime(90000));
        // One second of slack allows for the clock ticking between the two reads.
        Assert.InRange(Tools._GetNowUnixTime() - DateTimeOffset.UtcNow.ToUnixTimeSeconds(), -1, 1);
        var time = new DateTime(2026, 12, 14, 21, 0, 0, DateTimeKind.Local);
        Assert.Equal(new DateTimeOffset(time).ToUnixTimeSeconds(), Tools._GetUnixTime(time));
        Assert.Equal(time, Tools._GetDateTime(Tools._GetUnixTime(time)));
    }

    [Fact]
    public void FilesAreSavedReadAndDeleted()
    {
        // The folder under a fresh GUID does not exist, so SaveToDisk has to create it. The second
        // delete of the already removed file must not throw.
        string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"), "data");
        Tools.SaveToDisk(new byte[] { 1, 2, 3 }, dir, "a.bin");
        Assert.True(Tools.Exists(dir + "/a.bin"));
        Assert.Equal(new byte[] { 1, 2, 3 }, Tools.ReadOnDisk(dir + "/a.bin"));
        Tools.DeleteFile(dir, "a.bin");
        Assert.False(Tools.Exists(dir + "/a.bin"));
        Tools.DeleteFile(dir, "a.bin");
    }

    [Fact]
    public void ArraysJoinFrontFirstAndNullCountsAsEmpty()
    {
        Assert.Equal(new[] { 1, 2, 3 }, Tools._ArrayJoint(new[] { 1 }, new[] { 2, 3 }));
        // The front array comes first, null counts as empty, and two nulls give an empty array.
        Assert.Equal(new[] { 4 }, Tools._ArrayJoint(null, new[] { 4 }));
        Assert.Empty(Tools._ArrayJoint<int>(null, null));
    }
}
