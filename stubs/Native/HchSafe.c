/* Stands in for HchSafe.dll, the Windows security component behind HardwareInfo.GetSID and
   HckSafeUtils.Report: the session id is this machine's stable id (/etc/machine-id), and an action
   report is accepted. */
#include <stdio.h>
#include <string.h>

static int read_id(const char *path, char *buf, int cap)
{
    FILE *f = fopen(path, "r");
    int n = 0;
    if (f == NULL)
    {
        return 0;
    }
    if (fgets(buf, cap, f) != NULL)
    {
        n = (int)strcspn(buf, "\r\n");
    }
    fclose(f);
    return n;
}

/* Writes the id into sid (capacity *size) and sets *size to its length; 0 on success. */
int GetSessionId(char *sid, int *size)
{
    char buf[256];
    int n = read_id("/etc/machine-id", buf, sizeof buf);
    if (n == 0)
    {
        n = read_id("/var/lib/dbus/machine-id", buf, sizeof buf);
    }
    if (n == 0 || n >= *size)
    {
        return 1;
    }
    memcpy(sid, buf, n);
    memset(sid + n, 0, *size - n);
    *size = n;
    return 0;
}

int SyncReportActionV2(const char *sessionId, const char *appId, const char *action)
{
    return 0;
}
