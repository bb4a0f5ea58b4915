/*
 * TcMgrInteropHelper - GPC*: polygon clipping, buffers, convex hulls and triangle strips on the
 * gpc_geometry layout (GpcHelper), handed on to GEOS.
 *
 * gpc_geometry is the flat form of cParts: all vertices (tPoint3D {x, y, z}) in one array and,
 * with more than one part, index_parts[i] = end (exclusive) of part i. Polygon parts may come
 * open or closed and in any order; the region they bound is taken by the even-odd rule (each
 * ring toggles inside/outside, as the classic GPC did), so hole flags are not needed. Results
 * come back closed, outer rings clockwise followed by their holes counter-clockwise (cParts:
 * shells clockwise, holes counter-clockwise). Result memory belongs to the helper: the caller
 * hands every result back to GPCFreeGeometry.
 *
 * Geometry types are the eGeometryTypes values: 0 none, 21 point, 22 line, 23 polygon.
 */
#include <geos_c.h>
#include <pthread.h>
#include <stdlib.h>
#include <string.h>

typedef struct { double x, y, z; } gpc_vertex;

typedef struct {
    int num_vertices;   /* vertices in all parts */
    gpc_vertex *vertex;
    int num_parts;      /* 0 or 1: a single part, index_parts may be NULL */
    int *index_parts;   /* end (exclusive) of each part */
    int _fill_;         /* reserved */
} gpc_geometry;

enum { GT_NULL = 0, GT_POINT = 21, GT_LINE = 22, GT_POLYGON = 23 };

static pthread_mutex_t g_lock = PTHREAD_MUTEX_INITIALIZER;
static GEOSContextHandle_t g_h;

static GEOSContextHandle_t geos(void)
{
    pthread_mutex_lock(&g_lock);
    if (!g_h)
        g_h = GEOS_init_r();
    return g_h;
}

static int parts(const gpc_geometry *g) { return g->num_parts > 1 && g->index_parts ? g->num_parts : 1; }
static int part_start(const gpc_geometry *g, int i) { return i > 0 ? g->index_parts[i - 1] : 0; }
static int part_end(const gpc_geometry *g, int i) { return parts(g) > 1 ? g->index_parts[i] : g->num_vertices; }

static GEOSCoordSequence *seq(GEOSContextHandle_t h, const gpc_vertex *v, int n, int close)
{
    close = close && (v[0].x != v[n - 1].x || v[0].y != v[n - 1].y);
    GEOSCoordSequence *s = GEOSCoordSeq_create_r(h, n + close, 3);
    for (int i = 0; i < n + close; i++)
        GEOSCoordSeq_setXYZ_r(h, s, i, v[i % n].x, v[i % n].y, v[i % n].z);
    return s;
}

