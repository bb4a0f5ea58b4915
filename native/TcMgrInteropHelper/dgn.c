/*
 * TcMgrInteropHelper - DGN*: MicroStation DGN (v7) files for cDgnFileIO, handed on to the DGN
 * library inside GDAL (libgdal exports its C functions; its header is not installed, so the
 * structures used here are declared below as GDAL's dgnlib.h documents them).
 *
 * GDAL's own functions serve the entry points that share their name and arguments: DGNOpen,
 * DGNCreate, DGNClose, DGNGetExtents, DGNGetDimension, DGNGotoElement, DGNFreeElement,
 * DGNUpdateElemCore, DGNCreateMultiPointElem and DGNAddRawAttrLink are found by the loader in
 * libgdal, a dependency of this library. This file adds the rest.
 *
 * A record (cDgnFileIO "fpos") is the element number of a top-level element: a simple element,
 * or the header of a complex chain/shape or cell together with its components. Coordinates are
 * in master units, as GDAL reads and writes them.
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <stdlib.h>
#include <string.h>
#include <sys/types.h>

typedef void *DGNHandle;
typedef struct { double x, y, z; } DGNPoint;
typedef struct { unsigned char level, type, stype, flags; unsigned long long offset; } DGNElementInfo;
typedef struct {
    int offset, size, element_id, stype, level, type, complex, deleted;
    int graphic_group, properties, color, weight, style;
    int attr_bytes;
    unsigned char *attr_data;
    int raw_bytes;
    unsigned char *raw_data;
} DGNElemCore;
typedef struct { DGNElemCore core; int num_vertices; DGNPoint vertices[1]; } DGNElemMultiPoint;
typedef struct {
    DGNElemCore core;
    DGNPoint origin;
    double primary_axis, secondary_axis, rotation;
    int quat[4];
    double startang, sweepang;
} DGNElemArc;
typedef struct {
    DGNElemCore core;
    int font_id, justification;
    double length_mult, height_mult, rotation;
    DGNPoint origin;
    char string[1];
} DGNElemText;
typedef struct { DGNElemCore core; int totlength, numelems, surftype, boundelms; } DGNElemComplexHeader;
typedef struct {
    DGNElemCore core;
    int totlength;
    char name[7];
    unsigned short cclass, levels[4];
    DGNPoint rnglow, rnghigh;
    double trans[9];
    DGNPoint origin;
    double xscale, yscale, rotation;
} DGNElemCellHeader;
typedef struct {
    DGNElemCore core;
    int dimension;
    double origin_x, origin_y, origin_z;
    long uor_per_subunit;
    char sub_units[3];
    long subunits_per_master;
    char master_units[3];
} DGNElemTCB; /* leading part only: never allocated here */

enum { DGNST_MULTIPOINT = 2, DGNST_TCB = 4, DGNST_ARC = 5, DGNST_TEXT = 6, DGNST_COMPLEX_HEADER = 7, DGNST_CELL_HEADER = 8 };
enum { DGNT_CELL_HEADER = 2, DGNT_LINE = 3, DGNT_LINE_STRING = 4, DGNT_GROUP_DATA = 5, DGNT_SHAPE = 6,
       DGNT_TEXT_NODE = 7, DGNT_DIGITIZER_SETUP = 8, DGNT_CURVE = 11, DGNT_COMPLEX_CHAIN_HEADER = 12, DGNT_COMPLEX_SHAPE_HEADER = 14,
       DGNT_ELLIPSE = 15, DGNT_ARC = 16, DGNT_TEXT = 17, DGNT_3DSURFACE_HEADER = 18, DGNT_3DSOLID_HEADER = 19,
       DGNT_SHARED_CELL_DEFN = 34, DGNT_TAG_VALUE = 37, DGNT_APPLICATION_ELEM = 66,
       DGNT_GROUP_HOLE = 99 /* cDgnFileIO: an unnamed cell of shapes, a polygon with holes */ };
#define DGNEIF_DELETED 0x01
#define DGNO_CAPTURE_RAW_DATA 0x01
#define DGNPF_HOLE 0x8000

