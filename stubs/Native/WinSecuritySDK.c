/* Stands in for WinSecuritySDK.dll, the Pinduoduo client-security library (Main.PddSecuritySDKInit):
   init takes the app name, get_pati gives a stable token of this machine and that name. */
#include <stdio.h>
#include <string.h>

static char pati[40];
static char machine[64];

void init(const char *appName)
{
    unsigned long long h = 1469598103934665603ULL;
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
    }
    for (s = appName; s != NULL && *s; s++)
    {
        h = (h ^ (unsigned char)*s) * 1099511628211ULL;
    }
    snprintf(pati, sizeof pati, "%016llx", h);
}

const char *get_pati(void)
{
    return pati;
}
