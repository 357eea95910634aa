/*
 * Enums for analytics: user gender, logging verbosity, and the outcome of recording an event.
 */
namespace Analytics {
	public enum UserGender
	{
		None,
		Male,
		Female
	}

	public enum LogLevel
	{
		None,
		CriticalOnly,
		Debug,
		All
	}

	public enum EventRecordStatus
	{
		Failed,
		Recorded,
		UniqueCountExceeded,
		ParamsCountExceeded,
		LogCountExceeded,
		LoggingDelayed,
	}
}
