using BraviLio.Core;

namespace BraviLio.Tests;

public class LogTests
{
    [Fact]
    public void LogShowWritesThroughNLogAndReachesTheUiHookOnlyWhenAsked()
    {
        var seen = new List<(string, LogLevel)>();
        // Tools run by tests in parallel log to the same hook; only this test's lines are kept.
        Log.LogUpdateAction = (msg, level, _) => { if (msg is "shown" or "hidden") seen.Add((msg, level)); };
        try
        {
            Log.LogShow("shown", LogLevel.Warning);
            Log.LogShow("hidden", LogLevel.Error, IsShowInUi: false);
        }
        finally
        {
            Log.LogUpdateAction = null;
        }

        Assert.Equal(new[] { ("shown", LogLevel.Warn) }, seen);
        Assert.NotNull(NLog.LogManager.Configuration?.Variables["cuspath"]);
    }
}
