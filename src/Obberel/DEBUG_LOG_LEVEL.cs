/*
 * Names four log levels, from VERBOSE at 0 up to ERROR at 3.
 */
namespace Obberel {
	public enum DEBUG_LOG_LEVEL {
		VERBOSE,
		INFO,
		WARN,
		ERROR
	}
}
