/*
 * Models a view volume as six planes, each stored as a row a, b, c, d, and tests whether points,
 * spheres and boxes fall inside it or touch it. The planes are set in one of four ways: from a
 * camera position and angles, from plane objects, from a raw 6x4 array, or by extraction from a
 * combined modelview and projection matrix. Every path except the two frustum-copy ones then calls
 * UpdateExtentFromPlanes. That call intersects triples of planes into eight corner points and
 * takes their axis-aligned box, which the box tests use as a quick first rejection. Translate and
 * Scale move planes, corners and box together in place, without solving the corners again.
 */
using System;

namespace LORVETEC.Graphics.GeomEngine {

[Serializable]
internal class cFrustum : IGorgObject {
    /// <summary>
    /// Row indices into mpc_fltPlanes; the same numbers order the array returned by GetBoundPlanes
    /// and the cPlane array given to Copy.
    /// </summary>
    private const int RIGHT = 0;
    private const int LEFT = 1;
    private const int BOTTOM = 2;
    private const int TOP = 3;
    private const int BACK = 4;
    private const int FRONT = 5;
    
    /// <summary>
    /// Column indices within one plane row: a, b and c are the normal, d is the constant term.
    /// </summary>
    private const int _A_ = 0;
    private const int _B_ = 1;
    private const int _C_ = 2;
    private const int _D_ = 3;
    
    /// <summary>
    /// Six rows of a, b, c, d. cPlane stores the same plane with Distance = -d, so every conversion
    /// below flips the sign of the last column.
    /// </summary>
    internal double[,] mpc_fltPlanes;
    /// <summary>
    /// Axis-aligned box around the eight corners; UpdateExtentFromPlanes rebuilds it, and Translate
    /// and Scale shift or scale it.
    /// </summary>
    internal cExtent m_oExtent;
    /// <summary>
    /// Eight corners. Bit 0 of the index picks right over left, bit 1 top over bottom, and bit 2
    /// front over back, as UpdateBoundingPoints sets them.
    /// </summary>
    internal tPoint3D[] m_oBdPoints;

    /// <summary>
    /// Allocates the arrays that each Copy overload writes into in place; tPoint3D is a value type,
    /// so the corners start as default values.
    /// </summary>
    public cFrustum() {
        mpc_fltPlanes = new double[6, 4];
        m_oExtent = new cExtent();
        m_oBdPoints = new tPoint3D[8];
    }

    /// <summary>
    /// Allocates first because Copy only fills existing storage; the source must already hold
    /// consistent planes, corners and extent.
    /// </summary>
    public cFrustum(cFrustum oFrustum) {
        mpc_fltPlanes = new double[6, 4];
        m_oExtent = new cExtent();
        m_oBdPoints = new tPoint3D[8];
        Copy(oFrustum);
    }

    /// <summary>
    /// Builds the planes from a camera; see the Copy overload with the same parameters.
    /// </summary>
    public cFrustum(tPoint3D oEyePos, tPoint3D oLookAt, tPoint3D oUpVector, double dNear, double dFar, double dFOV) {
        mpc_fltPlanes = new double[6, 4];
        m_oExtent = new cExtent();
        m_oBdPoints = new tPoint3D[8];
        Copy(oEyePos, oLookAt, oUpVector, dNear, dFar, dFOV);
    }

    /// <summary>
    /// Expects at least six planes in RIGHT, LEFT, BOTTOM, TOP, BACK, FRONT order.
    /// </summary>
    public cFrustum(cPlane[] pFrustumPlanes) {
        mpc_fltPlanes = new double[6, 4];
        m_oExtent = new cExtent();
        m_oBdPoints = new tPoint3D[8];
        Copy(pFrustumPlanes);
    }

    /// <summary>
    /// pFrustumPlanes must be at least 6 by 4, with the same row order and sign convention as
    /// mpc_fltPlanes.
    /// </summary>
    public cFrustum(double[,] pFrustumPlanes) {
        mpc_fltPlanes = new double[6, 4];
        m_oExtent = new cExtent();
        m_oBdPoints = new tPoint3D[8];

        for (int i = 0; i < 6; i += 1)
            for (int j = 0; j < 4; j += 1)
                mpc_fltPlanes[i, j] = pFrustumPlanes[i, j];

        // Derives corners and box from the new planes; without this call the corners would remain
        // default values.
        UpdateExtentFromPlanes();
    }

    /// <summary>
    /// Copies planes and corners value by value and has the existing extent object copy the source
    /// box, so this frustum keeps its own extent reference. Nothing is recomputed, so the source
    /// must already be consistent.
    /// </summary>
    public void Copy(cFrustum oSrcFrustum) {
        for (int i = 0; i < 6; i += 1)
            for (int j = 0; j < 4; j += 1)
                mpc_fltPlanes[i, j] = oSrcFrustum.mpc_fltPlanes[i, j];

        for (int i = 0; i < 8; i += 1) {
            m_oBdPoints[i].x = oSrcFrustum.m_oBdPoints[i].x;
            m_oBdPoints[i].y = oSrcFrustum.m_oBdPoints[i].y;
            m_oBdPoints[i].z = oSrcFrustum.m_oBdPoints[i].z;
        }

        m_oExtent.Copy(oSrcFrustum.m_oExtent);
    }

    /// <summary>
    /// Each cPlane gives its normal as a, b, c and its negated Distance as d, then corners and box
    /// are solved from the planes. Index i of the source maps to the same side constant.
    /// </summary>
    public void Copy(cPlane[] pSrcPlanes) {
        for (int i = 0; i < 6; i += 1) {
            mpc_fltPlanes[i, 0] = pSrcPlanes[i].Normal.x;
            mpc_fltPlanes[i, 1] = pSrcPlanes[i].Normal.y;
            mpc_fltPlanes[i, 2] = pSrcPlanes[i].Normal.z;
            mpc_fltPlanes[i, 3] = -pSrcPlanes[i].Distance;
        }

        UpdateExtentFromPlanes();
    }

