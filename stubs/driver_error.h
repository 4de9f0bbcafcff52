/*
 * Part of the two instrument driver stand-ins (niFgen_32.c, niScope_32.c): the error that a
 * call leaves for GetError. Each session keeps the status and text of its last error; a failed
 * init, which has no session, keeps them in no_session_error.
 */
#include <stdio.h>
#include <string.h>

typedef struct {
    int code;
    char text[256];
} driver_error;

static driver_error no_session_error;

static int set_error(driver_error *e, int code, const char *text)
{
    e->code = code;
    snprintf(e->text, sizeof e->text, "%s", text);
    return code;
}

/* Returns the length that the description needs, its terminating zero included. */
static int get_error(const driver_error *e, int *code, int size, char *description)
{
    *code = e->code;
    if (size > 0 && description)
        snprintf(description, size, "%s", e->text);
    return (int)strlen(e->text) + 1;
}
