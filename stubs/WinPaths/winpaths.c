/*
 * Stand-in for Windows file-name rules under Mono on Linux (this Mono's MONO_IOMAP covers opening files but not
 * File.Exists, Directory.Exists and the like). Loaded with LD_PRELOAD, it turns '\' into '/' in the paths given to
 * the C library's file calls, and where a path does not exist as written, it looks each part up without regard
 * to case, as Windows does (also for paths the runtime has already made absolute, such as XML readers' file URIs).
 * Build: gcc -shared -fPIC -O2 -o libwinpaths.so winpaths.c -ldl
 */
#define _GNU_SOURCE
#include <dirent.h>
#include <dlfcn.h>
#include <errno.h>
#include <fcntl.h>
#include <limits.h>
#include <stdarg.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <sys/stat.h>
#include <sys/time.h>
#include <unistd.h>
#include <utime.h>

static __thread char buf1[PATH_MAX], buf2[PATH_MAX];

/* The part of path that exists, looked up part by part without regard to case; the rest is kept as written. */
static void match_case(char *path)
{
    static int (*real_lstat)(const char *, struct stat *);
    static DIR *(*real_opendir)(const char *);
    if (!real_lstat) { real_lstat = dlsym(RTLD_NEXT, "lstat"); real_opendir = dlsym(RTLD_NEXT, "opendir"); }
    struct stat st;
    if (real_lstat(path, &st) == 0) return;
    char *p = path[0] == '/' ? path + 1 : path;
    while (*p)
    {
        char *slash = strchr(p, '/');
        if (slash) *slash = 0;
        if (real_lstat(path, &st) != 0)
        {
            char dir[PATH_MAX];
            size_t n = (size_t)(p - path);
            if (n == 0) strcpy(dir, ".");
            else if (n == 1) strcpy(dir, "/");
            else { memcpy(dir, path, n - 1); dir[n - 1] = 0; }
            int found = 0;
            DIR *d = real_opendir(dir);
            if (d)
            {
                struct dirent *e;
                while (!found && (e = readdir(d)) != NULL)
                    if (strcasecmp(e->d_name, p) == 0) { memcpy(p, e->d_name, strlen(p)); found = 1; }
                closedir(d);
            }
            if (!found) { if (slash) *slash = '/'; return; }
        }
        if (!slash) return;
        *slash = '/';
        p = slash + 1;
    }
}

static const char *fix(const char *path, char *buf)
{
    if (path == NULL || strlen(path) >= PATH_MAX) return path;
    char *o = buf;
    for (const char *s = path; *s; s++)
    {
        char c = *s == '\\' ? '/' : *s;
        if (c == '/' && o > buf && o[-1] == '/') continue;
        *o++ = c;
    }
    *o = 0;
    match_case(buf);
    return buf;
}

#define REAL(name) static __typeof__(name) *real; if (!real) real = dlsym(RTLD_NEXT, #name)

int open(const char *path, int flags, ...)
{
    REAL(open);
    va_list ap; va_start(ap, flags); mode_t mode = va_arg(ap, mode_t); va_end(ap);
    return real(fix(path, buf1), flags, mode);
}
int open64(const char *path, int flags, ...)
{
    REAL(open64);
    va_list ap; va_start(ap, flags); mode_t mode = va_arg(ap, mode_t); va_end(ap);
    return real(fix(path, buf1), flags, mode);
}
FILE *fopen(const char *path, const char *mode) { REAL(fopen); return real(fix(path, buf1), mode); }
int stat(const char *path, struct stat *st) { REAL(stat); return real(fix(path, buf1), st); }
int lstat(const char *path, struct stat *st) { REAL(lstat); return real(fix(path, buf1), st); }
int access(const char *path, int mode) { REAL(access); return real(fix(path, buf1), mode); }
int unlink(const char *path) { REAL(unlink); return real(fix(path, buf1)); }
int mkdir(const char *path, mode_t mode)
{
    REAL(mkdir);
    const char *p = fix(path, buf1);
    /* Windows makes every missing parent of a '\' path too; Mono sees such a path as one name and does not. */
    if (p == buf1 && strchr(path, '\\'))
        for (char *s = strchr(buf1 + 1, '/'); s && s[1]; s = strchr(s + 1, '/')) { *s = 0; real(buf1, mode); *s = '/'; }
    return real(p, mode);
}
int rmdir(const char *path) { REAL(rmdir); return real(fix(path, buf1)); }
DIR *opendir(const char *path) { REAL(opendir); return real(fix(path, buf1)); }
int chmod(const char *path, mode_t mode) { REAL(chmod); return real(fix(path, buf1), mode); }
int chdir(const char *path) { REAL(chdir); return real(fix(path, buf1)); }
int utime(const char *path, const struct utimbuf *t) { REAL(utime); return real(fix(path, buf1), t); }
int utimes(const char *path, const struct timeval t[2]) { REAL(utimes); return real(fix(path, buf1), t); }
ssize_t readlink(const char *path, char *out, size_t n) { REAL(readlink); return real(fix(path, buf1), out, n); }
char *realpath(const char *path, char *out) { REAL(realpath); return real(fix(path, buf1), out); }
int rename(const char *a, const char *b) { REAL(rename); return real(fix(a, buf1), fix(b, buf2)); }
int link(const char *a, const char *b) { REAL(link); return real(fix(a, buf1), fix(b, buf2)); }
int symlink(const char *a, const char *b) { REAL(symlink); return real(a, fix(b, buf2)); }
