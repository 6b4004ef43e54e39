/*
 * Stand-in for Hikvision's HikVideoPlugin.dll, written from HPVUI.cs's calls alone.
 * It neither connects to a device nor decodes video: it keeps what each index is
 * given and prints one line for each video window it would show or free.
 * Built with gcc -shared -fPIC into libHikVideoPlugin.so, which Mono loads for HikVideoPlugin.dll.
 */
#include <stdio.h>
#include <stdlib.h>

typedef struct Device
{
    int index;
    char address[256];  /* IP, 域名, DDNS 或序列号 */
    char port[16];      /* 仅玩具IPC, 智能AP */
    char chanNo[64];
    char alarmTime[64];
    int preview;
    int secretKey;
    int autoTalk;
    struct Device *next;
} Device;

static Device *devices;

static const char *text(const char *s)
{
    return s ? s : "";
}

static Device **find(int iIndex)
{
    Device **d = &devices;
    while (*d && (*d)->index != iIndex)
        d = &(*d)->next;
    return d;
}

static void forget(int iIndex)
{
    Device **d = find(iIndex);
    if (*d)
    {
        Device *gone = *d;
        *d = gone->next;
        free(gone);
    }
}

static Device *keep(int iIndex, const char *address, const char *port, const char *szChanNo,
                    const char *szAlarmTime, int bSecretKey)
{
    Device *d = calloc(1, sizeof *d);
    forget(iIndex);
    d->index = iIndex;
    snprintf(d->address, sizeof d->address, "%s", address);
    snprintf(d->port, sizeof d->port, "%s", port);
    snprintf(d->chanNo, sizeof d->chanNo, "%s", text(szChanNo));
    snprintf(d->alarmTime, sizeof d->alarmTime, "%s", text(szAlarmTime));
    d->secretKey = bSecretKey;
    d->next = devices;
    devices = d;
    return d;
}

int HVP_SetInfo(const char *szAddress, const char *szAlarmTime, const char *szSerial, const char *szChanNo,
                int bFlag, int bSecretKey, const char *szSecretKey, int iIndex, int bAutoTalk)
{
    const char *device = text(bFlag ? szSerial : szAddress);
    if (!*device)
        return 0;
    keep(iIndex, device, "", szChanNo, szAlarmTime, bSecretKey)->autoTalk = bAutoTalk;
    return 1;
}

int HVP_SetLanDeviceInfo(const char *szAddress, const char *sPort, const char *szAlarmTime, const char *szChanNo,
                         int bFlag, int bSecretKey, const char *szSecretKey, int iIndex)
{
    if (!*text(szAddress) || !*text(sPort))
        return 0;
    keep(iIndex, szAddress, sPort, szChanNo, szAlarmTime, bSecretKey)->preview = bFlag;
    return 1;
}

int HVP_ShowVideoPlugin(void *hWnd, int iIndex, int iType, int bChanList, int isTalk)
{
    Device *d = *find(iIndex);
    if (!d)
    {
        printf("HikVideoPlugin stand-in: window %p, index %d: nothing set, not shown\n", hWnd, iIndex);
        fflush(stdout);
        return -1;
    }
    printf("HikVideoPlugin stand-in: window %p, index %d, mode %d (%s), %s %s%s%s, channel %s, alarm time %s, "
           "encrypted %s, %sdevice list %s, talk %s, auto talk %s\n",
           hWnd, iIndex, iType, iType == 0 ? "SDK decoding" : "stream by callback",
           *d->port ? "LAN device" : "device", d->address, *d->port ? ":" : "", d->port, d->chanNo, d->alarmTime,
           d->secretKey ? "yes" : "no", *d->port ? (d->preview ? "preview on, " : "preview off, ") : "",
           bChanList ? "shown" : "hidden", isTalk ? "on" : "off", d->autoTalk ? "on" : "off");
    fflush(stdout);
    return 0;
}

void HVP_DestroyVideoPlugin(int iIndex)
{
    forget(iIndex);
    printf("HikVideoPlugin stand-in: index %d destroyed\n", iIndex);
    fflush(stdout);
}
