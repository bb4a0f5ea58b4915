/*
 * TcMgrInteropHelper - PRJ*: coordinate systems and transformations (SystemConverter).
 *
 * Systems are named by their EPSG code; the transformations are handed on to PROJ. Coordinates
 * travel as x = easting/longitude, y = northing/latitude (degrees), z = height, whatever axis
 * order the EPSG definition states. Any EPSG code known to PROJ may be transformed; the list
 * offered to the user (PRJAvailableSystemCount/Info) holds the systems the suite works in:
 * geographic and UTM systems on ED50, ETRS89 and WGS84 over the Iberian zones, Web Mercator for
 * WMS layers, and the two "reduced" UTM 30N systems (23130, 25930) whose Y is the northing less
 * 4,000,000, as terrain models store it (c3dTerrain.CalculatedSRS).
 */
#include <proj.h>
#include <ctype.h>
#include <math.h>
#include <pthread.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

typedef struct { int code, base; double dy; const char *name; } srs_t;

/* dy: value added to y to reach the base system (reduced systems only). */
static const srs_t g_srs[] = {
    {4230, 4230, 0, NULL}, {4258, 4258, 0, NULL}, {4326, 4326, 0, NULL},
    {23028, 23028, 0, NULL}, {23029, 23029, 0, NULL}, {23030, 23030, 0, NULL}, {23031, 23031, 0, NULL},
    {25828, 25828, 0, NULL}, {25829, 25829, 0, NULL}, {25830, 25830, 0, NULL}, {25831, 25831, 0, NULL},
    {32628, 32628, 0, NULL}, {32629, 32629, 0, NULL}, {32630, 32630, 0, NULL}, {32631, 32631, 0, NULL},
    {3857, 3857, 0, NULL},
    {23130, 23030, 4000000.0, "ED50 / UTM zone 30N (Y - 4000000)"},
    {25930, 25830, 4000000.0, "ETRS89 / UTM zone 30N (Y - 4000000)"},
};
#define NSRS ((int)(sizeof(g_srs) / sizeof(g_srs[0])))

static pthread_mutex_t g_lock = PTHREAD_MUTEX_INITIALIZER;
static PJ_CONTEXT *g_ctx;

/* One cached transformation per pair of systems last used (callers go pair by pair). */
#define NCACHE 8
static struct { int in, out; PJ *pj; } g_cache[NCACHE];
static int g_next;

static PJ_CONTEXT *ctx(void)
{
    if (!g_ctx) {
        g_ctx = proj_context_create();
        proj_log_level(g_ctx, PJ_LOG_NONE);
    }
    return g_ctx;
}

static const srs_t *custom(int code)
{
    for (int i = 0; i < NSRS; i++)
        if (g_srs[i].code == code && g_srs[i].dy != 0)
            return &g_srs[i];
    return NULL;
}

static PJ *crs(int code)
{
    char s[16];
    const srs_t *c = custom(code);
    snprintf(s, sizeof s, "%d", c ? c->base : code);
    return proj_create_from_database(ctx(), "EPSG", s, PJ_CATEGORY_CRS, 0, NULL);
}

static PJ *transform(int in, int out)
{
    for (int i = 0; i < NCACHE; i++)
        if (g_cache[i].pj && g_cache[i].in == in && g_cache[i].out == out)
            return g_cache[i].pj;
    PJ *src = crs(in), *dst = crs(out), *pj = NULL;
    if (src && dst) {
        PJ *t = proj_create_crs_to_crs_from_pj(ctx(), src, dst, NULL, NULL);
        if (t) {
            pj = proj_normalize_for_visualization(ctx(), t); /* lon/lat, east/north order */
            proj_destroy(t);
        }
    }
    proj_destroy(src);
    proj_destroy(dst);
    if (!pj)
        return NULL;
    proj_destroy(g_cache[g_next].pj);
    g_cache[g_next].in = in;
    g_cache[g_next].out = out;
    g_cache[g_next].pj = pj;
    g_next = (g_next + 1) % NCACHE;
    return pj;
}

/* Transforms n points given by strided x/y/z; a point PROJ can't transform stays as it was.
 * Returns 0, or the number of points left untransformed (-1 if the systems are unknown). */
static int trans(int in, int out, int n, double *x, double *y, double *z, size_t stride)
{
    if (in == out)
        return 0;
    pthread_mutex_lock(&g_lock);
    PJ *pj = transform(in, out);
    const srs_t *ci = custom(in), *co = custom(out);
    int bad = pj ? 0 : -1;
    for (int i = 0; pj && i < n; i++) {
        double *px = (double *)((char *)x + i * stride), *py = (double *)((char *)y + i * stride),
               *pz = (double *)((char *)z + i * stride);
        PJ_COORD c = proj_coord(*px, *py + (ci ? ci->dy : 0), *pz, HUGE_VAL);
        c = proj_trans(pj, PJ_FWD, c);
        if (c.xyz.x == HUGE_VAL || isnan(c.xyz.x)) {
            bad++;
            continue;
        }
        *px = c.xyz.x;
        *py = c.xyz.y - (co ? co->dy : 0);
        *pz = c.xyz.z;
    }
    pthread_mutex_unlock(&g_lock);
    return bad;
}