/* GDAL's DGN library */
void DGNSetOptions(DGNHandle, int);
const DGNElementInfo *DGNGetElementIndex(DGNHandle, int *);
int DGNGetDimension(DGNHandle);
DGNElemCore *DGNReadElement(DGNHandle);
void DGNFreeElement(DGNHandle, DGNElemCore *);
int DGNGotoElement(DGNHandle, int);
int DGNLookupColor(DGNHandle, int, int *, int *, int *);
int DGNGetElementExtents(DGNHandle, DGNElemCore *, DGNPoint *, DGNPoint *);
int DGNStrokeArc(DGNHandle, DGNElemArc *, int, DGNPoint *);
int DGNElemTypeHasDispHdr(int);
int DGNWriteElement(DGNHandle, DGNElemCore *);
int DGNUpdateElemCore(DGNHandle, DGNElemCore *, int, int, int, int, int);
int DGNUpdateElemCoreExtended(DGNHandle, DGNElemCore *);
DGNElemCore *DGNCreateArcElem(DGNHandle, int, double, double, double, double, double, double, double, double, int *);
DGNElemCore *DGNCreateTextElem(DGNHandle, const char *, int, int, double, double, double, int *, double, double, double);
DGNElemCore *DGNCreateCellHeaderFromGroup(DGNHandle, const char *, short, short *, int, DGNElemCore **, DGNPoint *,
                                          double, double, double);

/* Reads the next element keeping its raw data (needed to rewrite it and to read its extents later). */
static DGNElemCore *read_next(DGNHandle h)
{
    DGNSetOptions(h, DGNO_CAPTURE_RAW_DATA);
    return DGNReadElement(h);
}

static DGNElemCore *read_at(DGNHandle h, int id)
{
    return DGNGotoElement(h, id) ? read_next(h) : NULL;
}

/* File offset just past the components of a complex header or cell (its own end otherwise). */
static unsigned long long group_end(const DGNElementInfo *ei, const DGNElemCore *e)
{
    int tot = 0;
    if (e->stype == DGNST_COMPLEX_HEADER)
        tot = ((const DGNElemComplexHeader *)e)->totlength;
    else if (e->stype == DGNST_CELL_HEADER)
        tot = ((const DGNElemCellHeader *)e)->totlength;
    return ei->offset + (tot > 0 ? 38 + 2ULL * tot : (unsigned long long)e->size);
}

/* Element numbers of the records: top-level, not deleted, graphic elements. Returns the count. */
static int records(DGNHandle h, int *ids)
{
    int n = 0, count = 0;
    const DGNElementInfo *ei = DGNGetElementIndex(h, &n);
    for (int i = 0; ei && i < n; i++) {
        int t = ei[i].type;
        if ((ei[i].flags & DGNEIF_DELETED) || !DGNElemTypeHasDispHdr(t) || t == DGNT_GROUP_DATA ||
            t == DGNT_DIGITIZER_SETUP || t == DGNT_SHARED_CELL_DEFN || t == DGNT_TAG_VALUE || t == DGNT_APPLICATION_ELEM)
            continue; /* header and non-graphic elements */
        if (ids)
            ids[count] = i;
        count++;
        if (t == DGNT_CELL_HEADER || t == DGNT_COMPLEX_CHAIN_HEADER || t == DGNT_COMPLEX_SHAPE_HEADER ||
            t == DGNT_TEXT_NODE || t == DGNT_3DSURFACE_HEADER || t == DGNT_3DSOLID_HEADER) {
            DGNElemCore *e = read_at(h, i);
            unsigned long long end = e ? group_end(&ei[i], e) : 0;
            if (e)
                DGNFreeElement(h, e);
            while (i + 1 < n && ei[i + 1].offset < end) /* skip the components */
                i++;
        }
    }
    return count;
}

int DGNGetElementCount(DGNHandle hDGN) { return hDGN ? records(hDGN, NULL) : 0; }

int DGNGetIposArray(DGNHandle hDGN, int *pIposArray) { return hDGN ? records(hDGN, pIposArray) : 0; }

DGNElemCore *DGNReadElement2(DGNHandle hDGN) { return read_next(hDGN); }

