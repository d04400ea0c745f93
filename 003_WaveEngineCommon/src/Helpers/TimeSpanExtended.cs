/*
 * Extension methods that scale TimeSpans with integer tick arithmetic, so division truncates, for
 * example one second divided by 3 gives 3,333,333 ticks, and a zero divisor throws
 * DivideByZeroException.
 */
using System;

namespace WaveEngine.Common.Helpers
{
	public static class TimeSpanExtended
	{
		#region Public methods

		public static TimeSpan Divide(this TimeSpan time, int divider)
		{
			long ticks = time.Ticks;
			long newTime = ticks / divider;
			return TimeSpan.FromTicks(newTime);
		}

		/// <summary>
		/// Dividing two spans returns their tick ratio as ticks, so 10 s / 2 s yields 5 ticks.
		/// </summary>
		public static TimeSpan Divide(this TimeSpan time1, TimeSpan time2)
		{
			long ticks1 = time1.Ticks;
			long ticks2 = time2.Ticks;
			long newTime = ticks1 / ticks2;
			return TimeSpan.FromTicks(newTime);
		}

		public static TimeSpan Multiply(this TimeSpan time, int multiplier)
		{
			long ticks = time.Ticks;
			long newTime = ticks * multiplier;
			return TimeSpan.FromTicks(newTime);
		}

		public static TimeSpan Multiply(this TimeSpan time1, TimeSpan time2)
		{
			long ticks1 = time1.Ticks;
			long ticks2 = time2.Ticks;
			long newTime = ticks1 * ticks2;
			return TimeSpan.FromTicks(newTime);
		}

		#endregion
	}
}
