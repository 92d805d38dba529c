/* Stand-in for the modem lines of a serial port (a device): a pseudo-terminal has no DTR/RTS lines, so
 * the modem-line ioctls that Mono's SerialPort sends on open fail there. Loaded with LD_PRELOAD, this
 * answers them for a pseudo-terminal from a kept value, so a socat pty pair works as a serial line.
 * Build: gcc -shared -fPIC -o ptymodem.so ptymodem.c -ldl */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <sys/ioctl.h>

static int lines;

int ioctl(int fd, unsigned long request, ...)
{
	static int (*real)(int, unsigned long, ...);
	va_list ap;
	va_start(ap, request);
	void *arg = va_arg(ap, void *);
	va_end(ap);
	if (!real)
		real = (int (*)(int, unsigned long, ...))dlsym(RTLD_NEXT, "ioctl");
	int rc = real(fd, request, arg);
	if (rc == 0 || (errno != ENOTTY && errno != EINVAL))
		return rc;
	switch (request) {
	case TIOCMGET: *(int *)arg = lines; return 0;
	case TIOCMSET: lines = *(int *)arg; return 0;
	case TIOCMBIS: lines |= *(int *)arg; return 0;
	case TIOCMBIC: lines &= ~*(int *)arg; return 0;
	}
	return rc;
}
