/*
 * Stand-in for the Windows user32 library, for the calls that OSIsoft.AF.UI.AFExplorer's
 * Win32Helper makes (see README): a per-process table of window properties (SetProp, GetProp,
 * RemoveProp), EnumWindows over the windows that hold a property, and SendMessage, which has no
 * window manager to deliver a message through and returns 0. Strings arrive as UTF-16.
 * Built by 011's project into libuser32.so beside the program, where Mono finds it.
 */
#include <stdint.h>
#include <stdlib.h>
#include <pthread.h>

typedef struct prop { void *hwnd; uint16_t *name; void *data; struct prop *next; } prop;
static prop *props;
static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;

static int same(const uint16_t *a, const uint16_t *b)
{
    while (*a && *a == *b) { a++; b++; }
    return *a == *b;
}

static prop **find(void *hwnd, const uint16_t *name)
{
    prop **p = &props;
    while (*p && !((*p)->hwnd == hwnd && same((*p)->name, name)))
        p = &(*p)->next;
    return p;
}

int SetProp(void *hwnd, const uint16_t *name, void *data)
{
    if (!name) return 0;
    pthread_mutex_lock(&lock);
    prop **p = find(hwnd, name);
    if (!*p) {
        size_t n = 0;
        while (name[n]) n++;
        *p = calloc(1, sizeof(prop));
        (*p)->hwnd = hwnd;
        (*p)->name = malloc((n + 1) * sizeof(uint16_t));
        for (size_t i = 0; i <= n; i++) (*p)->name[i] = name[i];
    }
    (*p)->data = data;
    pthread_mutex_unlock(&lock);
    return 1;
}

void *GetProp(void *hwnd, const uint16_t *name)
{
    if (!name) return 0;
    pthread_mutex_lock(&lock);
    prop **p = find(hwnd, name);
    void *data = *p ? (*p)->data : 0;
    pthread_mutex_unlock(&lock);
    return data;
}

void *RemoveProp(void *hwnd, const uint16_t *name)
{
    if (!name) return 0;
    pthread_mutex_lock(&lock);
    prop **p = find(hwnd, name), *gone = *p;
    void *data = 0;
    if (gone) {
        data = gone->data;
        *p = gone->next;
        free(gone->name);
        free(gone);
    }
    pthread_mutex_unlock(&lock);
    return data;
}

/* Calls proc once for each window that holds a property, until proc returns 0; 0 when there is none. */
int EnumWindows(int (*proc)(void *, intptr_t), intptr_t lParam)
{
    void *seen[1024];
    int count = 0;
    pthread_mutex_lock(&lock);
    for (prop *p = props; p && count < 1024; p = p->next) {
        int known = 0;
        for (int i = 0; i < count; i++) known |= seen[i] == p->hwnd;
        if (!known) seen[count++] = p->hwnd;
    }
    pthread_mutex_unlock(&lock);
    for (int i = 0; i < count; i++)
        if (!proc(seen[i], lParam)) break;
    return count > 0;
}

intptr_t SendMessage(void *hwnd, int msg, intptr_t wParam, void *lParam)
{
    return 0;
}