    /// <summary>
    /// Places each side plane through the point dNear along oLookAt from the eye. Each side normal
    /// is oLookAt turned by (FOV - pi)/2 or by its negative. With FOV = pi/2 the turn is pi/4, so
    /// the normals of opposite sides sit pi/2 apart. dFOV is in radians, since it is combined with
    /// Math.PI.
    /// </summary>
    public void Copy(tPoint3D oEyePos, tPoint3D oLookAt, tPoint3D oUpVector, double dNear, double dFar, double dFOV) {
        tPoint3D tNormal;

        // Axis for turning the view direction up or down to make the top and bottom planes; left
        // and right turn about oUpVector instead.
        tPoint3D tCoPlanar = oLookAt ^ oUpVector;
        cMatrix44 matrix = new cMatrix44();
        
        // Points on the front and back planes. The four side planes and the front plane all use
        // the near point.
        tPoint3D ptOnPlane_N = oEyePos + oLookAt.ToLength(dNear);
        tPoint3D ptOnPlane_F = oEyePos + oLookAt.ToLength(dFar);

        //
        // Left plane
        //

        matrix.Identity();
        // Left and right use opposite angles about oUpVector, as do top and bottom about
        // tCoPlanar. Which side each sign faces depends on cMatrix44.Rotate.
        matrix.Rotate((dFOV - Math.PI) / 2.0, oUpVector);
        tNormal = matrix.Transform(oLookAt);
        // Normalizing keeps a, b, c at unit length, so the plane value is a distance, which the
        // radius tests need.
        tNormal.Normalize();

        mpc_fltPlanes[LEFT, 0] = tNormal.x;
        mpc_fltPlanes[LEFT, 1] = tNormal.y;
        mpc_fltPlanes[LEFT, 2] = tNormal.z;
        // The constant term is minus the % product of the near point and the unit normal.
        mpc_fltPlanes[LEFT, 3] = -(ptOnPlane_N % tNormal);

        //
        // Right plane
        //

        matrix.Identity();
        matrix.Rotate((-dFOV + Math.PI) / 2.0, oUpVector);
        tNormal = matrix.Transform(oLookAt);
        tNormal.Normalize();

        mpc_fltPlanes[RIGHT, 0] = tNormal.x;
        mpc_fltPlanes[RIGHT, 1] = tNormal.y;
        mpc_fltPlanes[RIGHT, 2] = tNormal.z;
        mpc_fltPlanes[RIGHT, 3] = -(ptOnPlane_N % tNormal);

        //
        // Top plane
        //

        matrix.Identity();
        matrix.Rotate((-dFOV + Math.PI) / 2.0, tCoPlanar);
        tNormal = matrix.Transform(oLookAt);
        tNormal.Normalize();

        mpc_fltPlanes[TOP, 0] = tNormal.x;
        mpc_fltPlanes[TOP, 1] = tNormal.y;
        mpc_fltPlanes[TOP, 2] = tNormal.z;
        mpc_fltPlanes[TOP, 3] = -(ptOnPlane_N % tNormal);

        //
        // Bottom plane
        //

        matrix.Identity();
        matrix.Rotate((dFOV - Math.PI) / 2.0, tCoPlanar);
        tNormal = matrix.Transform(oLookAt);
        tNormal.Normalize();

        mpc_fltPlanes[BOTTOM, 0] = tNormal.x;
        mpc_fltPlanes[BOTTOM, 1] = tNormal.y;
        mpc_fltPlanes[BOTTOM, 2] = tNormal.z;
        mpc_fltPlanes[BOTTOM, 3] = -(ptOnPlane_N % tNormal);

        //
        // Back plane
        //

        tNormal = oLookAt.Negative();
        tNormal.Normalize();

        mpc_fltPlanes[BACK, 0] = tNormal.x;
        mpc_fltPlanes[BACK, 1] = tNormal.y;
        mpc_fltPlanes[BACK, 2] = tNormal.z;
        mpc_fltPlanes[BACK, 3] = -(ptOnPlane_F % tNormal);

        //
        // Front plane
        //

        tNormal = oLookAt;
        tNormal.Normalize();

        mpc_fltPlanes[FRONT, 0] = tNormal.x;
        mpc_fltPlanes[FRONT, 1] = tNormal.y;
        mpc_fltPlanes[FRONT, 2] = tNormal.z;
        mpc_fltPlanes[FRONT, 3] = -(ptOnPlane_N % tNormal);

        // Corners and box are solved from the six planes just written.
        UpdateExtentFromPlanes();
    }

    /// <summary>
    /// Returns the stored object itself, so callers see later in-place updates;
    /// UpdateExtent(cFrustum) replaces it with a new object.
    /// </summary>
    public cExtent GetExtent() {
        return m_oExtent;
    }

    /// <summary>
    /// Averages the eight stored corners; 0.125 is 1/8. The result is only as current as
    /// m_oBdPoints.
    /// </summary>
    public tPoint3D GetCenterPoint() {
        int i;
        tPoint3D oCenter;

        oCenter = new tPoint3D();
        
        for (i = 0; i < 8; i += 1)
            oCenter += m_oBdPoints[i];

        oCenter.x = oCenter.x * 0.125;
        oCenter.y = oCenter.y * 0.125;
        oCenter.z = oCenter.z * 0.125;

        return oCenter;
    }

    /// <summary>
    /// Returns copies in a new array, so changes made by the caller do not reach this frustum.
    /// </summary>
    public tPoint3D[] GetBoundPoints() {
        tPoint3D[] pBdPoints = new tPoint3D[8];
        for (int i = 0; i < 8; i += 1) 
            pBdPoints[i] = m_oBdPoints[i];

        return pBdPoints;
    }