/* Same element as DGNReadElement2: components are read when the geometry is asked for. */
DGNElemCore *DGNReadElementHeader(DGNHandle hDGN) { return read_next(hDGN); }

int DGNWriteElement2(DGNHandle hDGN, DGNElemCore *psElement)
{
    return DGNWriteElement(hDGN, psElement) ? psElement->element_id : -1;
}

/* Marks a record deleted (with its components); nonzero on success. */
int DGNDeleteElement2(DGNHandle hDGN, int element_id)
{
    int n = 0, ok;
    const DGNElementInfo *ei = DGNGetElementIndex(hDGN, &n);
    DGNElemCore *e = element_id >= 0 && element_id < n ? read_at(hDGN, element_id) : NULL;
    if (!e)
        return 0;
    unsigned long long end = group_end(&ei[element_id], e);
    for (int i = element_id;;) {
        e->deleted = 1;
        ok = DGNUpdateElemCoreExtended(hDGN, e) && DGNWriteElement(hDGN, e);
        DGNFreeElement(hDGN, e);
        if (!ok || ++i >= n || ei[i].offset >= end || !(e = read_at(hDGN, i)))
            break;
    }
    return ok;
}

/* ---- geometry ---- */

typedef struct { DGNPoint *p; int n, cap; int *ix; int parts, pcap; } pts_t;

/* Start of the current (last) part. */
static int cur_start(const pts_t *b) { return b->parts > 1 ? b->ix[b->parts - 2] : 0; }

static void new_part(pts_t *b)
{
    if (b->parts > 0 && b->ix[b->parts - 1] == cur_start(b))
        return; /* the current part is still empty */
    if (b->parts == b->pcap)
        b->ix = realloc(b->ix, sizeof(int) * (b->pcap = b->pcap * 2 + 4));
    b->ix[b->parts++] = b->n;
}

/* Adds a point to the current part, dropping the repeat where chain members meet. */
static void add_point(pts_t *b, DGNPoint q, int join)
{
    DGNPoint *l = b->n > cur_start(b) ? &b->p[b->n - 1] : NULL;
    if (join && l && l->x == q.x && l->y == q.y && l->z == q.z)
        return;
    if (b->n == b->cap)
        b->p = realloc(b->p, sizeof(DGNPoint) * (b->cap = b->cap * 2 + 16));
    b->p[b->n++] = q;
    b->ix[b->parts - 1] = b->n;
}

/* Points of one simple element: vertices, a stroked arc, or the origin of a text or cell. */
static void add_elem(DGNHandle h, DGNElemCore *e, pts_t *b)
{
    int join = b->n > cur_start(b);
    switch (e->stype) {
    case DGNST_MULTIPOINT: {
        DGNElemMultiPoint *m = (DGNElemMultiPoint *)e;
        for (int i = 0; i < m->num_vertices; i++)
            add_point(b, m->vertices[i], join || i > 0);
        break;
    }
    case DGNST_ARC: {
        DGNElemArc *a = (DGNElemArc *)e;
        double sweep = a->sweepang < 0 ? -a->sweepang : a->sweepang;
        int n = (int)(sweep / 4) + 2; /* a vertex every 4 degrees */
        DGNPoint *s = malloc(sizeof(DGNPoint) * n);
        DGNStrokeArc(h, a, n, s);
        for (int i = 0; i < n; i++)
            add_point(b, s[i], join || i > 0);
        free(s);
        break;
    }
    case DGNST_TEXT:
        add_point(b, ((DGNElemText *)e)->origin, 0);
        break;
    case DGNST_CELL_HEADER:
        add_point(b, ((DGNElemCellHeader *)e)->origin, 0);
        break;
    default: { /* shared cells and the like: the middle of their range */
        DGNPoint lo, hi;
        if (DGNGetElementExtents(h, e, &lo, &hi))
            add_point(b, (DGNPoint){(lo.x + hi.x) / 2, (lo.y + hi.y) / 2, (lo.z + hi.z) / 2}, 0);
    }
    }
}

static int closed_type(int t) { return t == DGNT_SHAPE || t == DGNT_COMPLEX_SHAPE_HEADER || t == DGNT_ELLIPSE; }

