using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// A game started through the host and its scene table, as `dotnet run --project example` starts it;
// what it prints is kept for the test to read.
public class Play : IDisposable
{
    /// <summary>
    /// The console in use before the game, so that Dispose can put it back for the next test.
    /// </summary>
    readonly TextWriter console = Console.Out;
    readonly StringWriter screen = new StringWriter();
    public readonly string DataPath;

    public Play(string dataPath = null)
    {
        // Each game gets its own fresh folder unless one is given, so saved prefs from other games
        // are never read.
        DataPath = dataPath ?? Path.Combine(Path.GetTempPath(), "teenpatti-" + Guid.NewGuid().ToString("N"));
        // This is set before the host starts, so everything printed from start-up on is captured.
        Console.SetOut(screen);
        // What a new program starts without: earlier games in this process leave their sign-in, connections and swipes.
        Facebook.Unity.FB.LogOut();
        PlayerProfile.lobbyConn = PlayerProfile.storeConn = null;
        Game.customBootAmount = -1;
        TouchKit.removeAllGestureRecognizers();
        Host.Start(DataPath);
    }

    // Runs the host's commands, one a line, each followed by a simulated second.
    public Play Run(params string[] lines)
    {
        foreach (string line in lines)
            Host.Run(line);
        return this;
    }

    // A new guest signs up and the server answers with this profile: the game is then on MainMenu.
    public Play GuestLogin(string nick = "Raju", int coins = 50000)
    {
        return Run("wait 2", "Authentication BtnOnLoginViaGuest",
            "Canvas/Guest Registration OnEndEditNickname " + nick, "Canvas/Guest Registration BtnRegistation",
            "> GuestIDRoom GuestID 5001", "> LoginRoom CreateProfile",
            string.Format("> LoginRoom GotProfile {0} {1} 2 120 3 10 5000 Trail 0,10000,100000", nick, coins));
    }

    public string Output => screen.ToString();

    // What was printed since the mark.
    public int Mark() => screen.GetStringBuilder().Length;
    /// <summary>
    /// Takes a value from Mark. The buffer only grows, so the offset stays valid.
    /// </summary>
    public string Since(int mark) => Output.Substring(mark);

    public void Dispose()
    {
        // The screen buffer is kept, so Output can still be read after Dispose.
        Console.SetOut(console);
    }
}
