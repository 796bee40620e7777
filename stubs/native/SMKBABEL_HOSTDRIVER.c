/* Stand-in for the cabin hardware host driver SMKBABEL_HOSTDRIVER (buttons, axes, force-feedback
 * wheel and motion platform; bound in SMKBabel.cs). No device: every value is held in memory.
 * Signals are kept by name: a value set with setValue_SMKBabel is read back by getValue_SMKBabel
 * (0 for a signal never set). What the force-feedback (FFB_) and platform (MP_) calls write is kept
 * in the same table under the call's name and parameter, e.g. "FFB_setActive", "FFB_wheelType",
 * "MP_frontal", "MP_rumbleIntensity", "MP_liveParameter3", so it can be read back by name too.
 * Built by stubs/native/Native.targets. */
#include <stdlib.h>
#include <string.h>
#include <stdio.h>
#include <pthread.h>

typedef struct
{
    char *name;
    float value;
    int calibrated;
} signal_t;

static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;
static signal_t *signals;
static int signal_count, signal_capacity;
static int status; /* 0 until started, 1 while started */

/* Caller holds the lock. Returns NULL for a NULL name or, when create is 0, an unknown one. */
static signal_t *find(const char *name, int create)
{
    if (name == NULL)
        return NULL;
    for (int i = 0; i < signal_count; i++)
        if (strcmp(signals[i].name, name) == 0)
            return &signals[i];
    if (!create)
        return NULL;
    if (signal_count == signal_capacity)
    {
        int capacity = signal_capacity ? signal_capacity * 2 : 64;
        signal_t *grown = realloc(signals, capacity * sizeof(signal_t));
        if (grown == NULL)
            return NULL;
        signals = grown;
        signal_capacity = capacity;
    }
    signal_t *s = &signals[signal_count];
    s->name = strdup(name);
    if (s->name == NULL)
        return NULL;
    s->value = 0.0f;
    s->calibrated = 0;
    signal_count++;
    return s;
}

static void store(const char *name, float value)
{
    pthread_mutex_lock(&lock);
    signal_t *s = find(name, 1);
    if (s != NULL)
        s->value = value;
    pthread_mutex_unlock(&lock);
}

/* ---- driver ---- */

int start_SMKBabel(void)
{
    pthread_mutex_lock(&lock);
    status = 1;
    pthread_mutex_unlock(&lock);
    return 1;
}

int close_SMKBabel(void)
{
    pthread_mutex_lock(&lock);
    status = 0;
    pthread_mutex_unlock(&lock);
    return 1;
}

int getStatus_SMKBabel(void)
{
    pthread_mutex_lock(&lock);
    int s = status;
    pthread_mutex_unlock(&lock);
    return s;
}

/* The returned string stays the driver's; the caller copies it and does not free it. */
char *getLastCommError_SMKBabel(void)
{
    static char lastError[] = "";
    return lastError;
}

/* ---- generic signals ---- */

float getValue_SMKBabel(const char *signalName)
{
    pthread_mutex_lock(&lock);
    signal_t *s = find(signalName, 0);
    float value = s != NULL ? s->value : 0.0f;
    pthread_mutex_unlock(&lock);
    return value;
}

int setValue_SMKBabel(const char *signalName, float value)
{
    pthread_mutex_lock(&lock);
    signal_t *s = find(signalName, 1);
    if (s != NULL)
        s->value = value;
    pthread_mutex_unlock(&lock);
    return s != NULL;
}

/* The raw input a calibration would use: the signal's value. */
float getAIValueForCalibration_SMKBabel(const char *signalName)
{
    return getValue_SMKBabel(signalName);
}

/* Both managed overloads (name, and name with two floats) bind to this symbol; the floats cannot be
 * told apart from absent ones, so only the fact that the signal was calibrated is kept. */
int setCalibration_SMKBabel(const char *signalName)
{
    pthread_mutex_lock(&lock);
    signal_t *s = find(signalName, 1);
    if (s != NULL)
        s->calibrated = 1;
    pthread_mutex_unlock(&lock);
    return s != NULL;
}

/* ---- force-feedback wheel ---- */

int FFB_getStatus(void)
{
    return getStatus_SMKBabel();
}

void FFB_setStrongness(float strongness) { store("FFB_setStrongness", strongness); }
void FFB_setSpeed(float speed) { store("FFB_setSpeed", speed); }
void FFB_setActive(int activated) { store("FFB_setActive", (float)activated); }
void FFB_setLock(int locked) { store("FFB_setLock", (float)locked); }
void FFB_setVehicleStarted(int started) { store("FFB_setVehicleStarted", (float)started); }

void FFB_updateWheelParameters(float leftAirPressure, float rightAirPressure, float wheelType)
{
    store("FFB_wheelLeftAirPressure", leftAirPressure);
    store("FFB_wheelRightAirPressure", rightAirPressure);
    store("FFB_wheelType", wheelType);
}

void FFB_updateRoadParameters(float friction, float rugosity)
{
    store("FFB_roadFriction", friction);
    store("FFB_roadRugosity", rugosity);
}

void FFB_updateDynamicParameters(float vehicleSpeed, float leftLateralForce, float leftShock, float rightLateralForce, float rightShock)
{
    store("FFB_vehicleSpeed", vehicleSpeed);
    store("FFB_wheelLeftLateralForce", leftLateralForce);
    store("FFB_wheelLeftShock", leftShock);
    store("FFB_wheelRightLateralForce", rightLateralForce);
    store("FFB_wheelRightShock", rightShock);
}

/* ---- motion platform ---- */

/* Accepted (1) only while the driver is started. */
int MP_sendCommand(int command)
{
    store("MP_command", (float)command);
    return getStatus_SMKBabel() > 0;
}

void MP_updateDynamicParameters(float frontal, float lateral, float accX, float accY, float accZ)
{
    store("MP_frontal", frontal);
    store("MP_lateral", lateral);
    store("MP_accX", accX);
    store("MP_accY", accY);
    store("MP_accZ", accZ);
}

void MP_updateMotionParameters(int optimizationType, int motionType, float speed, float acc, float frontalPar, float lateralPar)
{
    store("MP_optimizationType", (float)optimizationType);
    store("MP_motionType", (float)motionType);
    store("MP_speed", speed);
    store("MP_acc", acc);
    store("MP_frontalPar", frontalPar);
    store("MP_lateralPar", lateralPar);
}

void MP_playRumble(int rumbleNumber, float intensity)
{
    store("MP_rumbleNumber", (float)rumbleNumber);
    store("MP_rumbleIntensity", intensity);
}

void MP_updateLiveParameter(int index, float value)
{
    char name[32];
    snprintf(name, sizeof name, "MP_liveParameter%d", index);
    store(name, value);
}

void MP_stopRumble(void)
{
    store("MP_rumbleIntensity", 0.0f);
}