/* Builds the geometry of a record into b and returns the type the record stands for. */
static int build(DGNHandle h, DGNElemCore *e, pts_t *b)
{
    int n = 0, type = e->type;
    const DGNElementInfo *ei = DGNGetElementIndex(h, &n);
    new_part(b);
    if (e->stype == DGNST_COMPLEX_HEADER || e->stype == DGNST_CELL_HEADER) {
        /* components follow the header up to the end of its group; in a cell each member
         * (a simple element, or a complex header with its own components) is one part */
        unsigned long long end = group_end(&ei[e->element_id], e), sub_end = 0;
        int cell = e->stype == DGNST_CELL_HEADER, closed = 1, lines = 1, members = 0;
        for (int i = e->element_id + 1; i < n && ei[i].offset < end; i++) {
            DGNElemCore *c = read_at(h, i);
            if (!c)
                break;
            if (cell && ei[i].offset >= sub_end) {
                new_part(b);
                members++;
                closed = closed && closed_type(c->type);
                lines = lines && (c->stype == DGNST_MULTIPOINT || c->stype == DGNST_ARC || c->type == DGNT_COMPLEX_CHAIN_HEADER);
                sub_end = group_end(&ei[i], c);
            }
            if (c->stype != DGNST_COMPLEX_HEADER)
                add_elem(h, c, b);
            DGNFreeElement(h, c);
        }
        if (cell) {
            const char *nm = ((DGNElemCellHeader *)e)->name;
            while (*nm == ' ')
                nm++;
            if (!*nm && members > 0 && (closed || lines))
                type = closed ? DGNT_GROUP_HOLE : DGNT_COMPLEX_CHAIN_HEADER;
            else { /* a symbol: its origin */
                b->n = 0;
                b->parts = 0;
                new_part(b);
                add_elem(h, e, b);
            }
        }
    } else {
        add_elem(h, e, b);
        if (type == DGNT_LINE && b->n == 2 && !memcmp(&b->p[0], &b->p[1], sizeof(DGNPoint)))
            b->n = b->ix[0] = 1; /* a point written as a line to itself */
    }
    if (b->parts > 0 && b->ix[b->parts - 1] == cur_start(b))
        b->parts--; /* drop an empty last part */
    return type;
}

/* DGN type of the record, its number of points and of parts (0 for a single part). */
int DGNGetElementDef(DGNHandle hDGN, DGNElemCore *psElement, int *pElemType, int *pNumPoints, int *pNumParts)
{
    pts_t b = {0};
    if (!hDGN || !psElement)
        return 0;
    *pElemType = build(hDGN, psElement, &b);
    *pNumPoints = b.n;
    *pNumParts = b.parts > 1 ? b.parts : 0;
    free(b.p);
    free(b.ix);
    return 1;
}

/* x, y, z of every point into pPoints and, with several parts, the end of each part into
 * pIxParts. Returns the number of points. */
int DGNGetElementGeometry(DGNHandle hDGN, DGNElemCore *psElement, double *pPoints, int *pIxParts)
{
    pts_t b = {0};
    if (!hDGN || !psElement || !pPoints)
        return 0;
    build(hDGN, psElement, &b);
    memcpy(pPoints, b.p, sizeof(DGNPoint) * b.n);
    if (pIxParts && b.parts > 1)
        memcpy(pIxParts, b.ix, sizeof(int) * b.parts);
    free(b.p);
    free(b.ix);
    return b.n;
}

/* Range of the record: x, y, z low then x, y, z high. Cells carry no range GDAL reads: theirs
 * is taken from their geometry. */
int DGNReadElementExtents(DGNHandle hDGN, DGNElemCore *psElement, double *pExtents)
{
    DGNPoint lo, hi;
    pts_t b = {0};
    if (!psElement)
        return 0;
    if (!DGNGetElementExtents(hDGN, psElement, &lo, &hi)) {
        build(hDGN, psElement, &b);
        for (int i = 0; i < b.n; i++) {
            DGNPoint q = b.p[i];
            if (i == 0)
                lo = hi = q;
            lo.x = q.x < lo.x ? q.x : lo.x; lo.y = q.y < lo.y ? q.y : lo.y; lo.z = q.z < lo.z ? q.z : lo.z;
            hi.x = q.x > hi.x ? q.x : hi.x; hi.y = q.y > hi.y ? q.y : hi.y; hi.z = q.z > hi.z ? q.z : hi.z;
        }
        free(b.p);
        free(b.ix);
        if (b.n == 0)
            return 0;
    }
    double v[6] = {lo.x, lo.y, lo.z, hi.x, hi.y, hi.z};
    memcpy(pExtents, v, sizeof v);
    return 1;
}

