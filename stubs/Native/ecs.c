/* Stands in for ecs.dll, the Douyin client-security library (DouYinUtil.RequestEscEventId): an
   event id is a fresh hex string made from the app key, the request and the time, freed by the
   caller through ecs_free_event_id. */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <time.h>

static unsigned long long app_hash = 1469598103934665603ULL;
static unsigned int counter;

static unsigned long long fnv(unsigned long long h, const char *s)
{
    for (; s != NULL && *s; s++)
    {
        h = (h ^ (unsigned char)*s) * 1099511628211ULL;
    }
    return h;
}

void ecs_init(const char *appKey)
{
    app_hash = fnv(1469598103934665603ULL, appKey);
}

char *ecs_new_event_id(const char *method, const char *url, const char *accountId)
{
    struct timespec ts;
    char *id = malloc(48);
    unsigned long long h = fnv(fnv(fnv(app_hash, method), url), accountId);
    clock_gettime(CLOCK_REALTIME, &ts);
    snprintf(id, 48, "%016llx%013llx%04x", h, (unsigned long long)ts.tv_sec * 1000 + ts.tv_nsec / 1000000,
        __sync_fetch_and_add(&counter, 1) & 0xffff);
    return id;
}

void ecs_free_event_id(char *eventId)
{
    free(eventId);
}
