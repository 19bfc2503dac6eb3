// Stand-in for the TouchKit gesture plugin: keeps the recognizers; the host's swipes fire them.
using System;
using System.Collections.Generic;
using System.Linq;

[Flags]
public enum TKSwipeDirection
{
    Left = 1,
    Right = 2,
    Up = 4,
    Down = 8,
    Horizontal = Left | Right,
    Vertical = Up | Down
}

public class TKSwipeRecognizer
{
    public event Action<TKSwipeRecognizer> gestureRecognizedEvent;
    public TKSwipeDirection completedSwipeDirection;
    readonly TKSwipeDirection swipesToDetect;

    public TKSwipeRecognizer(TKSwipeDirection swipesToDetect)
    {
        this.swipesToDetect = swipesToDetect;
    }

    internal void Swipe(TKSwipeDirection direction)
    {
        if ((swipesToDetect & direction) == 0)
            return;
        completedSwipeDirection = direction;
        if (gestureRecognizedEvent != null)
            gestureRecognizedEvent(this);
    }
}

public class TouchKit
{
    static readonly List<TKSwipeRecognizer> recognizers = new List<TKSwipeRecognizer>();

    public static void addGestureRecognizer(TKSwipeRecognizer recognizer)
    {
        recognizers.Add(recognizer);
    }

    public static void removeAllGestureRecognizers()
    {
        recognizers.Clear();
    }

    // Stand-in only (the host's `swipe left|right`): fires the kept swipe recognizers whose direction includes it.
    public static void Swipe(TKSwipeDirection direction)
    {
        foreach (TKSwipeRecognizer r in recognizers.ToList())
            r.Swipe(direction);
    }
}