/* Region bounded by the polygon parts (even-odd), points or lines, as one GEOS geometry. */
static GEOSGeometry *to_geos(GEOSContextHandle_t h, int type, const gpc_geometry *g)
{
    if (!g || !g->vertex || g->num_vertices <= 0)
        return GEOSGeom_createEmptyCollection_r(h, GEOS_GEOMETRYCOLLECTION);
    int np = parts(g), n = 0;
    if (type == GT_POINT) {
        GEOSGeometry **pts = malloc(sizeof(*pts) * g->num_vertices);
        for (int i = 0; i < g->num_vertices; i++)
            pts[i] = GEOSGeom_createPointFromXY_r(h, g->vertex[i].x, g->vertex[i].y);
        GEOSGeometry *r = GEOSGeom_createCollection_r(h, GEOS_MULTIPOINT, pts, g->num_vertices);
        free(pts);
        return r;
    }
    if (type == GT_LINE) {
        GEOSGeometry **ls = malloc(sizeof(*ls) * np);
        for (int i = 0; i < np; i++)
            if (part_end(g, i) - part_start(g, i) >= 2)
                ls[n++] = GEOSGeom_createLineString_r(h, seq(h, g->vertex + part_start(g, i), part_end(g, i) - part_start(g, i), 0));
        GEOSGeometry *r = GEOSGeom_createCollection_r(h, GEOS_MULTILINESTRING, ls, n);
        free(ls);
        return r;
    }
    GEOSGeometry *acc = NULL;
    for (int i = 0; i < np; i++) {
        int s = part_start(g, i), c = part_end(g, i) - s;
        if (c < 3)
            continue;
        GEOSGeometry *p = GEOSGeom_createPolygon_r(h, GEOSGeom_createLinearRing_r(h, seq(h, g->vertex + s, c, 1)), NULL, 0);
        if (p && GEOSisValid_r(h, p) != 1) { /* self-crossing ring: its even-odd region */
            GEOSGeometry *v = GEOSMakeValid_r(h, p);
            GEOSGeom_destroy_r(h, p);
            p = v;
        }
        if (!p)
            continue;
        if (!acc) {
            acc = p;
            continue;
        }
        GEOSGeometry *x = GEOSSymDifference_r(h, acc, p);
        GEOSGeom_destroy_r(h, p);
        if (x) {
            GEOSGeom_destroy_r(h, acc);
            acc = x;
        }
    }
    return acc ? acc : GEOSGeom_createEmptyPolygon_r(h);
}

/* Appends the coordinates of one ring/line as a new part. */
static void add_part(GEOSContextHandle_t h, const GEOSGeometry *l, gpc_geometry *r, int *cap)
{
    const GEOSCoordSequence *s = GEOSGeom_getCoordSeq_r(h, l);
    unsigned int n = 0;
    if (!s || !GEOSCoordSeq_getSize_r(h, s, &n) || n == 0)
        return;
    if (r->num_vertices + (int)n > *cap) {
        *cap = (r->num_vertices + n) * 2;
        r->vertex = realloc(r->vertex, sizeof(gpc_vertex) * *cap);
    }
    GEOSCoordSeq_copyToBuffer_r(h, s, (double *)(r->vertex + r->num_vertices), 1, 0);
    for (unsigned int i = 0; i < n; i++) /* 2D input gives NaN heights */
        if (r->vertex[r->num_vertices + i].z != r->vertex[r->num_vertices + i].z)
            r->vertex[r->num_vertices + i].z = 0;
    r->num_vertices += n;
    r->index_parts = realloc(r->index_parts, sizeof(int) * (r->num_parts + 1));
    r->index_parts[r->num_parts++] = r->num_vertices;
}

static void collect(GEOSContextHandle_t h, const GEOSGeometry *g, gpc_geometry *r, int *cap)
{
    switch (GEOSGeomTypeId_r(h, g)) {
    case GEOS_POINT: case GEOS_LINESTRING: case GEOS_LINEARRING:
        add_part(h, g, r, cap);
        break;
    case GEOS_POLYGON:
        add_part(h, GEOSGetExteriorRing_r(h, g), r, cap);
        for (int i = 0, n = GEOSGetNumInteriorRings_r(h, g); i < n; i++)
            add_part(h, GEOSGetInteriorRingN_r(h, g, i), r, cap);
        break;
    default:
        for (int i = 0, n = GEOSGetNumGeometries_r(h, g); i < n; i++)
            collect(h, GEOSGetGeometryN_r(h, g, i), r, cap);
    }
}

/* Writes g into r and returns its geometry type. r is overwritten, not freed: what it held
 * stays the caller's. Points of a multipoint go into one part. */
static int from_geos(GEOSContextHandle_t h, GEOSGeometry *g, gpc_geometry *r)
{
    int cap = 0, type = GT_NULL;
    memset(r, 0, sizeof(*r));
    if (!g || GEOSisEmpty_r(h, g))
        return GT_NULL;
    GEOSNormalize_r(h, g); /* shells clockwise, holes counter-clockwise */
    collect(h, g, r, &cap);
    switch (GEOSGeomTypeId_r(h, g)) {
    case GEOS_POINT: case GEOS_MULTIPOINT: type = GT_POINT; r->num_parts = 1; break;
    case GEOS_LINESTRING: case GEOS_LINEARRING: case GEOS_MULTILINESTRING: type = GT_LINE; break;
    default: type = GT_POLYGON;
    }
    if (r->num_parts <= 1) { /* a single part carries no index, as in cParts */
        r->num_parts = 0;
        free(r->index_parts);
        r->index_parts = NULL;
    }
    return type;
}