int PRJAvailableSystemCount(void) { return NSRS; }

/* Writes the description of system 'index' (up to 254 chars, the callers' buffer holds 255)
 * and returns its EPSG code; 0 for an index out of range. */
int PRJAvailableSystemInfo(int index, char *pDescription)
{
    if (pDescription)
        pDescription[0] = 0;
    if (index < 0 || index >= NSRS)
        return 0;
    const srs_t *s = &g_srs[index];
    if (pDescription) {
        const char *name = s->name;
        pthread_mutex_lock(&g_lock);
        PJ *p = name ? NULL : crs(s->code);
        if (p)
            name = proj_get_name(p);
        snprintf(pDescription, 255, "%s", name ? name : "");
        proj_destroy(p);
        pthread_mutex_unlock(&g_lock);
    }
    return s->code;
}

/* Compares names ignoring case, spaces and punctuation ("ED50 / UTM zone 30N" = "ED50_UTM_zone_30N"). */
static int same_name(const char *a, const char *b)
{
    for (;;) {
        while (*a && !isalnum((unsigned char)*a)) a++;
        while (*b && !isalnum((unsigned char)*b)) b++;
        if (!*a || !*b)
            return !*a && !*b;
        if (tolower((unsigned char)*a++) != tolower((unsigned char)*b++))
            return 0;
    }
}

/* Code of a system given by name, as written in .prj / WKT headers (EPSG or ESRI names);
 * 0 when unknown. */
int PRJAvailableSystemCode(const char *sSystemNameID)
{
    char desc[256];
    int code = 0;
    if (!sSystemNameID || !*sSystemNameID)
        return 0;
    for (int i = 0; i < NSRS && !code; i++)
        if (PRJAvailableSystemInfo(i, desc) && same_name(desc, sSystemNameID))
            code = g_srs[i].code;
    if (code)
        return code;
    pthread_mutex_lock(&g_lock);
    PJ_TYPE types[] = {PJ_TYPE_GEOGRAPHIC_2D_CRS, PJ_TYPE_PROJECTED_CRS};
    /* exact match on the names and aliases (ESRI ones included) of PROJ's database */
    PJ_OBJ_LIST *l = proj_create_from_name(ctx(), NULL, sSystemNameID, types, 2, 0, 1, NULL);
    PJ *p = l && proj_list_get_count(l) > 0 ? proj_list_get(ctx(), l, 0) : NULL;
    if (p) {
        const char *id = proj_get_id_code(p, 0);
        code = id ? atoi(id) : 0; /* ESRI codes equal EPSG ones for the systems both list */
    }
    proj_destroy(p);
    proj_list_destroy(l);
    pthread_mutex_unlock(&g_lock);
    return code;
}

/* Kind of system: 0 geographic (degrees), 1 projected in feet, 2 projected in metres;
 * -1 when the code is unknown. */
int PRJTransformSystemType(int eSystemSRS)
{
    if (custom(eSystemSRS))
        return 2;
    pthread_mutex_lock(&g_lock);
    int type = -1;
    PJ *p = crs(eSystemSRS), *cs = p ? proj_crs_get_coordinate_system(ctx(), p) : NULL;
    if (cs) {
        PJ_TYPE t = proj_get_type(p);
        double conv = 1;
        proj_cs_get_axis_info(ctx(), cs, 0, NULL, NULL, NULL, &conv, NULL, NULL, NULL);
        if (t == PJ_TYPE_GEOGRAPHIC_2D_CRS || t == PJ_TYPE_GEOGRAPHIC_3D_CRS)
            type = 0;
        else
            type = fabs(conv - 1.0) < 1e-9 ? 2 : 1;
    }
    proj_destroy(cs);
    proj_destroy(p);
    pthread_mutex_unlock(&g_lock);
    return type;
}

int PRJTransformCoord(int eInputSRS, int eOutputSRS, double *px, double *py, double *pz)
{
    return trans(eInputSRS, eOutputSRS, 1, px, py, pz, sizeof(double));
}

/* px, py, pz: first elements of three arrays of iNumCoords values. */
int PRJTransformArray(int eInputSRS, int eOutputSRS, int iNumCoords, double *px, double *py, double *pz)
{
    return trans(eInputSRS, eOutputSRS, iNumCoords, px, py, pz, sizeof(double));
}

/* pVertices: array of tPoint3D {x, y, z}. */
int PRJTransformVrtxs(int eInputSRS, int eOutputSRS, int iNumVertices, double *pVertices)
{
    return trans(eInputSRS, eOutputSRS, iNumVertices, pVertices, pVertices + 1, pVertices + 2,
                 3 * sizeof(double));
}