/* ---- attribute linkages ---- */

static int word(const DGNElemCore *e, int i) { return e->attr_data[2 * i] | e->attr_data[2 * i + 1] << 8; }

/* First database link of the element on the feature table 2 (features) or on any other table
 * (objects): user-data links "0x1007, type, 0x0F81, table, value low, value high, 0, 0" and
 * DMRS links "0, table, mslink low, mslink high byte | 0x100". */
static int find_link(const DGNElemCore *e, int features, int *table, int *value)
{
    int nw = e && e->attr_data ? e->attr_bytes / 2 : 0;
    for (int i = 0; i < nw;) {
        int w = word(e, i), len = w & 0x1000 ? (w & 0xff) + 1 : 4, t = -1, v = 0;
        if ((w & 0x1000) && len >= 6 && i + 5 < nw && word(e, i + 2) == 0x0F81) {
            t = word(e, i + 3);
            v = word(e, i + 4) | word(e, i + 5) << 16;
        } else if (!(w & 0x1000) && i + 3 < nw && (word(e, i + 1) || word(e, i + 2))) {
            t = word(e, i + 1);
            v = word(e, i + 2) | (word(e, i + 3) & 0xff) << 16;
        }
        if (t >= 0 && (features ? t == 2 : t != 2)) {
            *table = t;
            *value = v;
            return 1;
        }
        i += len;
    }
    return 0;
}

int DGNReadElementFeature(DGNHandle hDGN, DGNElemCore *psElement)
{
    int t, v;
    return find_link(psElement, 1, &t, &v) ? v : -9999;
}

int DGNReadElementMslink(DGNHandle hDGN, DGNElemCore *psElement)
{
    int t, v;
    return find_link(psElement, 0, &t, &v) ? v : 0;
}

int DGNReadElementMstable(DGNHandle hDGN, DGNElemCore *psElement)
{
    int t, v;
    return find_link(psElement, 0, &t, &v) ? t : -9999;
}

/* The linkage area as 16-bit words. */
int DGNReadElementAttrCount(DGNHandle hDGN, DGNElemCore *psElement)
{
    return psElement && psElement->attr_data ? psElement->attr_bytes / 2 : 0;
}

int DGNReadElementAttributes2(DGNHandle hDGN, DGNElemCore *psElement, int *pAttributes)
{
    int n = DGNReadElementAttrCount(hDGN, psElement);
    for (int i = 0; i < n; i++)
        pAttributes[i] = word(psElement, i);
    return n;
}

/* ---- element properties ---- */

int DGNGetElementFpos(DGNElemCore *psElement) { return psElement ? psElement->element_id : -1; }
int DGNGetElementLevel(DGNHandle hDGN, DGNElemCore *psElement) { return psElement ? psElement->level : 0; }
int DGNGetElementColor(DGNHandle hDGN, DGNElemCore *psElement) { return psElement ? psElement->color : 0; }
int DGNGetElementStyle(DGNHandle hDGN, DGNElemCore *psElement) { return psElement ? psElement->style : 0; }
int DGNGetElementWeight(DGNHandle hDGN, DGNElemCore *psElement) { return psElement ? psElement->weight : 0; }

static DGNElemText *text(DGNElemCore *e) { return e && e->stype == DGNST_TEXT ? (DGNElemText *)e : NULL; }
static DGNElemCellHeader *cell(DGNElemCore *e) { return e && e->stype == DGNST_CELL_HEADER ? (DGNElemCellHeader *)e : NULL; }