static int cmp_xy(const void *a, const void *b)
{
    const gpc_vertex *p = a, *q = b;
    return p->x < q->x ? -1 : p->x > q->x ? 1 : p->y < q->y ? -1 : p->y > q->y;
}

/* Result vertices that are vertices of neither operand: the crossings the clip inserted. */
static int inserted(const gpc_geometry *a, const gpc_geometry *b, const gpc_geometry *r)
{
    int na = a && a->vertex ? a->num_vertices : 0, nb = b && b->vertex ? b->num_vertices : 0;
    int n = na + nb, count = 0;
    gpc_vertex *all = malloc(sizeof(gpc_vertex) * (n + 1));
    if (na) memcpy(all, a->vertex, sizeof(gpc_vertex) * na);
    if (nb) memcpy(all + na, b->vertex, sizeof(gpc_vertex) * nb);
    qsort(all, n, sizeof(gpc_vertex), cmp_xy);
    for (int i = 0; i < r->num_vertices; i++)
        if (!bsearch(&r->vertex[i], all, n, sizeof(gpc_vertex), cmp_xy))
            count++;
    free(all);
    return count;
}

void GPCInitGeometry(gpc_geometry *geometry)
{
    if (geometry)
        memset(geometry, 0, sizeof(*geometry));
}

void GPCFreeGeometry(gpc_geometry *geometry)
{
    if (!geometry)
        return;
    free(geometry->vertex);
    free(geometry->index_parts);
    memset(geometry, 0, sizeof(*geometry));
}

/* operation: 0 difference, 1 intersection, 2 exclusive or, 3 union (eSpatialOperationTypes).
 * Clipper vertices within Tolerance of the subject are first snapped onto it; with
 * bFixingPolygons an operand made invalid by the snap is repaired. */
void GPCClipGeometry(int operation, gpc_geometry *subject, gpc_geometry *clipper, gpc_geometry *result,
                     double Tolerance, int bFixingPolygons, int *pInsertionCount)
{
    GEOSContextHandle_t h = geos();
    GEOSGeometry *a = to_geos(h, GT_POLYGON, subject), *b = to_geos(h, GT_POLYGON, clipper), *r = NULL;
    if (Tolerance > 0) {
        GEOSGeometry *s = GEOSSnap_r(h, b, a, Tolerance);
        if (s && bFixingPolygons && GEOSisValid_r(h, s) != 1) {
            GEOSGeometry *v = GEOSMakeValid_r(h, s);
            GEOSGeom_destroy_r(h, s);
            s = v;
        }
        if (s) {
            GEOSGeom_destroy_r(h, b);
            b = s;
        }
    }
    switch (operation) {
    case 0: r = GEOSDifference_r(h, a, b); break;
    case 1: r = GEOSIntersection_r(h, a, b); break;
    case 2: r = GEOSSymDifference_r(h, a, b); break;
    case 3: r = GEOSUnion_r(h, a, b); break;
    }
    from_geos(h, r, result);
    if (pInsertionCount)
        *pInsertionCount = inserted(subject, clipper, result);
    GEOSGeom_destroy_r(h, a);
    GEOSGeom_destroy_r(h, b);
    if (r) GEOSGeom_destroy_r(h, r);
    pthread_mutex_unlock(&g_lock);
}

/* Buffer at 'distance' (negative shrinks polygons). quadrantSegments: segments per quarter
 * circle; a negative value asks for mitred (sharp) corners with |value| as mitre limit.
 * enumEndCapStyles (eEndLineCapBufferStyles): 0 round, 1 flat, 2 square. */
