/*
 * TcMgrInteropHelper - MEM*: raw memory copies for the managed side (ClassHelper.Copy,
 * cShpFileIO).
 */
#include <string.h>

/* Copies memsize bytes from src + srcOffset to dest + destOffset (the ranges may overlap). */
void MEMCopy(char *dest, int destOffset, const char *src, int srcOffset, int memsize)
{
    if (dest && src && memsize > 0)
        memmove(dest + destOffset, src + srcOffset, (size_t)memsize);
}

/* Fills an array of iNumPoints tPoint3D {x, y, z}: x and y from pairs of doubles when
 * bTransferCoordsXY, z from an array of doubles when bTransferCoordsZ. */
void MEMTransferCoordArray(double *pDstPoints3D, int iNumPoints, int bTransferCoordsXY,
                           const double *pSrcPoints2D, int bTransferCoordsZ, const double *pSrcValuesZ)
{
    for (int i = 0; pDstPoints3D && i < iNumPoints; i++) {
        if (bTransferCoordsXY && pSrcPoints2D) {
            pDstPoints3D[3 * i] = pSrcPoints2D[2 * i];
            pDstPoints3D[3 * i + 1] = pSrcPoints2D[2 * i + 1];
        }
        if (bTransferCoordsZ && pSrcValuesZ)
            pDstPoints3D[3 * i + 2] = pSrcValuesZ[i];
    }
}
