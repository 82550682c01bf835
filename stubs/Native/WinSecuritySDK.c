/* Stands in for WinSecuritySDK.dll, the Pinduoduo client-security library (Main.PddSecuritySDKInit):
   init takes the app name, get_pati gives a stable 32-character token of this machine and that name, the length
   the program keeps (Main.pddSecuritySDKInitWorker_RunWorkerCompleted). */
#include <stdio.h>
#include <string.h>

static char pati[40];
static char machine[64];

void init(const char *appName)
{
    unsigned long long h = 1469598103934665603ULL, g = 7809847782465536322ULL;
    const char *s;
    FILE *f = fopen("/etc/machine-id", "r");
    if (f != NULL)
    {
        if (fgets(machine, sizeof machine, f) == NULL)
        {
            machine[0] = 0;
        }
        fclose(f);
    }
    for (s = machine; *s && *s != '\n'; s++)
    {
        h = (h ^ (unsigned char)*s) * 1099511628211ULL;
        g = (g ^ (unsigned char)*s) * 1099511628211ULL;
    }
    for (s = appName; s != NULL && *s; s++)
    {
        h = (h ^ (unsigned char)*s) * 1099511628211ULL;
        g = (g ^ (unsigned char)*s) * 1099511628211ULL;
    }
    snprintf(pati, sizeof pati, "%016llx%016llx", h, g);
}

const char *get_pati(void)
{
    return pati;
}
