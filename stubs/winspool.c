/*
 * Stand-in for the Windows print spooler (winspool.drv) and the label printer behind it, so that
 * Honeywell_Printer runs off Windows. It is not the spooler: a printer is a folder, and nothing
 * is printed. Opening printer NAME succeeds only when $WINSPOOL_DIR/NAME is an existing folder;
 * each document is written byte for byte into a new numbered file there (1.prn, 2.prn, ...).
 * Built by winspool.targets into libwinspool.drv.so, the file Mono loads for "winspool.drv".
 * It exports the functions that src/RawPrinterHelper.cs imports, under the same names.
 */
#include <errno.h>
#include <fcntl.h>
#include <stdio.h>
#include <stdlib.h>
#include <sys/stat.h>
#include <unistd.h>

#define ERROR_INVALID_PRINTER_NAME 1801

typedef struct {
    char dir[4096];
    int fd;
} printer;

int OpenPrinterA(const char *name, printer **handle, void *defaults)
{
    const char *root = getenv("WINSPOOL_DIR");
    struct stat st;
    printer *p;
    (void)defaults;
    if (!root || !name) {
        errno = ERROR_INVALID_PRINTER_NAME;
        return 0;
    }
    p = malloc(sizeof *p);
    snprintf(p->dir, sizeof p->dir, "%s/%s", root, name);
    if (stat(p->dir, &st) != 0 || !S_ISDIR(st.st_mode)) {
        free(p);
        errno = ERROR_INVALID_PRINTER_NAME;
        return 0;
    }
    p->fd = -1;
    *handle = p;
    return 1;
}

/* Returns the job number, which is also the document's file name, or 0 when it can't be made. */
int StartDocPrinterA(printer *p, int level, const void *doc_info)
{
    char path[4200];
    int job;
    (void)level;
    (void)doc_info;
    for (job = 1;; job++) {
        snprintf(path, sizeof path, "%s/%d.prn", p->dir, job);
        p->fd = open(path, O_WRONLY | O_CREAT | O_EXCL, 0644);
        if (p->fd >= 0)
            return job;
        if (errno != EEXIST)
            return 0;
    }
}

int StartPagePrinter(printer *p)
{
    return p->fd >= 0;
}

int WritePrinter(printer *p, const char *buf, int count, int *written)
{
    *written = (int)write(p->fd, buf, count);
    return *written == count;
}

int EndPagePrinter(printer *p)
{
    return p->fd >= 0;
}

int EndDocPrinter(printer *p)
{
    int ok = close(p->fd) == 0;
    p->fd = -1;
    return ok;
}

int ClosePrinter(printer *p)
{
    free(p);
    return 1;
}