void GPCBuffGeometry(int subjectType, gpc_geometry *subject, double distance, int quadrantSegments,
                     int enumEndCapStyles, int *resultType, gpc_geometry *result)
{
    GEOSContextHandle_t h = geos();
    GEOSGeometry *a = to_geos(h, subjectType, subject);
    int join = GEOSBUF_JOIN_ROUND, cap = enumEndCapStyles >= 0 && enumEndCapStyles <= 2 ? enumEndCapStyles + 1 : GEOSBUF_CAP_ROUND;
    double mitre = 5;
    if (quadrantSegments < 0) {
        join = GEOSBUF_JOIN_MITRE;
        mitre = -(double)quadrantSegments;
        quadrantSegments = 8;
    }
    GEOSGeometry *r = GEOSBufferWithStyle_r(h, a, distance, quadrantSegments ? quadrantSegments : 8, cap, join, mitre);
    int t = from_geos(h, r, result);
    if (resultType)
        *resultType = t;
    GEOSGeom_destroy_r(h, a);
    if (r) GEOSGeom_destroy_r(h, r);
    pthread_mutex_unlock(&g_lock);
}

/* Smallest convex polygon holding the subject; a line or a point when it is degenerate. */
void GPCConvexHull(int subjectType, gpc_geometry *subject, int *resultType, gpc_geometry *result)
{
    GEOSContextHandle_t h = geos();
    GEOSGeometry *a = to_geos(h, subjectType, subject), *r = GEOSConvexHull_r(h, a);
    int t = from_geos(h, r, result);
    if (resultType)
        *resultType = t;
    GEOSGeom_destroy_r(h, a);
    if (r) GEOSGeom_destroy_r(h, r);
    pthread_mutex_unlock(&g_lock);
}

/* Triangulates the polygon subject (holes respected); each result part is one triangle strip
 * (three vertices, counter-clockwise) for the renderer's GL_TRIANGLE_STRIP. */
void GPCTristripGeometry(gpc_geometry *subject, gpc_geometry *result)
{
    GEOSContextHandle_t h = geos();
    GEOSGeometry *a = to_geos(h, GT_POLYGON, subject), *t = GEOSConstrainedDelaunayTriangulation_r(h, a);
    int n = t ? GEOSGetNumGeometries_r(h, t) : 0, k = 0;
    memset(result, 0, sizeof(*result));
    if (n > 0) {
        result->vertex = malloc(sizeof(gpc_vertex) * 3 * n);
        result->index_parts = malloc(sizeof(int) * n);
        for (int i = 0; i < n; i++) {
            const GEOSCoordSequence *s = GEOSGeom_getCoordSeq_r(h, GEOSGetExteriorRing_r(h, GEOSGetGeometryN_r(h, t, i)));
            gpc_vertex *v = result->vertex + 3 * k;
            for (int j = 0; j < 3; j++) {
                GEOSCoordSeq_getXYZ_r(h, s, j, &v[j].x, &v[j].y, &v[j].z);
                if (v[j].z != v[j].z)
                    v[j].z = 0;
            }
            double cross = (v[1].x - v[0].x) * (v[2].y - v[0].y) - (v[1].y - v[0].y) * (v[2].x - v[0].x);
            if (cross == 0)
                continue;
            if (cross < 0) { /* make it counter-clockwise */
                gpc_vertex tmp = v[1];
                v[1] = v[2];
                v[2] = tmp;
            }
            result->index_parts[k] = 3 * (k + 1);
            k++;
        }
        result->num_vertices = 3 * k;
        result->num_parts = k;
        if (k <= 1) {
            result->num_parts = 0;
            free(result->index_parts);
            result->index_parts = NULL;
        }
    }
    GEOSGeom_destroy_r(h, a);
    if (t) GEOSGeom_destroy_r(h, t);
    pthread_mutex_unlock(&g_lock);
}
