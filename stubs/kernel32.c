/* Replacement for kernel32's GetPrivateProfileString, the Windows INI reader: [section] and key=value lines,
   names matched without regard to case, the default when the file, section or key is missing. */
#include <stdio.h>
#include <string.h>
#include <strings.h>
#include <ctype.h>

static char *trim(char *s)
{
    char *end = s + strlen(s);
    while (isspace((unsigned char)*s)) s++;
    while (end > s && isspace((unsigned char)end[-1])) *--end = '\0';
    return s;
}

long GetPrivateProfileString(const char *section, const char *key, const char *def, char *retVal, int size, const char *filePath)
{
    const char *found = def ? def : "";
    char line[1024], *name, *eq, *end;
    int inSection = 0;
    long len;
    FILE *f = fopen(filePath, "r");
    while (f && fgets(line, sizeof line, f)) {
        name = trim(line);
        end = name + strlen(name);
        if (*name == '[' && end[-1] == ']') {
            end[-1] = '\0';
            inSection = strcasecmp(trim(name + 1), section) == 0;
        } else if (inSection && (eq = strchr(name, '=')) != NULL) {
            *eq = '\0';
            if (strcasecmp(trim(name), key) == 0) {
                found = trim(eq + 1);
                break;
            }
        }
    }
    len = strlen(found);
    if (len > size - 1) len = size - 1;
    memcpy(retVal, found, len);
    retVal[len] = '\0';
    if (f) fclose(f);
    return len;
}
