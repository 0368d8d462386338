/*
 * Names the log output modes: OFF, LOGCAT, FILE and ALL.
 */
namespace Obberel {
	public enum DEBUG_LOG_MODE {
		OFF,
		LOGCAT,
		FILE,
		ALL
	}
}
