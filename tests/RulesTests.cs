/*
 * Checks the rule helpers the game relies on, without starting the host: three-card hand typing
 * and comparison (with jokers filling missing or wild cards), card indexing, rupee text in Indian
 * grouping and lakh/crore short form, level and exp-bar maths, coin tiers and the IST clock. Index
 * and Hand build hands from short text such as "As Kd -", so each case reads as card names rather
 * than indices. Only GiftGridIsThePlayersTierPlusOne touches saved state, and it points the
 * engine's data path at a throwaway folder while it runs.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;
using T = HandE.HandType;

// The rules the game's jobs rest on: hand ranking (jokers included), cards, money text, levels, tiers, IST day.
public class RulesTests
{
    /// <summary>
    /// The order of these characters sets the numbers: a rank's position is its rank number and a
    /// suit's position times 13 is the suit's block, so "Ts" is 3*13+8 = 47, the index
    /// CardIndexIsSuitTimes13PlusRank checks.
    /// </summary>
    const string RankChars = "23456789TJQKA", SuitChars = "cdhs";

    // "As Kd -": rank then suit (c d h s), "-" = no card (-1).
    static int Index(string c) => c == "-" ? -1 : SuitChars.IndexOf(c[1]) * 13 + RankChars.IndexOf(c[0]);

    // Jokers as rank characters, "-" = the missing card (CardRank.None).
    static HandE Hand(string cards, string jokers = null)
    {
        // Only the first three entries are used, and "-" gives -1, which Card.FromIndex turns into
        // the none card.
        int[] i = cards.Split(' ').Select(Index).ToArray();
        HandE h = new HandE();
        h.Set(i[0], i[1], i[2]);
        // Without jokers the hand is only typed by Set; with them EvaluateJokerCard may build a
        // separate best hand in evaluatedHand, and a "-" joker maps through IndexOf to -1, the
        // missing-card rank.
        if (jokers != null)
            h.EvaluateJokerCard(jokers.Select(c => (CardRank)RankChars.IndexOf(c)).ToArray());
        return h;
    }

    /// <summary>
    /// Ranks are sorted by number, so the text reads low to high with the ace last; a joker-made
    /// A-2-3 prints "23A".
    /// </summary>
    static string Ranks(HandE h) => new string(h.cards.Select(c => (int)c.Rank).OrderBy(r => r).Select(r => RankChars[r]).ToArray());

    /// <summary>
    /// Both directions are checked, so a 1 one way must be -1 the other way and a tie must be 0
    /// both ways.
    /// </summary>
    static void AssertCompare(HandE a, HandE b, int expected)
    {
        Assert.Equal(expected, a.CompareTo(b));
        Assert.Equal(-expected, b.CompareTo(a));
    }

    /// <summary>
    /// Each row pairs the weakest hand of a type with the strongest of the type below it, so one
    /// comparison per boundary covers the whole order: trail, pure sequence, sequence, colour,
    /// pair, high card.
    /// </summary>
    [Theory]
    [InlineData("2c 2d 2h", T.TRIPLE, "Qs Ks As", T.PURE_SEQUENCE)]
    [InlineData("2c 3c 4c", T.PURE_SEQUENCE, "Qs Kh Ad", T.SEQUENCE)]
    [InlineData("2c 3d 4h", T.SEQUENCE, "Js Ks As", T.COLOR)]
    [InlineData("2c 3c 5c", T.COLOR, "As Ad Kh", T.PAIR)]
    [InlineData("2c 2d 3h", T.PAIR, "As Kd Jh", T.HIGH_CARD)]
    public void LowestOfEachTypeBeatsHighestOfTheNext(string higher, T higherType, string lower, T lowerType)
    {
        HandE a = Hand(higher), b = Hand(lower);
        Assert.Equal(higherType, a.type);
        Assert.Equal(lowerType, b.type);
        AssertCompare(a, b, 1);
    }

    /// <summary>
    /// Within a type, ranks break the tie; hands with equal ranks in different suits give 0.
    /// </summary>
    [Theory]
    [InlineData("Ac Ad Ah", "Kc Kd Kh", 1)]
    [InlineData("Qd Ks Ac", "Ad 2s 3c", 1)] // A-K-Q above A-2-3
    [InlineData("As 2d 3c", "Jd Qs Kc", 1)] // A-2-3 above K-Q-J
    [InlineData("2h 3h Ah", "Jc Qc Kc", 1)] // same among pure sequences
    [InlineData("Qd Ks Ac", "Qc Kd Ah", 0)]
    [InlineData("Kc Kd Ah", "Ks Kh 2c", 1)] // same pair: the kicker decides
    [InlineData("3c 3d 2h", "2c 2d Ah", 1)] // higher pair beats a higher kicker
    [InlineData("Kc Kd 5h", "Ks Kh 5c", 0)]
    [InlineData("Ac 5c 3c", "Kh Qh 9h", 1)] // colours, card by card
    [InlineData("Ac Jc 3c", "Ah Th 9h", 1)]
    [InlineData("Ac Jc 4c", "Ah Jh 3h", 1)]
    [InlineData("Ac Jc 4c", "Ah Jh 4h", 0)]
    [InlineData("Ac 5d 3h", "Kh Qs 9d", 1)] // high cards, card by card
    [InlineData("Ac Jd 3h", "As Th 9d", 1)]
    [InlineData("Ac Jd 4h", "As Jh 3d", 1)]
    public void SameTypeHandsCompare(string a, string b, int expected)
    {
        AssertCompare(Hand(a), Hand(b), expected);
    }

    /// <summary>
    /// A "-" joker fills the missing card, and "AK47" makes those four ranks wild; the filled card
    /// gives the highest type, so 3c 9c plus a joker becomes the colour 3-9-A rather than a pair.
    /// </summary>
    [Theory]
    [InlineData("5c 5d -", "-", T.TRIPLE, "555")]
    [InlineData("2c 3d -", "-", T.SEQUENCE, "23A")] // A-2-3 ranks above 2-3-4
    [InlineData("As Ks -", "-", T.PURE_SEQUENCE, "QKA")]
    [InlineData("Kc 5d 6h", "AK47", T.SEQUENCE, "567")]
    [InlineData("5h 7h -", "-", T.PURE_SEQUENCE, "567")]
    [InlineData("3c 9c -", "-", T.COLOR, "39A")]
    [InlineData("Ac 9c -", "-", T.COLOR, "9KA")]
    [InlineData("3s Jh -", "-", T.PAIR, "3JJ")]
    [InlineData("Ac 9s Kh", "AK47", T.TRIPLE, "999")]
    [InlineData("Ac Kd 4h", "AK47", T.TRIPLE, "AAA")]
    [InlineData("5h 5s -", "-", T.TRIPLE, "555")] // a pair in the last suits: the third card wraps to the first
    [InlineData("5s 5h -", "-", T.TRIPLE, "555")]
    public void JokersMakeTheBestHand(string cards, string jokers, T type, string ranks)
    {
        HandE h = Hand(cards, jokers);
        // When joker evaluation made no separate hand, the dealt hand is the best one.
        HandE best = h.evaluatedHand ?? h;
        Assert.Equal(type, best.type);
        Assert.Equal(ranks, Ranks(best));
        // Every substituted card must be a real deck card, index 0 to 51, so no none card is left
        // in the best hand.
        Assert.All(best.cards, c => Assert.InRange(c.Index, 0, 51));
    }

    [Theory]
    [InlineData("5c 5d -", "-", "Ac Ad Kh", null, 1)] // the joker's trail, not the pair, is compared
    public void JokerHandsCompare(string a, string aj, string b, string bj, int expected)
    {
        AssertCompare(Hand(a, aj), Hand(b, bj), expected);
    }

    [Fact]
    public void CardIndexIsSuitTimes13PlusRank()
    {
        Card c = Card.FromIndex(47);
        Assert.Equal((CardRank.Ten, CardSuit.Spades, 47), (c.Rank, c.Suit, c.Index));
        // -1 gives the none card for rank, suit and index alike.
        Card none = Card.FromIndex(-1);
        Assert.Equal((CardRank.None, CardSuit.None, -1), (none.Rank, none.Suit, none.Index));
    }

    /// <summary>
    /// Indian grouping sets off the last three digits, then pairs of digits.
    /// </summary>
    [Theory]
    [InlineData(999, "₹999")]
    [InlineData(1234, "₹1,234")]
    [InlineData(1234567, "₹12,34,567")] // Indian grouping
    public void CurrencyString(int amount, string text)
    {
        Assert.Equal(text, Constants.CurrencyString(amount));
    }

    [Fact]
    public void CurrencyStringOfDouble()
    {
        Assert.Equal("₹12,34,567", Constants.CurrencyString(1234567.0));
    }

    /// <summary>
    /// Below a lakh the full grouped amount is shown; from a lakh up, a single-digit count of lakhs
    /// or crores gets two decimals and a larger count is whole, as these rows show.
    /// </summary>
    [Theory]
    [InlineData(999, "₹999")]
    [InlineData(1234, "₹1,234")]
    [InlineData(12345, "₹12,345")]
    [InlineData(123456, "₹1.23L")] // lakh = 1,00,000
    [InlineData(1234567, "₹12L")]
    [InlineData(12345678, "₹1.23Cr")] // crore = 1,00,00,000
    [InlineData(123456789, "₹12Cr")]
    [InlineData(1234567890, "₹123Cr")]
    public void ShortCurrencyString(int amount, string text)
    {
        Assert.Equal(text, Constants.ShortCurrencyString(amount));
    }

    // Level L starts at 2^L - 2 exp.
    [Theory]
    [InlineData(0, 1)]
    [InlineData(5, 2)]
    [InlineData(30, 5)]
    public void LevelFromExp(float exp, float level)
    {
        // Exp 5 lies between level 2's start (2) and level 3's (6), so the level is 2; exp 30 is
        // 2^5 - 2, the first exp of level 5.
        Assert.Equal(level, Constants.GetLevelFromExp(exp));
    }

    // Share of the current level's range (2^L exp wide) already done.
    [Theory]
    [InlineData(0, 0f)]
    [InlineData(3, 0.25f)]
    [InlineData(1000, 0.95703125f)]
    public void ExpBarFill(float exp, float fill)
    {
        // Exp 1000 is in level 9 (510 up to 1022) and 490 into its 512-wide range, so 490/512 =
        // 0.95703125; exp 3 is 1 into level 2's 4-wide range, 0.25. The comparison is to four
        // decimals.
        Assert.Equal(fill, Constants.ExpReqForNextLevel(exp), 4);
    }

    [Theory]
    [InlineData(999, 0)]
    [InlineData(50000, 1)]
    [InlineData(499999, 1)]
    [InlineData(int.MaxValue, 3)]
    public void GridIndexIsTheTierTheCoinsReach(int coins, int tier)
    {
        // The result is the index of the highest threshold the coins reach, and 0 below all of
        // them: 50000 and 499999 reach 50000 (index 1), and int.MaxValue stops at the last index,
        // 3.
        Grid.SetUpTiers("1000,50000,500000,5000000");
        Assert.Equal(tier, Grid.GetGridIndex(coins));
    }

    [Fact]
    public void NoTiersMeansTierZero()
    {
        // With an empty tier list the result is tier 0, however many coins.
        Grid.SetUpTiers("");
        Assert.Equal(0, Grid.GetGridIndex(1000000));
    }

    [Fact]
    public void GiftGridIsThePlayersTierPlusOne()
    {
        string keep = UnityEngine.EngineHost.DataPath, dir = Path.Combine(Path.GetTempPath(), "teenpatti-" + Guid.NewGuid().ToString("N"));
        UnityEngine.EngineHost.DataPath = dir; // Coins is saved to PlayerPrefs
        try
        {
            // 600000 coins reach 500000 (tier 2), so the gift grid is 3; 100 coins reach only 0
            // (tier 0), giving 1.
            Grid.SetUpTiers("0,50000,500000");
            PlayerProfile.Coins = 600000;
            Assert.Equal(3, Grid.GetGiftGrid());
            PlayerProfile.Coins = 100;
            Assert.Equal(1, Grid.GetGiftGrid());
        }
        finally
        {
            // The data path is restored and the folder removed even when an assertion fails, so
            // the saved coins don't reach later tests.
            UnityEngine.EngineHost.DataPath = keep;
            if (Directory.Exists(dir)) Directory.Delete(dir, true);
        }
    }

    [Fact]
    public void Tomorrow12AMIsTheNextMidnightInIST()
    {
        DateTime now = ISTDateTime.Now, next = ISTDateTime.Tomorrow12AM;
        // IST is UTC+5:30, 330 minutes, with a tenth of a minute allowed for the time between the
        // two reads.
        Assert.InRange((now - DateTime.UtcNow).TotalMinutes, 329.9, 330.1);
        Assert.Equal(TimeSpan.Zero, next.TimeOfDay);
        Assert.InRange((next - now).TotalHours, 0, 24);
        Assert.True(next > now);
    }
}
