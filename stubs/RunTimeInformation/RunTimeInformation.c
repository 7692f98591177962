/*
 * Stand-in for the native RunTimeInformation.dll of the Windows host (RootService PCManagerWorkSpace.cs), which lists
 * the PC's startup tasks, services and registry Run entries and switches them on or off.
 * Built with gcc into libRunTimeInformation.so, which Mono finds for [DllImport("RunTimeInformation.dll")].
 * The entries come from a text file: $RUNTIMEINFORMATION_FILE, else RunTimeInformation.txt beside this library.
 * One entry per line, fields separated by tabs:
 *   task     Name  Description  Author  ImagePath  Args  OnOff  IsReco
 *   service  Name  DisplayName  ImageName  CmdLine  Description  Status  StartUp  OnOff  IsReco
 *   reg      Name  Value  OnOff  IsReco
 * Set* writes the new OnOff back into the file, so a later Get* sees it.
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <pthread.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

#define FIELD 255
#define MAXFIELDS 10
#define MAXLINE 4096

#pragma pack(push, 4)
typedef struct { char Name[FIELD]; char Value[FIELD]; int OnOff; int IsReco; } REGINFO;
typedef struct
{
    char Name[FIELD]; char DisplayName[FIELD]; char ImageName[FIELD]; char CmdLine[FIELD]; char Description[FIELD];
    unsigned int Status; int StartUp; int OnOff; int IsReco;
} SERVICEINFO;
typedef struct
{
    char Name[FIELD]; char Description[FIELD]; char Author[FIELD]; char ImagePath[FIELD]; char Args[FIELD];
    int OnOff; int IsReco;
} TASKINFO;
#pragma pack(pop)

typedef struct { int count; char *f[MAXFIELDS]; } ENTRY;

static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;
static ENTRY *entries;
static int entryCount;

static const char *DataPath(void)
{
    static char path[4096];
    const char *env = getenv("RUNTIMEINFORMATION_FILE");
    Dl_info info;
    if (env != NULL && *env != '\0')
    {
        return env;
    }
    if (dladdr((void *)DataPath, &info) == 0 || info.dli_fname == NULL)
    {
        return "RunTimeInformation.txt";
    }
    snprintf(path, sizeof(path), "%s", info.dli_fname);
    char *slash = strrchr(path, '/');
    size_t dir = slash != NULL ? (size_t)(slash + 1 - path) : 0;
    snprintf(path + dir, sizeof(path) - dir, "RunTimeInformation.txt");
    return path;
}

static void FreeEntries(void)
{
    for (int i = 0; i < entryCount; i++)
    {
        for (int j = 0; j < entries[i].count; j++)
        {
            free(entries[i].f[j]);
        }
    }
    free(entries);
    entries = NULL;
    entryCount = 0;
}

/* Reads the whole file again on every call, so edits to it are seen at once. */
static int Load(void)
{
    char line[MAXLINE];
    FILE *fp = fopen(DataPath(), "r");
    FreeEntries();
    if (fp == NULL)
    {
        return -1;
    }
    while (fgets(line, sizeof(line), fp) != NULL)
    {
        line[strcspn(line, "\r\n")] = '\0';
        if (line[0] == '\0' || line[0] == '#')
        {
            continue;
        }
        entries = realloc(entries, sizeof(ENTRY) * (entryCount + 1));
        ENTRY *e = &entries[entryCount++];
        e->count = 0;
        for (char *p = line, *tab; e->count < MAXFIELDS; p = tab + 1)
        {
            tab = strchr(p, '\t');
            if (tab != NULL)
            {
                *tab = '\0';
            }
            e->f[e->count++] = strdup(p);
            if (tab == NULL)
            {
                break;
            }
        }
    }
    fclose(fp);
    return 0;
}

static int Save(void)
{
    FILE *fp = fopen(DataPath(), "w");
    if (fp == NULL)
    {
        return -1;
    }
    for (int i = 0; i < entryCount; i++)
    {
        for (int j = 0; j < entries[i].count; j++)
        {
            fprintf(fp, j == 0 ? "%s" : "\t%s", entries[i].f[j]);
        }
        fputc('\n', fp);
    }
    return fclose(fp) == 0 ? 0 : -1;
}

/* Number of fields an entry of this kind carries, with its OnOff at index fields - 2. */
static int Fields(const char *kind)
{
    return strcmp(kind, "task") == 0 ? 8 : strcmp(kind, "service") == 0 ? 10 : 5;
}

static const char *Field(const ENTRY *e, int i)
{
    return i < e->count ? e->f[i] : "";
}

static void Copy(char *dst, const char *src)
{
    size_t n = strlen(src);
    memcpy(dst, src, n < FIELD ? n : FIELD);
}

/*
 * The caller passes the name as UTF-8 bytes without a terminating zero, so an entry matches when its whole
 * name starts the given bytes; the longest such name wins.
 */
