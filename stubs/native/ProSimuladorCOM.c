/* Stand-in for the maker's native training-server client WebServices/ProSimuladorCOM (bound in
 * ProSimulador.cs). sendSOAPMessage answers as a reachable training server would, from the request:
 * the simulator's own sign-in (LOGIN_REQUEST naming only SIM_INFO/SERIAL_NUMBER) and a student
 * sign-in (ALUMN_CPF, STUDENT_FINGERPRINT, INSTRUCTOR_CPF, INSTRUCTOR_FINGERPRINT all given) are
 * accepted, anything less refused (code 1); LOGOUT_REQUEST is accepted; SESSION_BEGIN_REQUEST with
 * a student opens a session whose id is made from the student and the time; SESSION_END_REQUEST
 * closes a session opened here, any other id is refused; other requests get code 2, text that is
 * not XML code 3. It grants no licence. The reply stays valid until the next call on the same
 * thread. sendLog keeps the entries sent in memory (the count and the last one).
 * Built by stubs/native/Native.targets. */
#include <stdio.h>
#include <string.h>
#include <ctype.h>
#include <time.h>
#include <pthread.h>

#define REPLY_SIZE 1024
#define VALUE_SIZE 128
#define SESSIONS 64

static __thread char reply[REPLY_SIZE];
static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;
static char sessions[SESSIONS][VALUE_SIZE + 48];
static int session_count;

static char last_log[6][256];
static int log_count;

/* Trimmed text of the first <name>...</name> in xml into out; 0 when missing or blank. */
static int text_of(const char *xml, const char *name, char *out, size_t size)
{
    char open[64];
    snprintf(open, sizeof open, "<%s>", name);
    const char *start = strstr(xml, open);
    if (start == NULL)
        return 0;
    start += strlen(open);
    const char *end = strchr(start, '<');
    if (end == NULL)
        return 0;
    while (start < end && isspace((unsigned char)*start))
        start++;
    while (end > start && isspace((unsigned char)end[-1]))
        end--;
    size_t length = (size_t)(end - start);
    if (length == 0)
        return 0;
    if (length >= size)
        length = size - 1;
    memcpy(out, start, length);
    out[length] = '\0';
    return 1;
}

/* Name of the root element (after any <?...?> or <!...> prolog) into out; 0 when there is none. */
static int root_of(const char *xml, char *out, size_t size)
{
    const char *p = xml;
    for (;;)
    {
        while (*p && isspace((unsigned char)*p))
            p++;
        if (*p != '<')
            return 0;
        if (p[1] != '?' && p[1] != '!')
            break;
        p = strchr(p, '>');
        if (p == NULL)
            return 0;
        p++;
    }
    p++;
    size_t length = 0;
    while ((isalnum((unsigned char)p[length]) || strchr("_-.:", p[length]) != NULL) && p[length] != '\0')
        length++;
    if (length == 0 || length >= size)
        return 0;
    memcpy(out, p, length);
    out[length] = '\0';
    return 1;
}

static const char *answer(const char *root, int code, const char *message, const char *extra)
{
    snprintf(reply, REPLY_SIZE, "<%s><RETURN_CODE>%d</RETURN_CODE><RETURN_MESSAGE>%s</RETURN_MESSAGE>%s</%s>",
             root, code, message, extra, root);
    return reply;
}

static const char *login(const char *request)
{
    char serial[VALUE_SIZE], student[VALUE_SIZE], value[VALUE_SIZE];
    int given = text_of(request, "ALUMN_CPF", student, sizeof student)
              + text_of(request, "STUDENT_FINGERPRINT", value, sizeof value)
              + text_of(request, "INSTRUCTOR_CPF", value, sizeof value)
              + text_of(request, "INSTRUCTOR_FINGERPRINT", value, sizeof value);
    if (given == 0)
        return text_of(request, "SERIAL_NUMBER", serial, sizeof serial)
            ? answer("LOGIN_RESPONSE", 0, "Simulator signed in", "")
            : answer("LOGIN_RESPONSE", 1, "Simulator not identified", "");
    if (given < 4)
        return answer("LOGIN_RESPONSE", 1, "Student and instructor must each give an id and a fingerprint", "");
    char profile[VALUE_SIZE + 64];
    snprintf(profile, sizeof profile, "<STUDENT_PROFILE><ALUMN_CPF>%s</ALUMN_CPF></STUDENT_PROFILE>", student);
    return answer("LOGIN_RESPONSE", 0, "Student signed in", profile);
}

static const char *begin_session(const char *request)
{
    char student[VALUE_SIZE], extra[sizeof sessions[0] + 32];
    if (!text_of(request, "STUDENT_CPF", student, sizeof student) && !text_of(request, "ALUMN_CPF", student, sizeof student))
        return answer("SESSION_BEGIN_RESPONSE", 1, "No student given", "");
    char stamp[32];
    time_t now = time(NULL);
    struct tm utc;
    gmtime_r(&now, &utc);
    strftime(stamp, sizeof stamp, "%Y%m%d%H%M%S", &utc);
    pthread_mutex_lock(&lock);
    char *id = sessions[session_count % SESSIONS];
    session_count++;
    snprintf(id, sizeof sessions[0], "%s-%s-%d", student, stamp, session_count);
    snprintf(extra, sizeof extra, "<SESSION_ID>%s</SESSION_ID>", id);
    pthread_mutex_unlock(&lock);
    return answer("SESSION_BEGIN_RESPONSE", 0, "Session begun", extra);
}

static const char *end_session(const char *request)
{
    char id[sizeof sessions[0]];
    int closed = 0;
    if (text_of(request, "SESSION_ID", id, sizeof id))
    {
        pthread_mutex_lock(&lock);
        for (int i = 0; i < SESSIONS && !closed; i++)
            if (sessions[i][0] != '\0' && strcmp(sessions[i], id) == 0)
            {
                sessions[i][0] = '\0';
                closed = 1;
            }
        pthread_mutex_unlock(&lock);
    }
    return closed ? answer("SESSION_END_RESPONSE", 0, "Session ended", "")
                  : answer("SESSION_END_RESPONSE", 1, "Unknown session", "");
}

const char *sendSOAPMessage(const char *request)
{
    char root[64], response[80];
    if (request == NULL || !root_of(request, root, sizeof root))
        return answer("FAULT", 3, "Malformed request", "");
    if (strcmp(root, "LOGIN_REQUEST") == 0)
        return login(request);
    /* The client reads the logout reply under the request's root name. */
    if (strcmp(root, "LOGOUT_REQUEST") == 0)
        return answer("LOGOUT_REQUEST", 0, "Signed out", "");
    if (strcmp(root, "SESSION_BEGIN_REQUEST") == 0)
        return begin_session(request);
    if (strcmp(root, "SESSION_END_REQUEST") == 0)
        return end_session(request);
    snprintf(response, sizeof response, "%s_RESPONSE", root);
    return answer(response, 2, "Unknown request", "");
}

void sendLog(const char *serialNumber, const char *hwid, const char *title, const char *message, const char *timeStamp, const char *tag)
{
    const char *fields[6] = { serialNumber, hwid, title, message, timeStamp, tag };
    pthread_mutex_lock(&lock);
    for (int i = 0; i < 6; i++)
        snprintf(last_log[i], sizeof last_log[i], "%s", fields[i] != NULL ? fields[i] : "");
    log_count++;
    pthread_mutex_unlock(&lock);
}
