/*
 * Stand-in for the Win32 functions the code imports from "kernel32", which does not exist
 * here: the INI profile functions UIniCfg uses and CloseHandle for the HID class.
 * Built into libkernel32.so, which Mono finds beside the program for DllImport("kernel32").
 * Sections and keys match without regard to case, as on Windows.
 */
#include <ctype.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <stdint.h>
#include <unistd.h>

typedef struct { char **line; int count; } ini_file;

static char *trim(char *s)
{
    while (isspace((unsigned char)*s)) s++;
    char *end = s + strlen(s);
    while (end > s && isspace((unsigned char)end[-1])) *--end = 0;
    return s;
}

static void ini_load(ini_file *f, const char *path)
{
    f->line = NULL; f->count = 0;
    FILE *fp = fopen(path, "rb");
    if (!fp) return;
    char buf[65536];
    while (fgets(buf, sizeof buf, fp)) {
        buf[strcspn(buf, "\r\n")] = 0;
        f->line = realloc(f->line, sizeof(char *) * (f->count + 1));
        f->line[f->count++] = strdup(buf);
    }
    fclose(fp);
}

static void ini_free(ini_file *f)
{
    for (int i = 0; i < f->count; i++) free(f->line[i]);
    free(f->line);
}

/* The section name of a "[name]" line, copied into out; 0 when the line is no section header. */
static int section_name(const char *line, char *out, size_t n)
{
    char tmp[65536];
    snprintf(tmp, sizeof tmp, "%s", line);
    char *s = trim(tmp);
    char *close = strchr(s, ']');
    if (*s != '[' || !close) return 0;
    *close = 0;
    snprintf(out, n, "%s", trim(s + 1));
    return 1;
}

/* The key of a "key=value" line, and where its value starts; 0 when the line has no '='. */
static int key_name(const char *line, char *out, size_t n, const char **value)
{
    const char *eq = strchr(line, '=');
    char tmp[65536];
    if (!eq || line[strspn(line, " \t")] == ';') return 0;
    snprintf(tmp, sizeof tmp, "%.*s", (int)(eq - line), line);
    snprintf(out, n, "%s", trim(tmp));
    if (value) *value = eq + 1;
    return 1;
}

/* The index of the header of the section, or -1. */
static int find_section(ini_file *f, const char *section)
{
    char name[65536];
    for (int i = 0; i < f->count; i++)
        if (section_name(f->line[i], name, sizeof name) && !strcasecmp(name, section)) return i;
    return -1;
}

/* The index just past the last line of the section whose header is at head. */
static int section_end(ini_file *f, int head)
{
    char name[65536];
    int i = head + 1;
    while (i < f->count && !section_name(f->line[i], name, sizeof name)) i++;
    return i;
}

static int find_key(ini_file *f, int head, const char *key, const char **value)
{
    char name[65536];
    int end = section_end(f, head);
    for (int i = head + 1; i < end; i++)
        if (key_name(f->line[i], name, sizeof name, value) && !strcasecmp(name, key)) return i;
    return -1;
}

/* Appends a name and its zero byte to a list of names; 0 once the buffer is full. */
static int list_add(char *buf, unsigned size, unsigned *used, const char *name)
{
    size_t len = strlen(name);
    if (*used + len + 2 > size) {
        size_t room = size - *used - 2;
        memcpy(buf + *used, name, room);
        *used += room;
        buf[*used] = 0;
        buf[*used + 1] = 0;
        return 0;
    }
    memcpy(buf + *used, name, len + 1);
    *used += len + 1;
    return 1;
}

unsigned GetPrivateProfileString(const char *section, const char *key, const char *def,
                                 char *buf, unsigned size, const char *path)
{
    ini_file f;
    char name[65536], value[65536];
    unsigned used = 0;
    long ret;
    if (!buf || size == 0) return 0;
    ini_load(&f, path);
    if (!section || !key) {
        int head = section ? find_section(&f, section) : -1;
        int full = 1;
        if (size < 2) { buf[0] = 0; ini_free(&f); return 0; }
        for (int i = 0; i < f.count && full; i++) {
            if (!section) {
                if (section_name(f.line[i], name, sizeof name)) full = list_add(buf, size, &used, name);
            } else if (head >= 0 && i > head && i < section_end(&f, head)) {
                if (key_name(f.line[i], name, sizeof name, NULL)) full = list_add(buf, size, &used, name);
            }
        }
        if (!full) { ini_free(&f); return size - 2; }
        buf[used] = 0;
        if (used == 0 && size > 1) buf[1] = 0;
        ini_free(&f);
        return used;
    }
    const char *raw = NULL;
    int head = find_section(&f, section);
    if (head >= 0 && find_key(&f, head, key, &raw) >= 0) {
        snprintf(value, sizeof value, "%s", raw);
        char *v = trim(value);
        size_t len = strlen(v);
        if (len >= 2 && (v[0] == '"' || v[0] == '\'') && v[len - 1] == v[0]) { v[len - 1] = 0; v++; }
        snprintf(name, sizeof name, "%s", v);
    } else {
        snprintf(name, sizeof name, "%s", def ? def : "");
        size_t len = strlen(name);
        while (len > 0 && name[len - 1] == ' ') name[--len] = 0;
    }
    size_t len = strlen(name);
    if (len > size - 1) { len = size - 1; }
    memcpy(buf, name, len);
    buf[len] = 0;
    ret = (long)len;
    ini_free(&f);
    return ret;
}

static int ini_save(ini_file *f, const char *path)
{
    FILE *fp = fopen(path, "wb");
    if (!fp) return 0;
    for (int i = 0; i < f->count; i++) fprintf(fp, "%s\r\n", f->line[i]);
    fclose(fp);
    return 1;
}

static void remove_lines(ini_file *f, int from, int to)
{
    for (int i = from; i < to; i++) free(f->line[i]);
    memmove(f->line + from, f->line + to, sizeof(char *) * (f->count - to));
    f->count -= to - from;
}

static void insert_line(ini_file *f, int at, char *text)
{
    f->line = realloc(f->line, sizeof(char *) * (f->count + 1));
    memmove(f->line + at + 1, f->line + at, sizeof(char *) * (f->count - at));
    f->line[at] = text;
    f->count++;
}

int WritePrivateProfileString(const char *section, const char *key, const char *value,
                              const char *path)
{
    ini_file f;
    long ret;
    if (!section) return (!key && !value) ? 1 : 0; /* all null: flush, nothing is cached here */
    ini_load(&f, path);
    int head = find_section(&f, section);
    if (!key) {
        if (head >= 0) remove_lines(&f, head, section_end(&f, head));
    } else if (!value) {
        int at = head >= 0 ? find_key(&f, head, key, NULL) : -1;
        if (at >= 0) remove_lines(&f, at, at + 1);
    } else {
        char *text = malloc(strlen(key) + strlen(value) + 2);
        sprintf(text, "%s=%s", key, value);
        int at = head >= 0 ? find_key(&f, head, key, NULL) : -1;
        if (at >= 0) {
            free(f.line[at]);
            f.line[at] = text;
        } else if (head >= 0) {
            int end = section_end(&f, head);
            while (end > head + 1 && trim(f.line[end - 1])[0] == 0) end--;
            insert_line(&f, end, text);
        } else {
            char *header = malloc(strlen(section) + 3);
            sprintf(header, "[%s]", section);
            insert_line(&f, f.count, header);
            insert_line(&f, f.count, text);
        }
    }
    ret = ini_save(&f, path);
    ini_free(&f);
    return ret;
}

int CloseHandle(void *handle)
{
    return close((int)(intptr_t)handle) == 0;
}