    /// <summary>
    /// Also fills, for each side, one corner lying on that plane. Right gets corner 7, left 6,
    /// bottom 5, index 3 (the value of _D_, equal to TOP) 6, back 2 and front 6. Each chosen corner
    /// carries that side's bit in its index, following the m_oBdPoints layout.
    /// </summary>
    public cPlane[] GetBoundPlanes(out tPoint3D[] pPtPlanes) {
        pPtPlanes = new tPoint3D[6];

        for (int i = 0; i < 6; i += 1) {
            switch (i) {
                case _D_:
                    pPtPlanes[i] = m_oBdPoints[6];
                    break;
                case LEFT:
                    pPtPlanes[i] = m_oBdPoints[6];
                    break;
                case BOTTOM:
                    pPtPlanes[i] = m_oBdPoints[5];
                    break;
                case RIGHT:
                    pPtPlanes[i] = m_oBdPoints[7];
                    break;
                case FRONT:
                    pPtPlanes[i] = m_oBdPoints[6];
                    break;
                case BACK:
                    pPtPlanes[i] = m_oBdPoints[2];
                    break;
            }
        }

        return GetBoundPlanes();
    }

    /// <summary>
    /// Builds new cPlane objects in side order with Distance = -d, the reverse of Copy(cPlane[]).
    /// </summary>
    public cPlane[] GetBoundPlanes() {
        cPlane[] pPlanes = new cPlane[6];
        for (int i = 0; i < 6; i += 1) {
            pPlanes[i] = new cPlane();
            pPlanes[i].Normal.x = mpc_fltPlanes[i, 0];
            pPlanes[i].Normal.y = mpc_fltPlanes[i, 1];
            pPlanes[i].Normal.z = mpc_fltPlanes[i, 2];
            pPlanes[i].Distance = -mpc_fltPlanes[i, 3];
        }

        return pPlanes;
    }

    /// <summary>
    /// index must be 0 to 5, otherwise the array access throws IndexOutOfRangeException.
    /// </summary>
    public cPlane GetBoundPlane(int index) {
        cPlane tPlane = new cPlane();

        tPlane.Normal.x = mpc_fltPlanes[index, 0];
        tPlane.Normal.y = mpc_fltPlanes[index, 1];
        tPlane.Normal.z = mpc_fltPlanes[index, 2];
        tPlane.Distance = -mpc_fltPlanes[index, 3];

        return tPlane;
    }

    /// <summary>
    /// Divides all four terms by the length of a, b, c, so that a*x + b*y + c*z + d equals the
    /// signed distance; the plane itself does not move. If a, b and c are all zero, 1.0 / 0 is
    /// infinity and the terms become infinite or NaN.
    /// </summary>
    private void NormalizePlane(int side) {
        double magnitude =  Math.Sqrt(  mpc_fltPlanes[side, 0] * mpc_fltPlanes[side, 0] + 
                                        mpc_fltPlanes[side, 1] * mpc_fltPlanes[side, 1] + 
                                        mpc_fltPlanes[side, 2] * mpc_fltPlanes[side, 2]);
        
        magnitude = 1.0 / magnitude;

        mpc_fltPlanes[side, 0] *= magnitude;
        mpc_fltPlanes[side, 1] *= magnitude;
        mpc_fltPlanes[side, 2] *= magnitude;
        mpc_fltPlanes[side, 3] *= magnitude;
    }

    /// <summary>
    /// Cofactor expansion along the first row of the matrix whose rows are x, y and z.
    /// </summary>
    private double get_determinant33(   double x1, double x2, double x3,
                                        double y1, double y2, double y3,
                                        double z1, double z2, double z3) {

        return  x1 * (y2 * z3 - y3 * z2) +
                x2 * (y3 * z1 - y1 * z3) +
                x3 * (y1 * z2 - y2 * z1);
    }

    //
    // Solves simutaneous linear equation
    //  - input:    x1*t1 + x2*t2 + x3*t3 = dk, k = 1,2,3
    //                y1    y2    y3          
    //                z1    z2    z3          
    //  - output:   point of intersection --> { t1, t2, t3 }
    //
    private tPoint3D get_xyz_equation33(double x1, double x2, double x3,
                                        double y1, double y2, double y3,
                                        double z1, double z2, double z3,
                                        double d1, double d2, double d3) {

        tPoint3D tPose;
        
        // Equation k reads xk*t1 + yk*t2 + zk*t3 = dk, so the equations are the columns of the x,
        // y, z rows. Cramer's rule then replaces a whole row with d, which works because a matrix
        // and its transpose have the same determinant.
        double denom = get_determinant33(x1, x2, x3, y1, y2, y3, z1, z2, z3);
        double t1,t2,t3;
            
        // A zero determinant means the three planes meet in no single point, for example when two
        // are parallel; the origin is returned instead.
        if (denom == 0.0) {
            tPose.x = tPose.y = tPose.z = 0;
        } else {
            // Example: planes x = 1, y = 2, z = 3 give rows x = (1,0,0), y = (0,1,0), z = (0,0,1)
            // and d = (1,2,3); denom is 1, and t1, t2, t3 come out as 1, 2, 3.
            t1 = get_determinant33(d1, d2, d3, y1, y2, y3, z1, z2, z3);
            t2 = get_determinant33(x1, x2, x3, d1, d2, d3, z1, z2, z3);
            t3 = get_determinant33(x1, x2, x3, y1, y2, y3, d1, d2, d3);

            // One division, then three multiplications.
            denom = 1.0 / denom;
            tPose.x = t1 * denom;
            tPose.y = t2 * denom;
            tPose.z = t3 * denom;
        }

        return tPose;
    }

