/*
 * Log severities, declared from DEBUG to ERROR, numbered 0 to 3.
 */
namespace jalrofen.util.logging
{
	enum LoggingLevel
	{
		DEBUG,
		INFO,
		WARN,
		ERROR,
	}
}