int DGNGetElementFontID(DGNElemCore *psElement) { return text(psElement) ? text(psElement)->font_id : 0; }
int DGNGetElementJustification(DGNElemCore *psElement) { return text(psElement) ? text(psElement)->justification : 0; }
double DGNGetElementHeight(DGNElemCore *psElement) { return text(psElement) ? text(psElement)->height_mult : 0; }

/* Rotation in degrees, counter-clockwise: of texts, cells and arcs. */
double DGNGetElementRotation(DGNElemCore *psElement)
{
    if (text(psElement))
        return text(psElement)->rotation;
    if (cell(psElement))
        return cell(psElement)->rotation;
    return psElement && psElement->stype == DGNST_ARC ? ((DGNElemArc *)psElement)->rotation : 0;
}

int DGNGetElementCellScale(DGNElemCore *psElement, double *pXscale, double *pYscale)
{
    if (!cell(psElement))
        return 0;
    *pXscale = cell(psElement)->xscale;
    *pYscale = cell(psElement)->yscale;
    return 1;
}

/* The strings live in the element: "" for elements without one. */
const char *DGNGetElementCellName(DGNElemCore *psElement) { return cell(psElement) ? cell(psElement)->name : ""; }
const char *DGNGetElementText(DGNElemCore *psElement) { return text(psElement) ? text(psElement)->string : ""; }

/* ---- file header: origin, precision, colours ---- */

static DGNElemTCB *tcb(DGNHandle h) /* the first element */
{
    DGNElemCore *e = h ? read_at(h, 0) : NULL;
    if (e && e->stype != DGNST_TCB) {
        DGNFreeElement(h, e);
        e = NULL;
    }
    return (DGNElemTCB *)e;
}

/* Origin of the design plane in master units. */
int DGNGetOrigin(DGNHandle hDGN, double *pOrigin)
{
    DGNElemTCB *t = tcb(hDGN);
    if (!t)
        return 0;
    pOrigin[0] = t->origin_x;
    pOrigin[1] = t->origin_y;
    pOrigin[2] = t->origin_z;
    DGNFreeElement(hDGN, &t->core);
    return 1;
}

/* Units of resolution per master unit. */
double DGNGetPrecision(DGNHandle hDGN)
{
    DGNElemTCB *t = tcb(hDGN);
    if (!t)
        return 0;
    double p = (double)t->uor_per_subunit * t->subunits_per_master;
    DGNFreeElement(hDGN, &t->core);
    return p;
}

/* Reading the file's colour table (a group data element on level 1 among the header elements)
 * makes GDAL use it; without one the standard MicroStation colours apply. */
static void load_colors(DGNHandle h)
{
    int n = 0;
    const DGNElementInfo *ei = DGNGetElementIndex(h, &n);
    for (int i = 0; ei && i < n; i++) {
        if (ei[i].type == DGNT_GROUP_DATA && ei[i].level == 1 && !(ei[i].flags & DGNEIF_DELETED)) {
            DGNElemCore *e = read_at(h, i);
            if (e)
                DGNFreeElement(h, e);
            return;
        }
        if (ei[i].type >= DGNT_CELL_HEADER && ei[i].type <= DGNT_TEXT && ei[i].type != DGNT_GROUP_DATA &&
            ei[i].type != DGNT_DIGITIZER_SETUP && ei[i].type != 9 && ei[i].type != 10)
            return; /* graphics begin: no colour table in the header */
    }
}

static int rgb(DGNHandle h, int index) /* 0x00BBGGRR, as ClassHelper.RgbToArgb reads it */
{
    int r = 0, g = 0, b = 0;
    DGNLookupColor(h, index, &r, &g, &b);
    return r | g << 8 | b << 16;
}

int DGNGetColorRGB(DGNHandle hDGN, int index_color)
{
    if (!hDGN)
        return 0;
    load_colors(hDGN);
    return rgb(hDGN, index_color);
}

/* The 256 colours of the file; returns how many. */
int DGNGetColorPaletteRGB(DGNHandle hDGN, int *colors)
{
    if (!hDGN)
        return 0;
    load_colors(hDGN);
    for (int i = 0; i < 256; i++)
        colors[i] = rgb(hDGN, i);
    return 256;
}

/* ---- element creation ---- */

