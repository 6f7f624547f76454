// Stands in for the Unbiased Time plugin (UnbiasedTime): the device clock.
using System;

public class UnbiasedTime
{
	public static DateTime Now { get { return DateTime.Now; } }
}
