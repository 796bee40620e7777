/* Stand-in for the maker's native diagnostic tool WebServices/JALTALOR_Diagnostic_Tool (bound in
 * JALTALORDiagnosticTool.cs). checkParameters reports, in the XML the caller reads, the CONNECTION
 * parameter: state 1 when this machine has a network interface up with an address other than
 * loopback, else 0. The reply stays valid until the next call on the same thread.
 * Built by stubs/native/Native.targets. */
#include <stdio.h>
#include <stddef.h>
#include <sys/types.h>
#include <sys/socket.h>
#include <ifaddrs.h>
#include <net/if.h>

static __thread char reply[512];

static int connected(void)
{
    struct ifaddrs *list, *entry;
    int found = 0;
    if (getifaddrs(&list) != 0)
        return 0;
    for (entry = list; entry != NULL && !found; entry = entry->ifa_next)
        found = entry->ifa_addr != NULL
             && (entry->ifa_addr->sa_family == AF_INET || entry->ifa_addr->sa_family == AF_INET6)
             && (entry->ifa_flags & IFF_UP) && !(entry->ifa_flags & IFF_LOOPBACK);
    freeifaddrs(list);
    return found;
}

const char *checkParameters(void)
{
    int state = connected();
    snprintf(reply, sizeof reply,
             "<CHECK_PARAMETERS_RESPONSE><RETURN_CODE>0</RETURN_CODE><PARAMETER><NAME>CONNECTION</NAME>"
             "<STATE>%d</STATE><DESCRIPTION>%s</DESCRIPTION></PARAMETER></CHECK_PARAMETERS_RESPONSE>",
             state, state ? "Network interface up" : "No network interface up");
    return reply;
}