/* Text of height dHeight (square characters), rotation in degrees. */
DGNElemCore *DGNCreateTextElem2(DGNHandle hDGN, const char *sText, int iFontID, int eJustification, double dHeight,
                                double dRotation, double dOriginX, double dOriginY, double dOriginZ)
{
    return DGNCreateTextElem(hDGN, sText, iFontID, eJustification, dHeight, dHeight, dRotation, NULL,
                             dOriginX, dOriginY, dOriginZ);
}

/* Arc (DGNT_ARC) or whole ellipse (DGNT_ELLIPSE); angles in degrees. */
DGNElemCore *DGNCreateArcElem2(DGNHandle hDGN, int nType, double dOriginX, double dOriginY, double dOriginZ,
                               double dPrimaryAxis, double dSecondaryAxis, double dStartAngle, double dSweepAngle,
                               double dRotation)
{
    return DGNCreateArcElem(hDGN, nType, dOriginX, dOriginY, dOriginZ, dPrimaryAxis, dSecondaryAxis, dStartAngle,
                            dSweepAngle, dRotation, NULL);
}

/* Complex chain/shape header over its members; nSurfType carries the header's property flags
 * (DGNPF_HOLE marks a hole of a grouped polygon). GDAL's function of this name takes no such
 * argument: it is called through libgdal's own handle. */
DGNElemCore *DGNCreateComplexHeaderFromGroup(DGNHandle hDGN, int eGeometryType, int nSurfType, int iNumElements,
                                             DGNElemCore **psElements)
{
    static DGNElemCore *(*gdal)(DGNHandle, int, int, DGNElemCore **);
    if (!gdal) {
        Dl_info info;
        void *lib = dladdr((void *)DGNReadElement, &info) ? dlopen(info.dli_fname, RTLD_NOW | RTLD_NOLOAD) : NULL;
        gdal = lib ? (DGNElemCore * (*)(DGNHandle, int, int, DGNElemCore **)) dlsym(lib, "DGNCreateComplexHeaderFromGroup") : NULL;
        if (!gdal)
            return NULL;
    }
    DGNElemCore *e = gdal(hDGN, eGeometryType, iNumElements, psElements);
    if (e && nSurfType) {
        e->properties |= nSurfType & 0xffff;
        DGNUpdateElemCoreExtended(hDGN, e);
    }
    return e;
}

/* Cell header over a group of elements (a symbol: its text; or the parts of a polygon or line).
 * The cell origin is the text's origin for a symbol, else the middle of the group's range. */
DGNElemCore *DGNCreateComplexCellFromGroup(DGNHandle hDGN, const char *sHeaderName, int mainElementLevel,
                                           double dScaleX, double dScaleY, double dRotation, int iNumElements,
                                           DGNElemCore **psElements)
{
    DGNPoint org = {0, 0, 0}, lo, hi, l2, h2;
    if (iNumElements < 1 || !psElements)
        return NULL;
    if (text(psElements[0]))
        org = text(psElements[0])->origin;
    else if (DGNGetElementExtents(hDGN, psElements[0], &lo, &hi)) {
        for (int i = 1; i < iNumElements; i++)
            if (DGNGetElementExtents(hDGN, psElements[i], &l2, &h2)) {
                lo.x = l2.x < lo.x ? l2.x : lo.x; lo.y = l2.y < lo.y ? l2.y : lo.y; lo.z = l2.z < lo.z ? l2.z : lo.z;
                hi.x = h2.x > hi.x ? h2.x : hi.x; hi.y = h2.y > hi.y ? h2.y : hi.y; hi.z = h2.z > hi.z ? h2.z : hi.z;
            }
        org = (DGNPoint){(lo.x + hi.x) / 2, (lo.y + hi.y) / 2, (lo.z + hi.z) / 2};
    }
    DGNElemCore *e = DGNCreateCellHeaderFromGroup(hDGN, sHeaderName ? sHeaderName : "", 0, NULL, iNumElements,
                                                  psElements, &org, dScaleX, dScaleY, dRotation);
    if (e)
        DGNUpdateElemCore(hDGN, e, mainElementLevel, e->graphic_group, e->color, e->weight, e->style);
    return e;
}
