/* Stand-in for Windows' shell32.dll, whose ShellExecute Helper calls to open a result file in
   Notepad. There is no Windows shell here: it prints the operation, the file and the parameters
   on one line and returns 42, as ShellExecute reports success with a value above 32. */
#include <stdio.h>

int ShellExecute(void *hwnd, const char *op, const char *file, const char *params, const char *dir, int showCmd)
{
    printf("%s %s %s\n", op, file, params);
    fflush(stdout);
    return 42;
}
