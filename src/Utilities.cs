/// <summary>
/// Reads the current UTC time as Unix milliseconds and converts milliseconds to whole days,
/// truncating toward zero.
/// </summary>
public static class Utilities
{
    private const long MillisecondsPerDay = 24L * 60 * 60 * 1000;

    public static long GetUTCTimeAsMilliseconds()
    {
        return System.DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
    }

    public static int ConvertMillisecondsToDays(long milliseconds)
    {
        return (int)(milliseconds / MillisecondsPerDay);
    }
}