    /// <summary>
    /// Both arrays need 16 entries. clip[4*i + j] sums mv[4*i + k] * p[4*k + j], the product of the
    /// two matrices as laid out in the arrays. Each plane then takes entry 3 of every group of
    /// four, plus or minus entry 0 (left, right), 1 (bottom, top) or 2 (front, back).
    /// </summary>
    public void UpdateExtent(double[] pModelviewMatrix, double[] pProjectionMatrix) {
        double[] mv = pModelviewMatrix;
        double[] p = pProjectionMatrix;

        double[] clip = new double[16];
        clip[0] = mv[0] * p[0] + mv[1] * p[4] + mv[2] * p[8] + mv[3] * p[12];
        clip[1] = mv[0] * p[1] + mv[1] * p[5] + mv[2] * p[9] + mv[3] * p[13];
        clip[2] = mv[0] * p[2] + mv[1] * p[6] + mv[2] * p[10] +mv[3] * p[14];
        clip[3] = mv[0] * p[3] + mv[1] * p[7] + mv[2] * p[11] +mv[3] * p[15];

        clip[4] = mv[4] * p[0] + mv[5] * p[4] + mv[6] * p[8] + mv[7] * p[12];
        clip[5] = mv[4] * p[1] + mv[5] * p[5] + mv[6] * p[9] + mv[7] * p[13];
        clip[6] = mv[4] * p[2] + mv[5] * p[6] + mv[6] * p[10] + mv[7] * p[14];
        clip[7] = mv[4] * p[3] + mv[5] * p[7] + mv[6] * p[11] + mv[7] * p[15];

        clip[8] = mv[8] * p[0] + mv[9] * p[4] + mv[10] * p[8] + mv[11] * p[12];
        clip[9] = mv[8] * p[1] + mv[9] * p[5] + mv[10] * p[9] + mv[11] * p[13];
        clip[10] = mv[8] * p[2] + mv[9] * p[6] + mv[10] * p[10] + mv[11] * p[14];
        clip[11] = mv[8] * p[3] + mv[9] * p[7] + mv[10] * p[11] + mv[11] * p[15];

        clip[12] = mv[12] * p[0] + mv[13] * p[4] + mv[14] * p[8] + mv[15] * p[12];
        clip[13] = mv[12] * p[1] + mv[13] * p[5] + mv[14] * p[9] + mv[15] * p[13];
        clip[14] = mv[12] * p[2] + mv[13] * p[6] + mv[14] * p[10] + mv[15] * p[14];
        clip[15] = mv[12] * p[3] + mv[13] * p[7] + mv[14] * p[11] + mv[15] * p[15];

        // Left adds entry 0 to entry 3 of each group, and right below subtracts it. This is the
        // usual plane extraction for OpenGL-style column-major arrays and gives inward normals.
        mpc_fltPlanes[LEFT, 0] = clip[3] + clip[0];
        mpc_fltPlanes[LEFT, 1] = clip[7] + clip[4];
        mpc_fltPlanes[LEFT, 2] = clip[11] + clip[8];
        mpc_fltPlanes[LEFT, 3] = clip[15] + clip[12];
        // Each plane is normalized as soon as it is set, so the radius tests get distances.
        NormalizePlane(LEFT);

        mpc_fltPlanes[RIGHT, 0] = clip[3] - clip[0];
        mpc_fltPlanes[RIGHT, 1] = clip[7] - clip[4];
        mpc_fltPlanes[RIGHT, 2] = clip[11] - clip[8];
        mpc_fltPlanes[RIGHT, 3] = clip[15] - clip[12];
        NormalizePlane(RIGHT);

        mpc_fltPlanes[BOTTOM, 0] = clip[3] + clip[1];
        mpc_fltPlanes[BOTTOM, 1] = clip[7] + clip[5];
        mpc_fltPlanes[BOTTOM, 2] = clip[11] + clip[9];
        mpc_fltPlanes[BOTTOM, 3] = clip[15] + clip[13];
        NormalizePlane(BOTTOM);

        mpc_fltPlanes[TOP, 0] = clip[3] - clip[1];
        mpc_fltPlanes[TOP, 1] = clip[7] - clip[5];
        mpc_fltPlanes[TOP, 2] = clip[11] - clip[9];
        mpc_fltPlanes[TOP, 3] = clip[15] - clip[13];
        NormalizePlane(TOP);

        // Back is entry 3 minus entry 2 and front is entry 3 plus entry 2, so back is the far
        // limit and front the near one, as in the camera overload.
        mpc_fltPlanes[BACK, 0] = clip[3] - clip[2];
        mpc_fltPlanes[BACK, 1] = clip[7] - clip[6];
        mpc_fltPlanes[BACK, 2] = clip[11] - clip[10];
        mpc_fltPlanes[BACK, 3] = clip[15] - clip[14];
        NormalizePlane(BACK);

        mpc_fltPlanes[FRONT, 0] = clip[3] + clip[2];
        mpc_fltPlanes[FRONT, 1] = clip[7] + clip[6];
        mpc_fltPlanes[FRONT, 2] = clip[11] + clip[10];
        mpc_fltPlanes[FRONT, 3] = clip[15] + clip[14];
        NormalizePlane(FRONT);

        UpdateExtentFromPlanes();
    }

    /// <summary>
    /// Takes planes and corners from oFrustum as they are, without solving anything, and swaps in a
    /// new extent object copied from its box.
    /// </summary>
    public void UpdateExtent(cFrustum oFrustum) {
        int side;

        for (side = 0; side < 6; side += 1)
            for (int i = 0; i < 4; i += 1)
                this.mpc_fltPlanes[side, i] = oFrustum.mpc_fltPlanes[side, i];

        // References returned earlier by GetExtent keep the old box after this line.
        m_oExtent = new cExtent(oFrustum.m_oExtent);

        for (side = 0; side < 8; side += 1)
            this.m_oBdPoints[side] = oFrustum.m_oBdPoints[side];
    }

