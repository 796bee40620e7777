/* Stand-in for the motion platform host driver SMK3DOF_HOSTDRIVER (bound in SMK3DOF.cs). No
 * device: what is written is kept in memory and read back by the getters. Platforms 0..7 each keep
 * their status (the last command sent to them), motion type, optimisation type, base speed and
 * acceleration curve; the motion axes (0 frontal pitch, 1 lateral pitch, 2..4 linear acceleration
 * x, y, z) and the rumble are written without a platform id and so are shared by all platforms.
 * Built by stubs/native/Native.targets. */
#include <stdlib.h>
#include <string.h>
#include <pthread.h>

#define PLATFORMS 8
#define AXES 5

typedef struct
{
    int status;
    int optimizationType;
    int motionType;
    float baseSpeed;
    float baseAcceleration;
} platform_t;

static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;
static int started;
static platform_t platforms[PLATFORMS];
static float axes[AXES];
static int rumbleMode, rumbleNumber;
static float rumbleFreq, rumbleIntensity;

static int valid(int platform)
{
    return platform >= 0 && platform < PLATFORMS;
}

int start_SMK3DOF(void)
{
    pthread_mutex_lock(&lock);
    started = 1;
    pthread_mutex_unlock(&lock);
    return 1;
}

int close_SMK3DOF(void)
{
    pthread_mutex_lock(&lock);
    started = 0;
    for (int i = 0; i < PLATFORMS; i++)
        platforms[i].status = 0;
    pthread_mutex_unlock(&lock);
    return 1;
}

/* The returned string stays the driver's; the caller copies it and does not free it. */
char *getLastCommError_SMK3DOF(void)
{
    static char lastError[] = "";
    return lastError;
}

/* A platform follows commands only while the driver is started. */
void sendCommand_SMK3DOF(int command, int platformId)
{
    pthread_mutex_lock(&lock);
    if (started && valid(platformId))
        platforms[platformId].status = command;
    pthread_mutex_unlock(&lock);
}

void updateMotionParameters_SMK3DOF(int optimizationType, int motionType, float speed, float acc, int platformId)
{
    pthread_mutex_lock(&lock);
    if (valid(platformId))
    {
        platforms[platformId].optimizationType = optimizationType;
        platforms[platformId].motionType = motionType;
        platforms[platformId].baseSpeed = speed;
        platforms[platformId].baseAcceleration = acc;
    }
    pthread_mutex_unlock(&lock);
}

void updateMotion_SMK3DOF(float frontalPitch, float lateralPitch, float accX, float accY, float accZ)
{
    pthread_mutex_lock(&lock);
    axes[0] = frontalPitch;
    axes[1] = lateralPitch;
    axes[2] = accX;
    axes[3] = accY;
    axes[4] = accZ;
    pthread_mutex_unlock(&lock);
}

void updateRumble_SMK3DOF(int mode, float freq, float intensity)
{
    pthread_mutex_lock(&lock);
    rumbleMode = mode;
    rumbleFreq = freq;
    rumbleIntensity = intensity;
    pthread_mutex_unlock(&lock);
}

void playRumble_SMK3DOF(int number, float intensity)
{
    pthread_mutex_lock(&lock);
    rumbleNumber = number;
    rumbleIntensity = intensity;
    pthread_mutex_unlock(&lock);
}

void stopRumble_SMK3DOF(void)
{
    pthread_mutex_lock(&lock);
    rumbleIntensity = 0.0f;
    pthread_mutex_unlock(&lock);
}

#define GETTER(type, name, expr)            \
    type name(int platform)                 \
    {                                       \
        pthread_mutex_lock(&lock);          \
        type value = valid(platform) ? (expr) : 0; \
        pthread_mutex_unlock(&lock);        \
        return value;                       \
    }

GETTER(float, getBaseSpeed_SMK3DOF, platforms[platform].baseSpeed)
GETTER(float, getBaseAccelerationCurve_SMK3DOF, platforms[platform].baseAcceleration)
GETTER(int, getMotionType_SMK3DOF, platforms[platform].motionType)
GETTER(int, getOptimizationType_SMK3DOF, platforms[platform].optimizationType)
GETTER(int, getStatus_SMK3DOF, platforms[platform].status)
GETTER(float, getRumbleFreq_SMK3DOF, rumbleFreq)
GETTER(float, getRumbleIntensity_SMK3DOF, rumbleIntensity)
GETTER(int, getRumbleMode_SMK3DOF, rumbleMode)

float getAxisPosition_SMK3DOF(int axis, int platform)
{
    pthread_mutex_lock(&lock);
    float value = valid(platform) && axis >= 0 && axis < AXES ? axes[axis] : 0.0f;
    pthread_mutex_unlock(&lock);
    return value;
}
