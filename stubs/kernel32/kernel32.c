/*
 * Stand-in for the four kernel32 profile functions that RWIniFile declares, so that it runs
 * under Mono, where there is no kernel32. gcc builds it into libkernel32.so, which Mono finds
 * beside the calling assembly. It reads and writes the INI text file itself: section and key
 * names match without regard to case, names and values are trimmed, ';' starts a comment line.
 * Lists are strings each followed by '\0', then one more '\0'; the count returned leaves that
 * last '\0' out. What does not fit in size is cut.
 */
#define _GNU_SOURCE
#include <ctype.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>

enum { OTHER, HEADER, ENTRY };

typedef struct
{
    char *text;  /* the line as it stands in the file */
    char *copy;  /* a copy that name and value point into */
    int kind;
    char *name;
    char *value;
} line_t;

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

static line_t make_line(const char *text)
{
    line_t l = { strdup(text), strdup(text), OTHER, NULL, NULL };
    char *s = trim(l.copy), *p;
    if (*s == '[' && (p = strchr(s, ']')) != NULL)
    {
        *p = '\0';
        l.kind = HEADER;
        l.name = trim(s + 1);
    }
    else if (*s != ';' && (p = strchr(s, '=')) != NULL)
    {
        *p = '\0';
        l.kind = ENTRY;
        l.name = trim(s);
        l.value = trim(p + 1);
    }
    return l;
}

/* Reads the file's lines, with room for two more; a missing file has none. */
static line_t *load(const char *file, int *n)
{
    line_t *lines = malloc(2 * sizeof *lines);
    FILE *f = file ? fopen(file, "r") : NULL;
    char *text = NULL;
    size_t cap = 0;
    *n = 0;
    while (f && getline(&text, &cap, f) != -1)
    {
        text[strcspn(text, "\r\n")] = '\0';
        lines = realloc(lines, (*n + 3) * sizeof *lines);
        lines[(*n)++] = make_line(text);
    }
    free(text);
    if (f)
        fclose(f);
    return lines;
}

static void free_line(line_t *l)
{
    free(l->text);
    free(l->copy);
}

static void release(line_t *lines, int n)
{
    while (n-- > 0)
        free_line(&lines[n]);
    free(lines);
}

/* Finds [section]: *start is its header, *end the next header or the end of the file. */
static int find(line_t *lines, int n, const char *section, int *start, int *end)
{
    int i;
    for (i = 0; section && i < n; i++)
    {
        if (lines[i].kind == HEADER && strcasecmp(lines[i].name, section) == 0)
        {
            *start = i;
            for (*end = i + 1; *end < n && lines[*end].kind != HEADER; ++*end)
                ;
            return 1;
        }
    }
    return 0;
}

/* Adds s and its '\0' to a list, keeping room for the list's last '\0'. */
static void put(char *buf, unsigned size, unsigned *len, const char *s)
{
    while (*s && *len + 2 < size)
        buf[(*len)++] = *s++;
    if (*len + 1 < size)
        buf[(*len)++] = '\0';
}

static int finish(char *buf, unsigned size, unsigned len)
{
    if (size > 0)
        buf[len] = '\0';
    return (int)len;
}

int WritePrivateProfileString(const char *section, const char *key, const char *value, const char *file)
{
    int n, i, start, end, at = -1, changed = 1;
    line_t *lines;
    FILE *f;
    char *text;
    if (!section)
        return 0;
    lines = load(file, &n);
    if (!find(lines, n, section, &start, &end))
        start = end = n;
    for (i = start + 1; key && i < end; i++)
    {
        if (lines[i].kind == ENTRY && strcasecmp(lines[i].name, key) == 0)
        {
            at = i;
            break;
        }
    }
    if (!key || !value)
    {
        /* Deletes the section with its header, or the one key; what is not there stays so. */
        int from = key ? at : start, to = key ? at + 1 : end;
        changed = from >= 0 && from < to;
        for (i = from; changed && i < to; i++)
            free_line(&lines[i]);
        if (changed)
        {
            memmove(lines + from, lines + to, (n - to) * sizeof *lines);
            n -= to - from;
        }
    }
    else
    {
        asprintf(&text, "%s=%s", key, value);
        if (at >= 0)
        {
            free_line(&lines[at]);
            lines[at] = make_line(text);
        }
        else
        {
            if (start == n)
            {
                char *header;
                asprintf(&header, "[%s]", section);
                lines[n++] = make_line(header);
                free(header);
                end = n;
            }
            /* A new key goes after the section's last line, before its trailing blank lines. */
            while (end > start + 1 && lines[end - 1].kind == OTHER && *trim(lines[end - 1].copy) == '\0')
                end--;
            memmove(lines + end + 1, lines + end, (n - end) * sizeof *lines);
            lines[end] = make_line(text);
            n++;
        }
        free(text);
    }
    f = changed && file ? fopen(file, "w") : NULL;
    for (i = 0; f && i < n; i++)
        fprintf(f, "%s\n", lines[i].text);
    release(lines, n);
    if (!changed)
        return 1;
    return f && fclose(f) == 0;
}

int GetPrivateProfileString(const char *section, const char *key, const char *def, char *buf, unsigned size, const char *file)
{
    int n, i, start, end;
    unsigned len = 0;
    line_t *lines = load(file, &n);
    const char *found = def ? def : "";
    if (find(lines, n, section, &start, &end))
    {
        for (i = start + 1; i < end; i++)
        {
            if (lines[i].kind != ENTRY)
                continue;
            if (!key)
                put(buf, size, &len, lines[i].name);
            else if (strcasecmp(lines[i].name, key) == 0)
            {
                found = lines[i].value;
                break;
            }
        }
    }
    if (key && size > 0)
    {
        len = strlen(found);
        if (len > size - 1)
            len = size - 1;
        memcpy(buf, found, len);
    }
    release(lines, n);
    return finish(buf, size, len);
}

int GetPrivateProfileSection(const char *section, char *buf, unsigned size, const char *file)
{
    int n, i, start, end;
    unsigned len = 0;
    line_t *lines = load(file, &n);
    char *entry;
    if (find(lines, n, section, &start, &end))
    {
        for (i = start + 1; i < end; i++)
        {
            if (lines[i].kind != ENTRY)
                continue;
            asprintf(&entry, "%s=%s", lines[i].name, lines[i].value);
            put(buf, size, &len, entry);
            free(entry);
        }
    }
    release(lines, n);
    return finish(buf, size, len);
}

int GetPrivateProfileSectionNames(char *buf, unsigned size, const char *file)
{
    int n, i;
    unsigned len = 0;
    line_t *lines = load(file, &n);
    for (i = 0; i < n; i++)
    {
        if (lines[i].kind == HEADER)
            put(buf, size, &len, lines[i].name);
    }
    release(lines, n);
    return finish(buf, size, len);
}
