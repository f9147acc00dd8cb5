/*
 * Stand-in for the two INI functions of Windows' kernel32 that IniOperate calls through
 * [DllImport("kernel32")]. Built into bin/libkernel32.so, where Mono finds it beside the .exe.
 * It reads and writes real INI files: "[section]" lines and "key=value" lines, names compared
 * without regard to case, blanks around names and values dropped; a missing file or key gives
 * the default.
 */
#include <ctype.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>

static char *trim(char *s)
{
    char *end;
    while (isspace((unsigned char)*s))
        s++;
    end = s + strlen(s);
    while (end > s && isspace((unsigned char)end[-1]))
        *--end = '\0';
    return s;
}

/* A "[name]" line gives the section's name; anything else gives NULL. */
static char *section_of(char *line)
{
    char *s = trim(line), *close;
    if (*s != '[' || (close = strchr(s, ']')) == NULL)
        return NULL;
    *close = '\0';
    return trim(s + 1);
}

/* Opens a Windows path here: each backslash is taken as a folder separator. */
static FILE *open_path(const char *file, const char *mode)
{
    char path[4096], *p;
    strncpy(path, file, sizeof path - 1);
    path[sizeof path - 1] = '\0';
    for (p = path; *p; p++)
        if (*p == '\\')
            *p = '/';
    return fopen(path, mode);
}

/* Splits a "key=value" line; NULL when the line holds no '='. */
static char *value_of(char *line, char **key)
{
    char *eq = strchr(line, '=');
    if (eq == NULL)
        return NULL;
    *eq = '\0';
    *key = trim(line);
    return trim(eq + 1);
}

int GetPrivateProfileString(const char *section, const char *key, const char *def,
                            char *ret, int size, const char *file)
{
    char line[4096], *name, *k, *v;
    const char *found = def ? def : "";
    int in_section = 0;
    FILE *f = open_path(file, "r");

    if (f != NULL) {
        while (fgets(line, sizeof line, f) != NULL) {
            if ((name = section_of(line)) != NULL) {
                in_section = strcasecmp(name, section) == 0;
            } else if (in_section && (v = value_of(line, &k)) != NULL && strcasecmp(k, key) == 0) {
                found = v;
                break;
            }
        }
    }
    if (size <= 0) {
        if (f != NULL)
            fclose(f);
        return 0;
    }
    strncpy(ret, found, size - 1);
    ret[size - 1] = '\0';
    if (f != NULL)
        fclose(f);
    return (int)strlen(ret);
}

/* Rewrites the file with key=val set in section; the section is added at the end when missing. */
long WritePrivateProfileString(const char *section, const char *key, const char *val, const char *file)
{
    char line[4096], copy[4096], *name, *k;
    char *out = NULL;
    size_t len = 0;
    int in_section = 0, done = 0;
    FILE *mem = open_memstream(&out, &len);
    FILE *f = open_path(file, "r");

    if (mem == NULL)
        return 0;
    if (f != NULL) {
        while (fgets(line, sizeof line, f) != NULL) {
            strcpy(copy, line);
            if ((name = section_of(copy)) != NULL) {
                if (in_section && !done) {
                    fprintf(mem, "%s=%s\n", key, val);
                    done = 1;
                }
                in_section = strcasecmp(name, section) == 0;
            } else if (in_section && !done && value_of(copy, &k) != NULL && strcasecmp(k, key) == 0) {
                fprintf(mem, "%s=%s\n", key, val);
                done = 1;
                continue;
            }
            fputs(line, mem);
            if (line[strlen(line) - 1] != '\n')
                fputc('\n', mem);
        }
        fclose(f);
    }
    if (!done) {
        if (!in_section)
            fprintf(mem, "[%s]\n", section);
        fprintf(mem, "%s=%s\n", key, val);
    }
    fclose(mem);
    f = open_path(file, "w");
    if (f != NULL) {
        fwrite(out, 1, len, f);
        fclose(f);
    }
    free(out);
    return f != NULL;
}
