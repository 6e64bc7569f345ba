/*
 * Stand-in for KERNEL32.DLL's GetPrivateProfileStringW and WritePrivateProfileStringW, which
 * CINIFile calls and Linux lacks; EZProtocol.exe.config maps KERNEL32.DLL here under Mono.
 * Strings come as UTF-16 and are kept in the file as UTF-8; a path's backslashes stand for '/'.
 */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <ctype.h>

typedef uint16_t wchar16;

#define MAX_LINES 4096

static char *lines[MAX_LINES];
static int nlines;

/* UTF-16 (BMP) to a new UTF-8 string; NULL stays NULL. */
static char *to_utf8(const wchar16 *w)
{
    size_t n = 0, i = 0;
    char *s, *p;

    if (!w)
        return NULL;
    while (w[n])
        n++;
    s = p = malloc(n * 3 + 1);
    for (i = 0; i < n; i++)
    {
        unsigned c = w[i];
        if (c < 0x80)
            *p++ = (char)c;
        else if (c < 0x800)
        {
            *p++ = (char)(0xC0 | (c >> 6));
            *p++ = (char)(0x80 | (c & 0x3F));
        }
        else
        {
            *p++ = (char)(0xE0 | (c >> 12));
            *p++ = (char)(0x80 | ((c >> 6) & 0x3F));
            *p++ = (char)(0x80 | (c & 0x3F));
        }
    }
    *p = 0;
    return s;
}

/* Appends UTF-8 text s to out as UTF-16, as room allows; returns the new length. */
static size_t put_utf16(wchar16 *out, size_t len, size_t room, const char *s)
{
    const unsigned char *p = (const unsigned char *)s;

    while (*p && len < room)
    {
        unsigned c = *p++;
        if (c >= 0xE0 && p[0] && p[1])
        {
            c = ((c & 0x0F) << 12) | ((p[0] & 0x3F) << 6) | (p[1] & 0x3F);
            p += 2;
        }
        else if (c >= 0xC0 && p[0])
            c = ((c & 0x1F) << 6) | (*p++ & 0x3F);
        out[len++] = (wchar16)c;
    }
    return len;
}

static char *file_path(const wchar16 *name)
{
    char *path = to_utf8(name), *p;

    for (p = path; *p; p++)
        if (*p == '\\')
            *p = '/';
    return path;
}

static char *trim(char *s)
{
    char *e;

    while (isspace((unsigned char)*s))
        s++;
    e = s + strlen(s);
    while (e > s && isspace((unsigned char)e[-1]))
        *--e = 0;
    return s;
}

static void load(const char *path)
{
    char buf[4096];
    FILE *f = fopen(path, "r");

    nlines = 0;
    if (!f)
        return;
    while (nlines < MAX_LINES && fgets(buf, sizeof(buf), f))
    {
        buf[strcspn(buf, "\r\n")] = 0;
        lines[nlines++] = strdup(buf);
    }
    fclose(f);
}

static int save(const char *path)
{
    int i;
    FILE *f = fopen(path, "w");

    if (!f)
        return 0;
    for (i = 0; i < nlines; i++)
        fprintf(f, "%s\n", lines[i]);
    fclose(f);
    return 1;
}

static void release(void)
{
    while (nlines > 0)
        free(lines[--nlines]);
}

/* The section's name when line i is a [section] header, else NULL (in a static buffer). */
static char *section_name(int i)
{
    static char name[4096];
    char *s = trim(strcpy(name, lines[i]));
    size_t n = strlen(s);

    if (n < 2 || s[0] != '[' || s[n - 1] != ']')
        return NULL;
    s[n - 1] = 0;
    return trim(s + 1);
}

/* The line of a section's header, or -1. */
static int find_section(const char *section)
{
    int i;
    char *name;

    for (i = 0; i < nlines; i++)
        if ((name = section_name(i)) && strcasecmp(name, section) == 0)
            return i;
    return -1;
}

