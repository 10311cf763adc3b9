// Stand-in for the UnbiasedTime clock asset: the machine's clock.
using System;

public class UnbiasedTime
{
    public static readonly UnbiasedTime Instance = new UnbiasedTime();
    public DateTime Now() => DateTime.Now;
}
