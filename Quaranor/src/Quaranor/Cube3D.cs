/*
 * Holds an axis-aligned box in double coordinates as two corner points, where the minimum corner
 * should not exceed the maximum on any axis. IsValid checks that ordering, and Union uses it to
 * skip an empty side. Intersection can produce an inverted box, which IsValid then rejects. Width,
 * Height and Depth are plain coordinate differences, and Contains, Offset and the addition
 * operator each work on the two corners separately.
 */
namespace Quaranor {
// This structure represents the upper and lower points of a cube

/// <summary>
/// Axis-aligned 3D cube using minimum and maximum points
/// </summary>

public struct Cube3D {
    /// <summary>
    /// Both corners are public fields, so callers can write them directly, and nothing here swaps
    /// them if the minimum ends up above the maximum.
    /// </summary>
    public Point3D m_minPoint;
    public Point3D m_maxPoint;

public Cube3D (Point3D minPoint, Point3D maxPoint) {
	m_minPoint = minPoint;
	m_maxPoint = maxPoint;
}

public bool IsValid {
get { return IsValid_get(); }
}

public double Width {
get { return Width_get(); }
}

public double Depth {
get { return Depth_get(); }
}

public double Height {
get { return Height_get(); }
}

public Point3D MinPoint {
get {
    return m_minPoint;
}
}

public Point3D MaxPoint {
get {
    return m_maxPoint;
}
}

// test to see if given point is contained within this cubodron

public bool Contains(Point3D point) {
	// Bounds are inclusive on both ends, so a point on a face or corner counts as inside; on an
	// inverted box no point can pass all six tests.
	if (point.X_get() >= m_minPoint.X_get() && point.Y_get() >= m_minPoint.Y_get() && point.Z_get() >= m_minPoint.Z_get() &&
                point.X_get() <= m_maxPoint.X_get() && point.Y_get() <= m_maxPoint.Y_get() && point.Z_get() <= m_maxPoint.Z_get()) {
		return true;
	}  else {
		return false;
	}
}

// set the cubodron dimensions
public void Set(double minX, double minY, double minZ, double maxX, double maxY, double maxZ) {
	// Writes each corner in place through Point3D.Set, storing the arguments as given without
	// reordering min and max.
	m_minPoint.Set(minX, minY, minZ);

	m_maxPoint.Set(maxX, maxY, maxZ);
}

public void Set(Point3D min, Point3D max) {
	m_minPoint = min;
	m_maxPoint = max;
}

public bool Equals(Cube3D other) {
	return op_Equality(ref this, ref other);
}

/// <summary>
/// Moves this box in place by adding point to both corners, then returns a copy of the moved box,
/// so size is kept: (0,0,0)-(2,2,2) offset by (1,0,0) becomes (1,0,0)-(3,2,2).
/// </summary>
public Cube3D Offset(Point3D point) {
	Point3D pointTmp;
	pointTmp = m_minPoint + point;
	m_minPoint = pointTmp;
	pointTmp = m_maxPoint + point;
	m_maxPoint = pointTmp;
	return this;
}

// "point" offset with given cube
public static Cube3D op_Addition(ref Cube3D cube, ref Point3D point) {
// Unlike Offset, builds a fresh box and never writes to cube.
Cube3D cubeTmp = new Cube3D();
	Point3D pointMaxNew = cube.m_maxPoint + point;
	Point3D pointMinNew = cube.m_minPoint + point;
	cubeTmp.m_maxPoint = pointMaxNew;
	cubeTmp.m_minPoint = pointMinNew;
	return cubeTmp;
}

public static bool op_Equality(ref Cube3D lhs, ref Cube3D rhs) {
	return (lhs.m_minPoint == rhs.m_minPoint && lhs.m_maxPoint == rhs.m_maxPoint);
}

public static bool op_Inequality(ref Cube3D lhs, ref Cube3D rhs) {
	return !op_Equality(ref lhs, ref rhs);
}

/// <summary>
/// Smallest box holding both; an invalid box adds nothing, so the other one is returned.
/// </summary>
public Cube3D Union(Cube3D other) {
	// If this box is invalid, other is returned even when it is invalid too. Example:
	// (0,0,0)-(1,1,1) with (2,-1,0)-(3,0,4) gives (0,-1,0)-(3,1,4).
	if (!IsValid_get()) return other;
	if (!other.IsValid_get()) return this;
	Point3D min = new Point3D(System.Math.Min(m_minPoint.X_get(), other.m_minPoint.X_get()), System.Math.Min(m_minPoint.Y_get(), other.m_minPoint.Y_get()), System.Math.Min(m_minPoint.Z_get(), other.m_minPoint.Z_get()));
	Point3D max = new Point3D(System.Math.Max(m_maxPoint.X_get(), other.m_maxPoint.X_get()), System.Math.Max(m_maxPoint.Y_get(), other.m_maxPoint.Y_get()), System.Math.Max(m_maxPoint.Z_get(), other.m_maxPoint.Z_get()));
	return new Cube3D(min, max);
}

/// <summary>
/// The box both hold; boxes that do not overlap give an invalid box.
/// </summary>
public Cube3D Intersection(Cube3D other) {
	// Takes the larger minimum and the smaller maximum per axis: (0,0,0)-(5,5,5) with
	// (3,3,3)-(8,8,8) gives (3,3,3)-(5,5,5), while X ranges 0-1 and 3-4 give min X 3 above max X
	// 1.
	Point3D min = new Point3D(System.Math.Max(m_minPoint.X_get(), other.m_minPoint.X_get()), System.Math.Max(m_minPoint.Y_get(), other.m_minPoint.Y_get()), System.Math.Max(m_minPoint.Z_get(), other.m_minPoint.Z_get()));
	Point3D max = new Point3D(System.Math.Min(m_maxPoint.X_get(), other.m_maxPoint.X_get()), System.Math.Min(m_maxPoint.Y_get(), other.m_maxPoint.Y_get()), System.Math.Min(m_maxPoint.Z_get(), other.m_maxPoint.Z_get()));
	return new Cube3D(min, max);
}

internal bool IsValid_get() {
	// A box with min equal to max on an axis still counts as valid, so flat or single-point boxes
	// pass.
	return (m_maxPoint.X_get() >= m_minPoint.X_get() && m_maxPoint.Y_get() >= m_minPoint.Y_get() && m_maxPoint.Z_get() >= m_minPoint.Z_get());
}

internal double Width_get() {
// Continuous extent with no +1, so min X 2.0 and max X 5.0 give 3.0; an inverted box gives a
// negative value.
double max = m_maxPoint.X_get();
	return max - m_minPoint.X_get();
}

internal double Depth_get() {
// Depth is the Z extent; Height below is the Y extent.
double max = m_maxPoint.Z_get();
	return max - m_minPoint.Z_get();
}

internal double Height_get() {
double max = m_maxPoint.Y_get();
	return max - m_minPoint.Y_get();
}

internal Point3D MinPoint_get() {
return m_minPoint;
}

internal Point3D MaxPoint_get() {
return m_maxPoint;
}

}
}