/* The key of a key=value line (in a static buffer), or NULL; *value points at its value. */
static char *key_name(int i, char **value)
{
    static char key[4096];
    char *eq;

    strcpy(key, lines[i]);
    eq = strchr(key, '=');
    if (!eq || key[0] == ';')
        return NULL;
    *eq = 0;
    if (value)
        *value = trim(eq + 1);
    return trim(key);
}

/* The line of a key in the section starting at line sec, or -1; *end is the section's end. */
static int find_key(int sec, const char *key, int *end)
{
    int i;
    char *name;

    for (i = sec + 1; i < nlines && !section_name(i); i++)
        if (key && (name = key_name(i, NULL)) && strcasecmp(name, key) == 0)
            return i;
    *end = i;
    return -1;
}

static void remove_lines(int from, int count)
{
    int i;

    for (i = from; i < from + count; i++)
        free(lines[i]);
    memmove(&lines[from], &lines[from + count], (nlines - from - count) * sizeof(char *));
    nlines -= count;
}

static void insert_line(int at, char *line)
{
    if (nlines >= MAX_LINES)
        return;
    memmove(&lines[at + 1], &lines[at], (nlines - at) * sizeof(char *));
    lines[at] = line;
    nlines++;
}

int GetPrivateProfileStringW(const wchar16 *appName, const wchar16 *keyName, const wchar16 *deflt,
                             wchar16 *buffer, int size, const wchar16 *fileName)
{
    char *path = file_path(fileName), *section = to_utf8(appName), *key = to_utf8(keyName);
    char *name, *value;
    size_t len = 0;
    int i, end, sec;

    if (size <= 0)
        return 0;
    load(path);
    if (!section || !key)
    {   /* A list of names, each ended by '\0', the list by one more. */
        sec = section ? find_section(section) : -1;
        for (i = (section ? sec + 1 : 0); (section ? sec >= 0 : 1) && i < nlines; i++)
        {
            if (section && section_name(i))
                break;
            name = section ? key_name(i, &value) : section_name(i);
            if (name && len + 1 < (size_t)size - 1)
            {
                len = put_utf16(buffer, len, size - 2, name);
                buffer[len++] = 0;
            }
        }
        buffer[len] = 0;
        if (len > 0)
            len--;   /* the count leaves out the last name's terminator */
    }
    else
    {
        sec = find_section(section);
        i = sec >= 0 ? find_key(sec, key, &end) : -1;
        if (i >= 0)
        {
            key_name(i, &value);
            len = put_utf16(buffer, 0, size - 1, value);
        }
        else
        {
            char *d = to_utf8(deflt);
            len = put_utf16(buffer, 0, size - 1, d ? d : "");
            free(d);
        }
        buffer[len] = 0;
    }
    release();
    free(path);
    free(section);
    free(key);
    return (int)len;
}

int WritePrivateProfileStringW(const wchar16 *appName, const wchar16 *keyName, const wchar16 *string,
                               const wchar16 *fileName)
{
    char *path = file_path(fileName), *section = to_utf8(appName), *key = to_utf8(keyName);
    char *value = to_utf8(string);
    int sec, i, end = 0, ok = 0;

    if (section)
    {
        load(path);
        sec = find_section(section);
        i = sec >= 0 ? find_key(sec, key, &end) : -1;
        if (!key)
        {   /* Delete the section. */
            if (sec >= 0)
                remove_lines(sec, end - sec);
        }
        else if (!value)
        {   /* Delete the key. */
            if (i >= 0)
                remove_lines(i, 1);
        }
        else
        {
            char *line = malloc(strlen(key) + strlen(value) + 2);
            sprintf(line, "%s=%s", key, value);
            if (i >= 0)
            {
                free(lines[i]);
                lines[i] = line;
            }
            else if (sec >= 0)
            {
                while (end > sec + 1 && lines[end - 1][0] == 0)
                    end--;
                insert_line(end, line);
            }
            else
            {
                char *header = malloc(strlen(section) + 3);
                sprintf(header, "[%s]", section);
                insert_line(nlines, header);
                insert_line(nlines, line);
            }
        }
        ok = save(path);
        release();
    }
    free(path);
    free(section);
    free(key);
    free(value);
    return ok;
}