static ENTRY *Find(const char *kind, const unsigned char *name)
{
    ENTRY *best = NULL;
    size_t bestLen = 0;
    for (int i = 0; name != NULL && i < entryCount; i++)
    {
        const char *n = Field(&entries[i], 1);
        size_t k = 0;
        if (strcmp(entries[i].f[0], kind) != 0 || entries[i].count < Fields(kind))
        {
            continue;
        }
        while (n[k] != '\0' && (unsigned char)n[k] == name[k])
        {
            k++;
        }
        if (n[k] == '\0' && k > 0 && (best == NULL || k > bestLen))
        {
            best = &entries[i];
            bestLen = k;
        }
    }
    return best;
}

/* Allocates a zero-filled array of the entries of one kind; the caller frees it with FreeMemory. */
static void *List(const char *kind, size_t size, int *count)
{
    char *array;
    int n = 0;
    if (Load() != 0)
    {
        return NULL;
    }
    array = calloc(entryCount > 0 ? entryCount : 1, size);
    for (int i = 0; i < entryCount; i++)
    {
        const ENTRY *e = &entries[i];
        if (strcmp(e->f[0], kind) != 0 || e->count < Fields(kind))
        {
            continue;
        }
        char *item = array + size * n++;
        if (strcmp(kind, "task") == 0)
        {
            TASKINFO *t = (TASKINFO *)item;
            Copy(t->Name, Field(e, 1)); Copy(t->Description, Field(e, 2)); Copy(t->Author, Field(e, 3));
            Copy(t->ImagePath, Field(e, 4)); Copy(t->Args, Field(e, 5));
            t->OnOff = atoi(Field(e, 6)); t->IsReco = atoi(Field(e, 7));
        }
        else if (strcmp(kind, "service") == 0)
        {
            SERVICEINFO *s = (SERVICEINFO *)item;
            Copy(s->Name, Field(e, 1)); Copy(s->DisplayName, Field(e, 2)); Copy(s->ImageName, Field(e, 3));
            Copy(s->CmdLine, Field(e, 4)); Copy(s->Description, Field(e, 5));
            s->Status = (unsigned int)strtoul(Field(e, 6), NULL, 10); s->StartUp = atoi(Field(e, 7));
            s->OnOff = atoi(Field(e, 8)); s->IsReco = atoi(Field(e, 9));
        }
        else
        {
            REGINFO *r = (REGINFO *)item;
            Copy(r->Name, Field(e, 1)); Copy(r->Value, Field(e, 2));
            r->OnOff = atoi(Field(e, 3)); r->IsReco = atoi(Field(e, 4));
        }
    }
    *count = n;
    return array;
}

static int GetList(const char *kind, size_t size, void **p, int *count)
{
    pthread_mutex_lock(&lock);
    *p = List(kind, size, count);
    pthread_mutex_unlock(&lock);
    return *p != NULL ? 0 : -1;
}

static int GetStatus(const char *kind, const unsigned char *name, int *onOff)
{
    int ret = -1;
    pthread_mutex_lock(&lock);
    if (Load() == 0)
    {
        ENTRY *e = Find(kind, name);
        if (e != NULL)
        {
            *onOff = atoi(e->f[Fields(kind) - 2]);
            ret = 0;
        }
    }
    pthread_mutex_unlock(&lock);
    return ret;
}

static int SetStatus(const char *kind, const unsigned char *name, int onOff)
{
    int ret = -1;
    char value[16];
    pthread_mutex_lock(&lock);
    if (Load() == 0)
    {
        ENTRY *e = Find(kind, name);
        if (e != NULL)
        {
            snprintf(value, sizeof(value), "%d", onOff);
            free(e->f[Fields(kind) - 2]);
            e->f[Fields(kind) - 2] = strdup(value);
            ret = Save();
        }
    }
    pthread_mutex_unlock(&lock);
    return ret;
}

int GetRunTask(TASKINFO **pTaskInfo, int *count)
{
    return GetList("task", sizeof(TASKINFO), (void **)pTaskInfo, count);
}

int GetRunServices(SERVICEINFO **pServiceInfo, int *count)
{
    return GetList("service", sizeof(SERVICEINFO), (void **)pServiceInfo, count);
}

/* Unlike the others, GetRunReg reports success with 1. */
int GetRunReg(REGINFO **pRegInfo, int *count)
{
    return GetList("reg", sizeof(REGINFO), (void **)pRegInfo, count) == 0 ? 1 : 0;
}

int GetRunRegStatus(const unsigned char *rName, int *onOff) { return GetStatus("reg", rName, onOff); }
int GetRunServiceStatus(const unsigned char *sName, int *onOff) { return GetStatus("service", sName, onOff); }
int GetRunTaskStatus(const unsigned char *tName, int *onOff) { return GetStatus("task", tName, onOff); }
int SetRunRegStatus(const unsigned char *rName, int onOff) { return SetStatus("reg", rName, onOff); }
int SetRunServiceStatus(const unsigned char *sName, int onOff) { return SetStatus("service", sName, onOff); }
int SetRunTaskStatus(const unsigned char *tName, int onOff) { return SetStatus("task", tName, onOff); }

void FreeMemory(void *pMemory)
{
    free(pMemory);
}
