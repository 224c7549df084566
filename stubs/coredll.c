/* Stand-in for the handheld's OS library coredll.dll (built as libcoredll.so): the calls that
   Program and AppData make. */
#include <errno.h>
#include <stdlib.h>
#include <string.h>
#include <sys/stat.h>

#define ERROR_ALREADY_EXISTS 183

/* No handheld shell windows (setup, welcome) exist here. */
void *FindWindowW(const void *className, const void *windowName) { return NULL; }

/* Makes the folder, with the handheld's backslashes read as '/'. */
int CreateDirectory(const char *path, void *securityAttributes) {
	char *unixPath = strdup(path);
	char *p;
	int ok;
	for (p = unixPath; *p; p++) {
		if (*p == '\\') *p = '/';
	}
	ok = mkdir(unixPath, 0777) == 0;
	free(unixPath);
	if (!ok && errno == EEXIST) errno = ERROR_ALREADY_EXISTS;
	return ok;
}
