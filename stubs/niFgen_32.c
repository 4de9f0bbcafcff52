/*
 * Stand-in for the function generator driver niFgen_32.dll, built as libniFgen_32.so so that
 * the project's niFgen wrapper runs here without the instrument. It simulates a generator
 * session: the output mode, the frequency lists created in it (frequencies and durations, by
 * handle), the list configured on a channel with its amplitude, offset and phase, and whether
 * it is generating. Nothing is sent anywhere. Wrong use returns a negative status whose text
 * niFgen_GetError gives.
 */
#include <stdlib.h>
#include <string.h>
#include "driver_error.h"

#define MAX_LISTS 16
#define ERR_RESOURCE (-1074118650)
#define ERR_LIST (-1074118651)
#define ERR_HANDLE (-1074118652)
#define ERR_NOT_CONFIGURED (-1074118653)

typedef struct {
    int length;
    double *frequencies;
    double *durations;
} freq_list;

typedef struct {
    int output_mode;
    freq_list lists[MAX_LISTS];
    int list_count;
    int configured_list; /* handle of the list on the channel, 0 for none */
    char channel[64];
    double amplitude, offset, phase;
    int generating;
    driver_error error;
} session;

int niFgen_init(const char *resource, unsigned short id_query, unsigned short reset, session **vi)
{
    *vi = NULL;
    if (resource == NULL || resource[0] == '\0')
        return set_error(&no_session_error, ERR_RESOURCE, "niFgen: the resource name is empty");
    *vi = calloc(1, sizeof(session));
    return 0;
}

int niFgen_reset(session *vi)
{
    int i;
    for (i = 0; i < vi->list_count; i++) {
        free(vi->lists[i].frequencies);
        free(vi->lists[i].durations);
    }
    memset(vi, 0, sizeof(session));
    return 0;
}

int niFgen_close(session *vi)
{
    if (vi) {
        niFgen_reset(vi);
        free(vi);
    }
    return 0;
}

int niFgen_GetError(session *vi, int *code, int size, char *description)
{
    return get_error(vi ? &vi->error : &no_session_error, code, size, description);
}

int niFgen_ConfigureOutputMode(session *vi, int output_mode)
{
    vi->output_mode = output_mode;
    return 0;
}

int niFgen_CreateFreqList(session *vi, int waveform, int length, const double *frequencies, const double *durations, int *handle)
{
    int i;
    freq_list *list;
    *handle = 0;
    if (length < 1)
        return set_error(&vi->error, ERR_LIST, "niFgen: a frequency list needs at least one step");
    for (i = 0; i < length; i++)
        if (!(durations[i] > 0))
            return set_error(&vi->error, ERR_LIST, "niFgen: every step of a frequency list needs a duration above 0");
    if (vi->list_count == MAX_LISTS)
        return set_error(&vi->error, ERR_LIST, "niFgen: no room for another frequency list");
    list = &vi->lists[vi->list_count++];
    list->length = length;
    list->frequencies = malloc(length * sizeof(double));
    list->durations = malloc(length * sizeof(double));
    memcpy(list->frequencies, frequencies, length * sizeof(double));
    memcpy(list->durations, durations, length * sizeof(double));
    *handle = vi->list_count;
    return 0;
}

int niFgen_ConfigureFreqList(session *vi, const char *channel, int handle, double amplitude, double offset, double phase)
{
    if (handle < 1 || handle > vi->list_count)
        return set_error(&vi->error, ERR_HANDLE, "niFgen: unknown frequency list handle");
    vi->configured_list = handle;
    snprintf(vi->channel, sizeof vi->channel, "%s", channel);
    vi->amplitude = amplitude;
    vi->offset = offset;
    vi->phase = phase;
    return 0;
}

int niFgen_InitiateGeneration(session *vi)
{
    if (vi->configured_list == 0)
        return set_error(&vi->error, ERR_NOT_CONFIGURED, "niFgen: generation started with no frequency list configured");
    vi->generating = 1;
    return 0;
}