    /// <summary>
    /// Same input rules as the double[,] constructor.
    /// </summary>
    public void UpdateExtent(double[,] pFrPlanes) {
        for (int i = 0; i < 6; i += 1)
            for (int j = 0; j < 4; j += 1)
                mpc_fltPlanes[i, j] = pFrPlanes[i, j];

        UpdateExtentFromPlanes();
    }

    /// <summary>
    /// Solves the corners first, since the box is built from them. The box spans all eight corners,
    /// including a (0,0,0) corner from any triple that get_xyz_equation33 could not solve.
    /// </summary>
    public void UpdateExtentFromPlanes() {
        UpdateBoundingPoints();

        // The x and y bounds start from whatever Dummy leaves; the z bounds are set here.
        m_oExtent.Dummy();

        // z starts with a huge low bound and a huge negative high bound, so the first corner
        // replaces both.
        m_oExtent.zLow = 1.0000000200408773E+20;
        m_oExtent.zHigh = -1.0000000200408773E+20;

        for (int i = 0; i < 8; i += 1) {
            if (m_oBdPoints[i].x < m_oExtent.xLow)
                m_oExtent.xLow = m_oBdPoints[i].x;
            if (m_oBdPoints[i].y < m_oExtent.yLow)
                m_oExtent.yLow = m_oBdPoints[i].y;
            if (m_oBdPoints[i].z < m_oExtent.zLow)
                m_oExtent.zLow = m_oBdPoints[i].z;

            if (m_oBdPoints[i].x > m_oExtent.xHigh)
                m_oExtent.xHigh = m_oBdPoints[i].x;
            if (m_oBdPoints[i].y > m_oExtent.yHigh)
                m_oExtent.yHigh = m_oBdPoints[i].y;
            if (m_oBdPoints[i].z > m_oExtent.zHigh)
                m_oExtent.zHigh = m_oBdPoints[i].z;
        }

        // When the whole z range is below zero, low and high are swapped so that zLow holds the
        // value nearer zero: zLow = -10, zHigh = -2 becomes zLow = -2, zHigh = -10, and zLow is
        // then no longer the smaller value.
        if ((m_oExtent.zLow < 0.0) && (m_oExtent.zHigh < 0.0) && (m_oExtent.zLow < m_oExtent.zHigh)) {
            double zTmp = m_oExtent.zHigh;
            m_oExtent.zHigh = m_oExtent.zLow;
            m_oExtent.zLow = zTmp;
        }
    }

    /// <summary>
    /// Each corner solves three equations a*x + b*y + c*z = -d, taking one plane from left or
    /// right, one from bottom or top, and one from back or front.
    /// </summary>
    public void UpdateBoundingPoints() {
        //
        // Calculate bounding points of frustum (8 points)
        //

        m_oBdPoints[0] = get_xyz_equation33(mpc_fltPlanes[LEFT, 0], mpc_fltPlanes[BOTTOM, 0], mpc_fltPlanes[BACK, 0],
                                            mpc_fltPlanes[LEFT, 1], mpc_fltPlanes[BOTTOM, 1], mpc_fltPlanes[BACK, 1],
                                            mpc_fltPlanes[LEFT, 2], mpc_fltPlanes[BOTTOM, 2], mpc_fltPlanes[BACK, 2],
                                            -mpc_fltPlanes[LEFT, 3], -mpc_fltPlanes[BOTTOM, 3], -mpc_fltPlanes[BACK, 3]);
               
        m_oBdPoints[1] = get_xyz_equation33(mpc_fltPlanes[RIGHT, 0], mpc_fltPlanes[BOTTOM, 0], mpc_fltPlanes[BACK, 0],
                                            mpc_fltPlanes[RIGHT, 1], mpc_fltPlanes[BOTTOM, 1], mpc_fltPlanes[BACK, 1],
                                            mpc_fltPlanes[RIGHT, 2], mpc_fltPlanes[BOTTOM, 2], mpc_fltPlanes[BACK, 2],
                                            -mpc_fltPlanes[RIGHT, 3], -mpc_fltPlanes[BOTTOM, 3], -mpc_fltPlanes[BACK, 3]);

        m_oBdPoints[2] = get_xyz_equation33(mpc_fltPlanes[LEFT, 0], mpc_fltPlanes[TOP, 0], mpc_fltPlanes[BACK, 0],
                                            mpc_fltPlanes[LEFT, 1], mpc_fltPlanes[TOP, 1], mpc_fltPlanes[BACK, 1],
                                            mpc_fltPlanes[LEFT, 2], mpc_fltPlanes[TOP, 2], mpc_fltPlanes[BACK, 2],
                                            -mpc_fltPlanes[LEFT, 3], -mpc_fltPlanes[TOP, 3], -mpc_fltPlanes[BACK, 3]);

        m_oBdPoints[3] = get_xyz_equation33(mpc_fltPlanes[RIGHT, 0], mpc_fltPlanes[TOP, 0], mpc_fltPlanes[BACK, 0],
                                            mpc_fltPlanes[RIGHT, 1], mpc_fltPlanes[TOP, 1], mpc_fltPlanes[BACK, 1],
                                            mpc_fltPlanes[RIGHT, 2], mpc_fltPlanes[TOP, 2], mpc_fltPlanes[BACK, 2],
                                            -mpc_fltPlanes[RIGHT, 3], -mpc_fltPlanes[TOP, 3], -mpc_fltPlanes[BACK, 3]);

        m_oBdPoints[4] = get_xyz_equation33(mpc_fltPlanes[LEFT, 0], mpc_fltPlanes[BOTTOM, 0], mpc_fltPlanes[FRONT, 0],
                                            mpc_fltPlanes[LEFT, 1], mpc_fltPlanes[BOTTOM, 1], mpc_fltPlanes[FRONT, 1],
                                            mpc_fltPlanes[LEFT, 2], mpc_fltPlanes[BOTTOM, 2], mpc_fltPlanes[FRONT, 2],
                                            -mpc_fltPlanes[LEFT, 3], -mpc_fltPlanes[BOTTOM, 3], -mpc_fltPlanes[FRONT, 3]);

        m_oBdPoints[5] = get_xyz_equation33(mpc_fltPlanes[RIGHT, 0], mpc_fltPlanes[BOTTOM, 0], mpc_fltPlanes[FRONT, 0],
                                            mpc_fltPlanes[RIGHT, 1], mpc_fltPlanes[BOTTOM, 1], mpc_fltPlanes[FRONT, 1],
                                            mpc_fltPlanes[RIGHT, 2], mpc_fltPlanes[BOTTOM, 2], mpc_fltPlanes[FRONT, 2],
                                            -mpc_fltPlanes[RIGHT, 3], -mpc_fltPlanes[BOTTOM, 3], -mpc_fltPlanes[FRONT, 3]);

        m_oBdPoints[6] = get_xyz_equation33(mpc_fltPlanes[LEFT, 0], mpc_fltPlanes[TOP, 0], mpc_fltPlanes[FRONT, 0],
                                            mpc_fltPlanes[LEFT, 1], mpc_fltPlanes[TOP, 1], mpc_fltPlanes[FRONT, 1],
                                            mpc_fltPlanes[LEFT, 2], mpc_fltPlanes[TOP, 2], mpc_fltPlanes[FRONT, 2],
                                            -mpc_fltPlanes[LEFT, 3], -mpc_fltPlanes[TOP, 3], -mpc_fltPlanes[FRONT, 3]);

        m_oBdPoints[7] = get_xyz_equation33(mpc_fltPlanes[RIGHT, 0], mpc_fltPlanes[TOP, 0], mpc_fltPlanes[FRONT, 0],
                                            mpc_fltPlanes[RIGHT, 1], mpc_fltPlanes[TOP, 1], mpc_fltPlanes[FRONT, 1],
                                            mpc_fltPlanes[RIGHT, 2], mpc_fltPlanes[TOP, 2], mpc_fltPlanes[FRONT, 2],
                                            -mpc_fltPlanes[RIGHT, 3], -mpc_fltPlanes[TOP, 3], -mpc_fltPlanes[FRONT, 3]);
    }

