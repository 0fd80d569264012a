/* Stand-in for a serial port's modem lines: an LD_PRELOAD shim that answers the modem-line
   ioctls (DTR/RTS and friends), which a pseudo-terminal refuses, with success, so that Mono's
   SerialPort can open one end of a socat pty pair. Every other ioctl goes to the real one. */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <stdarg.h>
#include <sys/ioctl.h>

int ioctl(int fd, unsigned long request, ...)
{
    static int (*real)(int, unsigned long, void *);
    va_list ap;
    va_start(ap, request);
    void *arg = va_arg(ap, void *);
    va_end(ap);
    if (request == TIOCMGET) { *(int *)arg = 0; return 0; }
    if (request == TIOCMSET || request == TIOCMBIS || request == TIOCMBIC) return 0;
    if (!real) real = (int (*)(int, unsigned long, void *))dlsym(RTLD_NEXT, "ioctl");
    return real(fd, request, arg);
}
