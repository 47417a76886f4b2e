/* Stand-in for the kernel32.dll library-loading calls (LoadLibrary, GetProcAddress, FreeLibrary),
 * for running under Mono on Linux. A Windows DLL name ("X.dll") is served by the native stand-in
 * library this file is built into (libnativestubs.so), loaded from the folder it lies in; any
 * other name is passed to dlopen as given. */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <string.h>
#include <strings.h>

static void *open_stand_in(void)
{
    Dl_info info;
    if (!dladdr((void *)&open_stand_in, &info) || info.dli_fname == NULL)
        return NULL;
    return dlopen(info.dli_fname, RTLD_NOW);
}

void *LoadLibrary(const char *fileName)
{
    size_t len;
    if (fileName == NULL)
        return NULL;
    len = strlen(fileName);
    if (len > 4 && strcasecmp(fileName + len - 4, ".dll") == 0)
        return open_stand_in();
    return dlopen(fileName, RTLD_NOW);
}

void *GetProcAddress(void *module, const char *procName)
{
    if (module == NULL || procName == NULL)
        return NULL;
    return dlsym(module, procName);
}

int FreeLibrary(void *module)
{
    return module != NULL && dlclose(module) == 0;
}
