/* Stand-in for Windows' kernel32.dll: only the two INI calls that src/Ini/IniFile.cs imports,
   GetPrivateProfileString and WritePrivateProfileString. Built as libkernel32.so. */
#include <ctype.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>

static char *trim(char *s)
{
    char *e;
    while (isspace((unsigned char)*s)) s++;
    e = s + strlen(s);
    while (e > s && isspace((unsigned char)e[-1])) *--e = 0;
    return s;
}

/* Opens the file with backslashes in its path taken as '/'. */
static FILE *open_ini(const char *file, const char *mode)
{
    char *path = strdup(file), *c;
    FILE *f;
    for (c = path; *c; c++)
        if (*c == '\\') *c = '/';
    f = fopen(path, mode);
    free(path);
    return f;
}

/* For a header line "[name]": whether name is this section; for other lines: in, unchanged. */
static int in_section(char *t, const char *section, int in)
{
    char *end = strchr(t, ']');
    if (*t != '[' || !end) return in;
    *end = 0;
    return !strcasecmp(trim(t + 1), section);
}

/* The trimmed value when the line is "key=value", else NULL. */
static char *value_of(char *t, const char *key)
{
    char *eq = strchr(t, '=');
    if (!eq) return NULL;
    *eq = 0;
    return strcasecmp(trim(t), key) ? NULL : trim(eq + 1);
}

int GetPrivateProfileString(const char *section, const char *key, const char *def, char *buffer, int size, const char *file)
{
    char line[4096], *t;
    const char *value = def;
    int in = 0, n;
    FILE *f = open_ini(file, "r");
    while (f && fgets(line, sizeof line, f)) {
        t = trim(line);
        if (*t == '[') in = in_section(t, section, in);
        else if (in && (t = value_of(t, key))) { value = t; break; }
    }
    n = strlen(value);
    if (n > size - 1) n = size - 1;
    memcpy(buffer, value, n);
    buffer[n] = 0;
    if (f) fclose(f);
    return n;
}

long WritePrivateProfileString(const char *section, const char *key, const char *value, const char *file)
{
    char line[4096], copy[4096], *t, *text = NULL;
    size_t size;
    int in = 0, done = 0;
    FILE *f = open_ini(file, "r"), *out = open_memstream(&text, &size);
    while (f && fgets(line, sizeof line, f)) {
        strcpy(copy, line);
        t = trim(copy);
        if (in && !done && (*t == '[' || value_of(t, key))) {
            fprintf(out, "%s=%s\n", key, value);
            done = 1;
            if (*t != '[') continue;
        }
        in = in_section(t, section, in);
        fprintf(out, strchr(line, '\n') ? "%s" : "%s\n", line);
    }
    if (!done && !in) fprintf(out, "[%s]\n", section);
    if (!done) fprintf(out, "%s=%s\n", key, value);
    fclose(out);
    if (f) fclose(f);
    f = open_ini(file, "w");
    if (f) {
        fputs(text, f);
        fclose(f);
    }
    free(text);
    return f != NULL;
}