    /// <summary>
    /// A point touches the frustum only when it is strictly inside all six planes, the same test as
    /// Contains(x, y, z).
    /// </summary>
    public bool Overlaps(tPoint3D oPoint) {
        return Overlaps(oPoint.x, oPoint.y, oPoint.z);
    }

    /// <summary>
    /// Returns true as soon as one point is inside; null or empty arrays give false.
    /// </summary>
    public bool Overlaps(tPoint3D[] pPoints) {
        int nPoints = pPoints != null ? pPoints.GetLength(0) : 0;

        for (long i = 0; i < nPoints; i += 1)
            if (Overlaps(pPoints[i].x, pPoints[i].y, pPoints[i].z))
                return true;

        return false;
    }

    /// <summary>
    /// The extent's bounds are passed in the box order xLow, yLow, xHigh, yHigh, zLow, zHigh.
    /// </summary>
    public bool Overlaps(cExtent oExtent) {
        return Overlaps(oExtent.xLow, oExtent.yLow, oExtent.xHigh, oExtent.yHigh, oExtent.zLow, oExtent.zHigh);
    }

    /// <summary>
    /// Sphere test: it rejects only when the centre lies r or more outside some plane, so a sphere
    /// cut by a plane still counts. r is a distance, so the planes must be normalized.
    /// </summary>
    public bool Overlaps(double x, double y, double z, double r) {
        for (int i = 0; i < 6; i += 1) {
            if ((mpc_fltPlanes[i, 0] * x + mpc_fltPlanes[i, 1] * y + mpc_fltPlanes[i, 2] * z + mpc_fltPlanes[i, 3]) <= -r)
                return false;
        }
        return true;
    }

    /// <summary>
    /// A point exactly on a plane counts as outside.
    /// </summary>
    public bool Overlaps(double x, double y, double z) {
        for (int i = 0; i < 6; i += 1) {
            if ((mpc_fltPlanes[i, 0] * x + mpc_fltPlanes[i, 1] * y + mpc_fltPlanes[i, 2] * z + mpc_fltPlanes[i, 3]) <= 0d)
                return false;
        }
        return true;
    }

