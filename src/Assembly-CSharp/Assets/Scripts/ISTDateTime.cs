using System;

public class ISTDateTime
{
    public static DateTime Now//Indian Standard Time, UTC+5:30.
    {
        get { return DateTime.SpecifyKind(DateTime.UtcNow.AddHours(5.5), DateTimeKind.Unspecified); }
    }

    public static DateTime Tomorrow12AM//Next midnight IST.
    {
        get { return Now.Date.AddDays(1); }
    }
}
