/* Stand-in for the INI functions of Windows' kernel32.dll, loaded with LD_PRELOAD (Mono maps
 * kernel32 to its own process): GetPrivateProfileString, WritePrivateProfileString and
 * GetPrivateProfileInt on UTF-8 files. Sections and keys match without case, '\' is a path
 * separator, writing creates the file, section and key; a NULL key deletes the section, a NULL
 * value the key. */
#include <ctype.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>

#define MAXLINES 2000
static char *lines[MAXLINES];

static void unix_path(const char *in, char *out)
{
    snprintf(out, 1024, "%s", in);
    for (char *p = out; *p; p++) if (*p == '\\') *p = '/';
}

static char *trim(char *s)
{
    while (isspace((unsigned char)*s)) s++;
    char *e = s + strlen(s);
    while (e > s && isspace((unsigned char)e[-1])) *--e = 0;
    return s;
}

static int load(const char *file)
{
    char path[1024], buf[4096];
    int n = 0;
    unix_path(file, path);
    FILE *fp = fopen(path, "r");
    if (!fp) return 0;
    while (n < MAXLINES && fgets(buf, sizeof buf, fp)) {
        buf[strcspn(buf, "\r\n")] = 0;
        lines[n++] = strdup(buf);
    }
    fclose(fp);
    return n;
}

static void release(int n) { for (int i = 0; i < n; i++) free(lines[i]); }

/* "[name]" gives 1 when it names section. */
static int is_section(const char *line, const char *section)
{
    char buf[4096];
    snprintf(buf, sizeof buf, "%s", line);
    char *s = trim(buf);
    if (*s != '[') return 0;
    char *e = strchr(s, ']');
    if (!e) return 0;
    *e = 0;
    return section ? strcasecmp(trim(s + 1), section) == 0 : 1;
}

/* The value part of "key=value" when the line holds key, else NULL. */
static char *key_value(char *line, const char *key, char *buf)
{
    snprintf(buf, 4096, "%s", line);
    char *eq = strchr(buf, '=');
    if (!eq || *trim(buf) == ';') return NULL;
    *eq = 0;
    return strcasecmp(trim(buf), key) == 0 ? trim(eq + 1) : NULL;
}

static const char *find(int n, const char *section, const char *key, char *buf)
{
    int in = 0;
    for (int i = 0; i < n; i++) {
        if (is_section(lines[i], NULL)) { in = is_section(lines[i], section); continue; }
        char *v;
        if (in && (v = key_value(lines[i], key, buf))) return v;
    }
    return NULL;
}

unsigned int GetPrivateProfileString(const char *section, const char *key, const char *def,
                                     char *out, unsigned int size, const char *file)
{
    char buf[4096];
    int n = load(file);
    const char *v = section && key ? find(n, section, key, buf) : NULL;
    if (!v) v = def ? def : "";
    snprintf(out, size, "%s", v);
    release(n);
    return size ? (unsigned int)strlen(out) : 0;
}

unsigned int GetPrivateProfileInt(const char *section, const char *key, int def, const char *file)
{
    char buf[4096];
    int n = load(file);
    const char *v = find(n, section, key, buf);
    unsigned int r = v ? (unsigned int)strtol(v, NULL, 10) : (unsigned int)def;
    release(n);
    return r;
}

int WritePrivateProfileString(const char *section, const char *key, const char *value, const char *file)
{
    char path[1024], buf[4096];
    int n = load(file), start = -1, end = n, keyline = -1;
    if (!section) { release(n); return 0; }
    for (int i = 0; i < n; i++) {
        if (is_section(lines[i], NULL)) {
            if (start >= 0) { end = i; break; }
            if (is_section(lines[i], section)) start = i;
        } else if (start >= 0 && key && keyline < 0 && key_value(lines[i], key, buf)) keyline = i;
    }
    unix_path(file, path);
    FILE *fp = fopen(path, "w");
    if (!fp) { release(n); return 0; }
    for (int i = 0; i < n; i++) {
        if (start >= 0 && !key && i >= start && i < end) continue;
        if (i == keyline) { if (value) fprintf(fp, "%s=%s\n", key, value); continue; }
        if (i == end && start >= 0 && key && value && keyline < 0) fprintf(fp, "%s=%s\n", key, value);
        fprintf(fp, "%s\n", lines[i]);
    }
    if (key && value && keyline < 0) {
        if (start < 0) fprintf(fp, "[%s]\n%s=%s\n", section, key, value);
        else if (end == n) fprintf(fp, "%s=%s\n", key, value);
    }
    fclose(fp);
    release(n);
    return 1;
}