    /// <summary>
    /// First rejects boxes that miss the stored box, then rejects a box whose eight corners all lie
    /// outside one plane. A box outside near an edge, where no single plane has all its corners
    /// outside, still returns true.
    /// </summary>
    public bool Overlaps(double xLow, double yLow, double xHigh, double yHigh, double zLow, double zHigh) {
        if (!m_oExtent.Overlaps(xLow, yLow, xHigh, yHigh, zLow, zHigh))
            return false;

        for (int i = 0; i < 6; i += 1) {
            if ((mpc_fltPlanes[i, 0] * xLow + mpc_fltPlanes[i, 1] * yLow + mpc_fltPlanes[i, 2] * zLow + mpc_fltPlanes[i, 3]) <= 0 &&
                (mpc_fltPlanes[i, 0] * xHigh + mpc_fltPlanes[i, 1] * yLow + mpc_fltPlanes[i, 2] * zLow + mpc_fltPlanes[i, 3]) <= 0 &&
                (mpc_fltPlanes[i, 0] * xHigh + mpc_fltPlanes[i, 1] * yHigh + mpc_fltPlanes[i, 2] * zLow  + mpc_fltPlanes[i, 3]) <= 0 &&
                (mpc_fltPlanes[i, 0] * xLow + mpc_fltPlanes[i, 1] * yHigh + mpc_fltPlanes[i, 2] * zLow + mpc_fltPlanes[i, 3]) <= 0 &&
                (mpc_fltPlanes[i, 0] * xLow + mpc_fltPlanes[i, 1] * yLow + mpc_fltPlanes[i, 2] * zHigh + mpc_fltPlanes[i, 3]) <= 0 &&
                (mpc_fltPlanes[i, 0] * xHigh + mpc_fltPlanes[i, 1] * yLow + mpc_fltPlanes[i, 2] * zHigh + mpc_fltPlanes[i, 3]) <= 0 &&
                (mpc_fltPlanes[i, 0] * xHigh + mpc_fltPlanes[i, 1] * yHigh + mpc_fltPlanes[i, 2] * zHigh + mpc_fltPlanes[i, 3]) <= 0 &&
                (mpc_fltPlanes[i, 0] * xLow + mpc_fltPlanes[i, 1] * yHigh + mpc_fltPlanes[i, 2] * zHigh + mpc_fltPlanes[i, 3]) <= 0)
                return false;
        }

        return true;
    }

    /// <summary>
    /// Treats the box as a column from zLow to zEye, and zHigh is not used. The first check
    /// compares only x and y with the stored box, and the corners use zLow and zEye as the two
    /// heights.
    /// </summary>
    public bool Overlaps2D(double xLow, double yLow, double xHigh, double yHigh, double zLow, double zHigh, double zEye) {
        if (!m_oExtent.Overlaps2D(xLow, yLow, xHigh, yHigh))
            return false;

        for (int i = 0; i < 6; i += 1) {
            if ((mpc_fltPlanes[i, 0] * xLow + mpc_fltPlanes[i, 1] * yLow + mpc_fltPlanes[i, 2] * zLow + mpc_fltPlanes[i, 3]) <= 0 &&
                (mpc_fltPlanes[i, 0] * xHigh + mpc_fltPlanes[i, 1] * yLow + mpc_fltPlanes[i, 2] * zLow + mpc_fltPlanes[i, 3]) <= 0 &&
                (mpc_fltPlanes[i, 0] * xHigh + mpc_fltPlanes[i, 1] * yHigh + mpc_fltPlanes[i, 2] * zLow + mpc_fltPlanes[i, 3]) <= 0 &&
                (mpc_fltPlanes[i, 0] * xLow + mpc_fltPlanes[i, 1] * yHigh + mpc_fltPlanes[i, 2] * zLow + mpc_fltPlanes[i, 3]) <= 0 &&
                (mpc_fltPlanes[i, 0] * xLow + mpc_fltPlanes[i, 1] * yLow + mpc_fltPlanes[i, 2] * zEye + mpc_fltPlanes[i, 3]) <= 0 &&
                (mpc_fltPlanes[i, 0] * xHigh + mpc_fltPlanes[i, 1] * yLow + mpc_fltPlanes[i, 2] * zEye + mpc_fltPlanes[i, 3]) <= 0 &&
                (mpc_fltPlanes[i, 0] * xHigh + mpc_fltPlanes[i, 1] * yHigh + mpc_fltPlanes[i, 2] * zEye + mpc_fltPlanes[i, 3]) <= 0 &&
                (mpc_fltPlanes[i, 0] * xLow + mpc_fltPlanes[i, 1] * yHigh + mpc_fltPlanes[i, 2] * zEye + mpc_fltPlanes[i, 3]) <= 0)
                return false;
        }

        return true;
    }

    public bool Overlaps2D(cExtent oExtent, double zEye) {
        // Columns built from an extent run from z = 0 to zEye.
        return Overlaps2D(oExtent.xLow, oExtent.yLow, oExtent.xHigh, oExtent.yHigh, 0d, 0d, zEye);
    }

    public bool Overlaps2D(tPoint3D pt, double zEye) {
        return Overlaps2D(pt.x, pt.y, pt.z, zEye);
    }

    /// <summary>
    /// Tests the segment from (x, y, z) to (x, y, zEye): returns false only when both ends lie
    /// outside the same plane.
    /// </summary>
    public bool Overlaps2D(double x, double y, double z, double zEye) {
        for (int i = 0; i < 6; i += 1) {
            if ((mpc_fltPlanes[i, 0] * x + mpc_fltPlanes[i, 1] * y + mpc_fltPlanes[i, 2] * z + mpc_fltPlanes[i, 3]) <= 0 &&
                (mpc_fltPlanes[i, 0] * x + mpc_fltPlanes[i, 1] * y + mpc_fltPlanes[i, 2] * zEye + mpc_fltPlanes[i, 3]) <= 0)
                return false;
        }
        return true;
    }

    public bool Contains(tPoint3D tPoint) {
        return Contains(tPoint.x, tPoint.y, tPoint.z);
    }

    /// <summary>
    /// Returns true only if every point is inside; null or empty arrays give true.
    /// </summary>
    public bool Contains(tPoint3D[] pPoints) {
        int nPoints = pPoints != null ? pPoints.GetLength(0) : 0;

        for (int i = 0; i < nPoints; i += 1)
            if (!Contains(pPoints[i].x, pPoints[i].y, pPoints[i].z))
                return false;

        return true;
    }

    /// <summary>
    /// The frustum is the common part of six half-spaces, so a box lies inside when all eight of
    /// its corners do.
    /// </summary>
    public bool Contains(cExtent oExtent) {
        tPoint3D[] pBdPoints = oExtent.GetBoundPoints();

        for (int i = 0; i < 8; i += 1)
            if (!Contains(pBdPoints[i].x, pBdPoints[i].y, pBdPoints[i].z))
                return false;

        return true;
    }

