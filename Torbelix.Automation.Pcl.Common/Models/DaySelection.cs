/*
 * Weekday bit flags, Sunday lowest; Monday | Friday is 2 + 32 = 34.
 */
using System;

namespace Torbelix.Automation.Pcl.Common.Models
{
	[Flags]
	public enum DaySelection
	{
		None = 0,
		Sunday = 1,
		Monday = 1 << 1, 
		Tuesday = 1 << 2,
		Wednesday = 1 << 3,
		Thursday = 1 << 4,
		Friday = 1 << 5,
		Saturday = 1 << 6
	}
}
