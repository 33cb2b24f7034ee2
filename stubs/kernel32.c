/* Stand-in for kernel32's SetLastError and GetLastError, which Mono on Linux lacks: the last
   error of each thread, built by kernel32.targets into libkernel32.so beside the programs. */
static __thread int last_error;

void SetLastError(int error_code) { last_error = error_code; }

int GetLastError(void) { return last_error; }
