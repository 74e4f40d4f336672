using System;

namespace Assets.Scripts.Analytics
{
	/// <summary>
	/// Current time for analytics records: seconds since the Unix epoch, UTC.
	/// </summary>
	public static class Timestamp
	{
		private static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

		public static double DoubleValue
		{
			get { return (DateTime.UtcNow - Epoch).TotalSeconds; }
		}
	}
}