    /// <summary>
    /// The sphere must lie strictly inside: its centre more than r inside every plane. This needs
    /// normalized planes.
    /// </summary>
    public bool Contains(double x, double y, double z, double r) {
        for (int i = 0; i < 6; i += 1) {
            if ((mpc_fltPlanes[i, 0] * x + mpc_fltPlanes[i, 1] * y + mpc_fltPlanes[i, 2] * z + mpc_fltPlanes[i, 3]) <= r)
                return false;
        }
        return true;
    }

    /// <summary>
    /// Strict test: a point on a plane, where the value is 0, is outside.
    /// </summary>
    public bool Contains(double x, double y, double z) {
        for (int i = 0; i < 6; i += 1) {
            if ((mpc_fltPlanes[i, 0] * x + mpc_fltPlanes[i, 1] * y + mpc_fltPlanes[i, 2] * z + mpc_fltPlanes[i, 3]) <= 0d)
                return false;
        }
        return true;
    }

    /// <summary>
    /// Checks the eight corners of the box in turn and stops at the first one outside.
    /// </summary>
    public bool Contains(double xLow, double yLow, double xHigh, double yHigh, double zLow, double zHigh) {
        if (!Contains(xLow, yLow, zLow))
            return false;
        if (!Contains(xHigh, yLow, zLow))
            return false;
        if (!Contains(xHigh, yHigh, zLow))
            return false;
        if (!Contains(xLow, yHigh, zLow))
            return false;
        if (!Contains(xLow, yLow, zHigh))
            return false;
        if (!Contains(xHigh, yLow, zHigh))
            return false;
        if (!Contains(xHigh, yHigh, zHigh))
            return false;
        if (!Contains(xLow, yHigh, zHigh))
            return false;

        return true;
    }

    /// <summary>
    /// Moving a plane by o changes only d, because n·(p - o) + d = n·p + (d - n·o). Example: x = 1
    /// is (1, 0, 0, -1), and offset (2, 0, 0) makes d = -3, the plane x = 3. Corners and box move
    /// by the offset directly instead of being solved again.
    /// </summary>
    public void Translate(tPoint3D oOffset) {
        int side;
        tPoint3D tNormal;

        tNormal = new tPoint3D();

        for (side = 0; side < 6; side += 1) {
            tNormal.x = mpc_fltPlanes[side, 0];
            tNormal.y = mpc_fltPlanes[side, 1];
            tNormal.z = mpc_fltPlanes[side, 2];

            mpc_fltPlanes[side, 3] -= oOffset.DotProduct(tNormal);
        }

        for (side = 0; side < 8; side += 1) {
            m_oBdPoints[side].x += oOffset.x;
            m_oBdPoints[side].y += oOffset.y;
            m_oBdPoints[side].z += oOffset.z;
        }

        m_oExtent.Translate(oOffset);
    }

    public void Translate(double xOffset, double yOffset, double zOffset) {
        tPoint3D oOffset = new tPoint3D(xOffset, yOffset, zOffset);
        Translate(oOffset);
    }

    /// <summary>
    /// Leaves z unchanged.
    /// </summary>
    public void Translate(double xOffset, double yOffset) {
        tPoint3D oOffset = new tPoint3D(xOffset, yOffset, 0.0);
        Translate(oOffset);
    }

    /// <summary>
    /// Scales about the corner average: shifts it to the origin, scales, then shifts back. The
    /// planes only multiply d by the single value from GetMaxCoord, which with unit normals scales
    /// each plane's distance from the centre. Corners and box instead take each axis factor
    /// separately.
    /// </summary>
    public void Scale(tPoint3D oScale) {
        int side;

        tPoint3D oCenter = GetCenterPoint();
        double scale = oScale.GetMaxCoord();
        // Translate also moves corners and box, so the scaling below acts on values relative to
        // the centre.
        Translate(oCenter.Negative());

        for (side = 0; side < 6; side += 1) { 
            mpc_fltPlanes[side, 3] *= scale;
        }

        for (side = 0; side < 8; side += 1) {
            m_oBdPoints[side].x *= oScale.x;
            m_oBdPoints[side].y *= oScale.y;
            m_oBdPoints[side].z *= oScale.z;
        }

        m_oExtent.xLow *= oScale.x;
        m_oExtent.yLow *= oScale.y;
        m_oExtent.zLow *= oScale.z;
        m_oExtent.xHigh *= oScale.x;
        m_oExtent.yHigh *= oScale.y;
        m_oExtent.zHigh *= oScale.z;

        // oCenter was taken before any change, so this puts the frustum back in place.
        Translate(oCenter);
    }

    public void Scale(double xScale, double yScale, double zScale) {
        tPoint3D oScale = new tPoint3D(xScale, yScale, zScale);
        Scale(oScale);
    }

    /// <summary>
    /// A z factor of 1 leaves the z corner values alone; the planes still use the GetMaxCoord
    /// value.
    /// </summary>
    public void Scale(double xScale, double yScale) {
        tPoint3D oScale = new tPoint3D(xScale, yScale, 1.0);
        Scale(oScale);
    }

    /// <summary>
    /// The SRS arguments are not used; only a shift by minus oOrgWorld is applied, which
    /// ResetGorgTransform undoes.
    /// </summary>
    public void ApplyGorgTransform(int eInputSRS, int eOutputSRS, tPoint3D oOrgWorld) {
        Translate(oOrgWorld.Negative());
    }

    public void ResetGorgTransform(int eInputSRS, int eOutputSRS, tPoint3D oOrgWorld) {
        Translate(oOrgWorld);
    }

    /// <summary>
    /// Always true for a frustum.
    /// </summary>
    public bool Is3D() { 
        return true; 
    }
}

} // END of namespace LORVETEC.Graphics.GeomEngine
