/* Stand-in for Windows' kernel32.dll: only CreateMutexW, a named mutex made of a lock file in the
   temporary folder, held with flock, so it lives while any process holds a handle to it. */
#include <errno.h>
#include <fcntl.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/file.h>

void *CreateMutexW(void *attributes, int initialOwner, const uint16_t *name)
{
    char path[4096];
    const char *tmp = getenv("TMPDIR");
    char *p = path + snprintf(path, 1024, "%.1000s/", tmp && *tmp ? tmp : "/tmp");
    for (; *name && p < path + 4000; name++) /* UTF-16 to UTF-8, a unit at a time */
        if (*name < 0x80) *p++ = (char)*name;
        else if (*name < 0x800) { *p++ = 0xC0 | *name >> 6; *p++ = 0x80 | (*name & 0x3F); }
        else { *p++ = 0xE0 | *name >> 12; *p++ = 0x80 | (*name >> 6 & 0x3F); *p++ = 0x80 | (*name & 0x3F); }
    strcpy(p, ".lock");
    int fd = open(path, O_RDWR | O_CREAT | O_CLOEXEC, 0666);
    if (fd < 0) return NULL;
    /* The exclusive lock is free only when no process holds the mutex: then this call creates it. */
    int exists = flock(fd, LOCK_EX | LOCK_NB) != 0;
    flock(fd, LOCK_SH); /* every holder keeps a shared lock until it ends */
    errno = exists ? 183 : 0; /* ERROR_ALREADY_EXISTS */
    return (void *)(intptr_t)(fd + 1); /* never null, even for descriptor 0 */
}
