/*
 * Debug tags, mostly simulator and launcher subgroups; DEFAULT is zero, HARDWARE is sixteen, and
 * order sets every value.
 */
using UnityEngine;

public enum JALTALORDebugTag
{
    DEFAULT,
    SIMULATOR,
    SIMULATOR_INTERNAL_ERROR,
    SIMULATOR_LOG_FILES,
    SIMULATOR_SYSTEM_CHECK,
    SIMULATOR_LOAD,
    SIMULATOR_INPUT,
    SIMULATOR_OUTPUT_MOTION,
    SIMULATOR_STATE,
    SIMULATOR_STATE_AULA,
    SIMULATOR_STATE_AULA_CLOSING,
    SIMULATOR_STATE_AULA_EXERCISE,
	LAUNCHER,
    LAUNCHER_SYSTEM_CHECK,
    ERROR,
    WS,
    HARDWARE
};
