/*
 * Stand-in for the modem lines a pseudo-terminal lacks, loaded with LD_PRELOAD.
 * Mono's SerialPort.Open always sets DTR, and on the device stand-in's pty the kernel answers
 * "Inappropriate ioctl for device". TIOCMGET, TIOCMSET, TIOCMBIS and TIOCMBIC succeed here where
 * the kernel says ENOTTY or EINVAL; every other request goes to the real ioctl.
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <sys/ioctl.h>

int ioctl(int fd, unsigned long request, ...)
{
    static int (*real_ioctl)(int, unsigned long, void *);
    va_list ap;
    void *arg;
    int r;

    va_start(ap, request);
    arg = va_arg(ap, void *);
    va_end(ap);
    if (!real_ioctl)
        real_ioctl = (int (*)(int, unsigned long, void *))dlsym(RTLD_NEXT, "ioctl");
    r = real_ioctl(fd, request, arg);
    if (r < 0 && (errno == ENOTTY || errno == EINVAL)
        && (request == TIOCMGET || request == TIOCMSET || request == TIOCMBIS || request == TIOCMBIC))
    {
        if (request == TIOCMGET)
            *(int *)arg = 0;   /* no modem lines */
        return 0;
    }
    return r;
}
