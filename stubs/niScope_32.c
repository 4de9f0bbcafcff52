/*
 * Stand-in for the digitizer driver niScope_32.dll, built as libniScope_32.so so that the
 * project's niScope wrapper runs here without the instrument. It simulates what the probe
 * receives, from the configuration it was given:
 *   channel 1 (the trigger channel): the transmitted burst from sample 0, a sine of
 *     NISCOPE_STUB_FREQ Hz (default 5e6) lasting NISCOPE_STUB_BURST s (default 3e-6), 2 V peak;
 *   channel 0: the same burst at 1 V peak, delayed by NISCOPE_STUB_ECHO s (default 10e-6).
 * Records are sampled at the configured rate and digitized to int8 over the channel's vertical
 * range, Gain = range / 256 volts per count. The frequency measurement counts the zero
 * crossings of a channel's record. Wrong use returns a negative status whose text
 * niScope_GetError gives.
 */
#include <math.h>
#include <stdlib.h>
#include <string.h>
#include "driver_error.h"

#define MEAS_FREQUENCY 2
#define ERR_RESOURCE (-1074118550)
#define ERR_CHANNEL (-1074118551)
#define ERR_RANGE (-1074118552)
#define ERR_NOT_INITIATED (-1074118553)
#define ERR_POINTS (-1074118554)
#define ERR_MEASUREMENT (-1074118555)

typedef struct {
    double gain;
} wfm_info;

typedef struct {
    double range[2];
    double sample_rate;
    int num_pts;
    int initiated;
    driver_error error;
} session;

static double setting(const char *name, double fallback)
{
    const char *value = getenv(name);
    return value && value[0] ? atof(value) : fallback;
}

/* Reads "0", "1", "0,1" or "1,0" into channels; returns how many, or -1 for an unknown one. */
static int parse_channels(const char *list, int channels[2])
{
    int count = 0;
    char *end;
    while (list && *list) {
        long c = strtol(list, &end, 10);
        if (end == list || (c != 0 && c != 1) || count == 2)
            return -1;
        channels[count++] = (int)c;
        list = *end == ',' ? end + 1 : end;
        if (*end != ',' && *end != '\0')
            return -1;
    }
    return count > 0 ? count : -1;
}

/* One channel's record, digitized over its range; returns the gain, volts per count. */
static double acquire(const session *s, int channel, int num_samples, signed char *record)
{
    const double pi = 3.14159265358979323846;
    double freq = setting("NISCOPE_STUB_FREQ", 5e6);
    double burst = setting("NISCOPE_STUB_BURST", 3e-6) * s->sample_rate;
    double delay = channel == 0 ? setting("NISCOPE_STUB_ECHO", 10e-6) * s->sample_rate : 0;
    double peak = channel == 0 ? 1.0 : 2.0;
    double gain = s->range[channel] / 256;
    int n;
    for (n = 0; n < num_samples; n++) {
        double x = n - delay; /* samples since the burst began */
        double volts = 0;
        long code;
        if (x > -1e-6 && x < burst - 1e-6)
            volts = peak * sin(2 * pi * freq * x / s->sample_rate);
        code = gain > 0 ? lround(volts / gain) : 0;
        record[n] = (signed char)(code > 127 ? 127 : code < -128 ? -128 : code);
    }
    return gain;
}

int niScope_init(const char *resource, unsigned short id_query, unsigned short reset, session **vi)
{
    *vi = NULL;
    if (resource == NULL || resource[0] == '\0')
        return set_error(&no_session_error, ERR_RESOURCE, "niScope: the resource name is empty");
    *vi = calloc(1, sizeof(session));
    return 0;
}

int niScope_reset(session *vi)
{
    memset(vi, 0, sizeof(session));
    return 0;
}

int niScope_close(session *vi)
{
    free(vi);
    return 0;
}

int niScope_GetError(session *vi, int *code, int size, char *description)
{
    return get_error(vi ? &vi->error : &no_session_error, code, size, description);
}

int niScope_ConfigureChannel(session *vi, const char *channel_list, double range, double offset, int coupling, double attenuation, unsigned short enabled)
{
    int channels[2], count, i;
    if ((count = parse_channels(channel_list, channels)) < 0)
        return set_error(&vi->error, ERR_CHANNEL, "niScope: unknown channel");
    if (!(range > 0))
        return set_error(&vi->error, ERR_RANGE, "niScope: the vertical range must be above 0");
    for (i = 0; i < count; i++)
        vi->range[channels[i]] = range;
    return 0;
}

int niScope_ConfigureAcquisitionType(session *vi, int acquisition_type)
{
    return 0;
}

int niScope_ConfigureEdgeTriggerSource(session *vi, const char *source, double level, int slope)
{
    return 0;
}

int niScope_ConfigureHorizontalTiming(session *vi, double sample_rate, int num_pts, double ref_position, int num_records, unsigned short enforce_realtime)
{
    vi->sample_rate = sample_rate;
    vi->num_pts = num_pts;
    return 0;
}

int niScope_InitiateAcquisition(session *vi)
{
    vi->initiated = 1;
    return 0;
}

/* Writes the records of channel_list one after another, num_samples each, and their infos. */
int niScope_FetchBinary8(session *vi, const char *channel_list, double timeout, int num_samples, signed char *waveform, wfm_info *info)
{
    int channels[2], count, i;
    if ((count = parse_channels(channel_list, channels)) < 0)
        return set_error(&vi->error, ERR_CHANNEL, "niScope: unknown channel");
    if (!vi->initiated)
        return set_error(&vi->error, ERR_NOT_INITIATED, "niScope: fetch before InitiateAcquisition");
    if (num_samples > vi->num_pts)
        return set_error(&vi->error, ERR_POINTS, "niScope: fetch of more points than configured");
    for (i = 0; i < count; i++)
        info[i].gain = acquire(vi, channels[i], num_samples, waveform + i * num_samples);
    return 0;
}

/* The frequency of each channel's record from its rising zero crossings. */
int niScope_ReadMeasurement(session *vi, const char *channel_list, double timeout, int measurement, double *result)
{
    int channels[2], count, i, n;
    signed char *record;
    if ((count = parse_channels(channel_list, channels)) < 0)
        return set_error(&vi->error, ERR_CHANNEL, "niScope: unknown channel");
    if (measurement != MEAS_FREQUENCY)
        return set_error(&vi->error, ERR_MEASUREMENT, "niScope: unknown measurement");
    record = malloc(vi->num_pts > 0 ? vi->num_pts : 1);
    for (i = 0; i < count; i++) {
        double first = 0, last = 0;
        int crossings = 0;
        acquire(vi, channels[i], vi->num_pts, record);
        for (n = 1; n < vi->num_pts; n++) {
            if (record[n - 1] < 0 && (record[n] > 0 || (record[n] == 0 && n + 1 < vi->num_pts && record[n + 1] > 0))) {
                /* where the line between the two samples crosses zero */
                last = n - 1 + (double)-record[n - 1] / (record[n] - record[n - 1]);
                if (crossings++ == 0)
                    first = last;
            }
        }
        result[i] = crossings > 1 ? (crossings - 1) * vi->sample_rate / (last - first) : 0;
    }
    free(record);
    return 0;
}
