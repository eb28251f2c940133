/*
 * Holds an axis-aligned box on an integer grid as two inclusive corner points, so each corner cell
 * lies inside the box. Width, Height and Depth count cells along X, Y and Z by adding one to the
 * coordinate difference. Intersection and Union build new boxes from per-axis minimums and
 * maximums. IsValid tells whether the minimum corner is not above the maximum; Union checks it
 * before merging, and an Intersection of disjoint boxes fails it. Offset moves the box in place,
 * while the addition operator returns a moved copy.
 */
namespace Quaranor {
public struct CubeInt3D {
public CubeInt3D(PointInt3D minPoint, PointInt3D maxPoint) {
	m_minPoint = minPoint;
	m_maxPoint = maxPoint;
}

public bool IsValid {
get { return IsValid_get(); }
}

public int Width {
get { return Width_get(); }
}

public int Depth {
get { return Depth_get(); }
}

public int Height {
get { return Height_get(); }
}

public PointInt3D MinPoint {
get {
    return m_minPoint;
}

// Both setters store the corner as given, with no check against the other corner.
set {
    PointInt3D newPoint = value;
	m_minPoint = newPoint;
}
}

public PointInt3D MaxPoint {
get {
    return m_maxPoint;
}

set {
    PointInt3D newPoint = value;
	m_maxPoint = newPoint;
}
}

private PointInt3D m_minPoint;
private PointInt3D m_maxPoint;

// test to see if given point is contained within this cube

public bool Contains(PointInt3D point) {
	// Inclusive on all six bounds, matching the +1 in Width_get: a box (0,0,0)-(0,0,0) contains
	// exactly the point (0,0,0).
	if (point.X_get() >= m_minPoint.X_get() && point.Y_get() >= m_minPoint.Y_get() && point.Z_get() >= m_minPoint.Z_get() && 
           point.X_get() <= m_maxPoint.X_get() && point.Y_get() <= m_maxPoint.Y_get() && point.Z_get() <= m_maxPoint.Z_get()) {
		return true;
	} else {
		return false;
	}
}

// set the cube dimensions
public void Set(int minX, int minY, int minZ, int maxX, int maxY, int maxZ) {
	m_minPoint.Set(minX, minY, minZ);
	m_maxPoint.Set(maxX, maxY, maxZ);
}

public void Set(PointInt3D min, PointInt3D max) {
	m_minPoint = min;
	m_maxPoint = max;
}

public CubeInt3D Intersection(CubeInt3D c) {
	int x, y, z;
	PointInt3D corner1;
	PointInt3D corner2;
	
	// corner1 collects the smaller maximum per axis and corner2 the larger minimum; the return
	// passes them to the constructor as (min, max).
	x = (m_maxPoint.X_get() < c.m_maxPoint.X_get()) ? m_maxPoint.X_get() : c.m_maxPoint.X_get();
	y = (m_maxPoint.Y_get() < c.m_maxPoint.Y_get()) ? m_maxPoint.Y_get() : c.m_maxPoint.Y_get();
	z = (m_maxPoint.Z_get() < c.m_maxPoint.Z_get()) ? m_maxPoint.Z_get() : c.m_maxPoint.Z_get();
	corner1 = new PointInt3D(x, y, z);
	
	x = (m_minPoint.X_get() > c.m_minPoint.X_get()) ? m_minPoint.X_get() : c.m_minPoint.X_get();
	y = (m_minPoint.Y_get() > c.m_minPoint.Y_get()) ? m_minPoint.Y_get() : c.m_minPoint.Y_get();
	z = (m_minPoint.Z_get() > c.m_minPoint.Z_get()) ? m_minPoint.Z_get() : c.m_minPoint.Z_get();
	corner2 = new PointInt3D(x, y, z);
	
	// Example: (0,0,0)-(5,5,5) with (3,3,3)-(8,8,8) gives (3,3,3)-(5,5,5), Width 3. Disjoint boxes
	// come back inverted, e.g. X ranges 0-1 and 3-4 give min X 3 and max X 1, so IsValid is false
	// and Width is -1.
	return new CubeInt3D(corner2, corner1);
}

public bool Equals(ref CubeInt3D other) {
	return op_Equality(ref this, ref other);
}

public CubeInt3D Offset(PointInt3D point) {
	PointInt3D pointTmp;
	
	// Offset mutates this box and returns a copy; called on a copy, such as a value read from a
	// property, the stored box is not moved.
	pointTmp = m_minPoint + point;
	m_minPoint = pointTmp;
	
	pointTmp = m_maxPoint + point;
	m_maxPoint = pointTmp;
	
	return this;
}

// "point" offset with given cube
public static CubeInt3D op_Addition(ref CubeInt3D cube, ref PointInt3D point) {
	
	// Starts from a default box and fills both corners, leaving the cube argument unwritten.
	CubeInt3D cubeTmp = new CubeInt3D();
	
	PointInt3D pointMaxNew = cube.m_maxPoint + point;
	
	PointInt3D pointMinNew = cube.m_minPoint + point;
	
	cubeTmp.m_maxPoint = pointMaxNew;
	
	cubeTmp.m_minPoint = pointMinNew;
	
	return cubeTmp;
}

public static bool op_Equality(ref CubeInt3D lhs, ref CubeInt3D rhs) {
	return (lhs.m_minPoint == rhs.m_minPoint && lhs.m_maxPoint == rhs.m_maxPoint);
}

public static bool op_Inequality(ref CubeInt3D lhs, ref CubeInt3D rhs) {
	return !op_Equality(ref lhs, ref rhs);
}

public CubeInt3D Union(ref CubeInt3D other) {
	int x, y, z;
	PointInt3D corner1;
	PointInt3D corner2;

	// The other box is tested first, so when both are invalid this one is returned.
	if (!other.IsValid_get()) {
		return this;
	}
	else if (!IsValid_get()) {
		return other;
	}

	// Per axis, corner1 keeps the larger maximum and corner2 the smaller minimum, e.g.
	// (0,0,0)-(1,1,1) with (2,-1,0)-(3,0,4) gives (0,-1,0)-(3,1,4).
	x = (other.m_maxPoint.X_get() > m_maxPoint.X_get()) ? other.m_maxPoint.X_get() : m_maxPoint.X_get();
	y = (other.m_maxPoint.Y_get() > m_maxPoint.Y_get()) ? other.m_maxPoint.Y_get() : m_maxPoint.Y_get();
	z = (other.m_maxPoint.Z_get() > m_maxPoint.Z_get()) ? other.m_maxPoint.Z_get() : m_maxPoint.Z_get();
	corner1 = new PointInt3D(x, y, z);

	x = (other.m_minPoint.X_get() < m_minPoint.X_get()) ? other.m_minPoint.X_get() : m_minPoint.X_get();
	y = (other.m_minPoint.Y_get() < m_minPoint.Y_get()) ? other.m_minPoint.Y_get() : m_minPoint.Y_get();
	z = (other.m_minPoint.Z_get() < m_minPoint.Z_get()) ? other.m_minPoint.Z_get() : m_minPoint.Z_get();
	corner2 = new PointInt3D(x, y, z);

	return new CubeInt3D(corner2, corner1);
}

internal bool IsValid_get() {
	return (m_maxPoint.X_get() >= m_minPoint.X_get() && m_maxPoint.Y_get() >= m_minPoint.Y_get() && m_maxPoint.Z_get() >= m_minPoint.Z_get());
}

internal int Width_get() {
	// Counts cells inclusively: min X 2 and max X 5 give 4, and a box with min equal to max gives
	// 1.
	return m_maxPoint.X_get() - m_minPoint.X_get() + 1;
}

internal int Depth_get() {
	// Depth is the Z extent; Height below is the Y extent.
	return m_maxPoint.Z_get() - m_minPoint.Z_get() + 1;
}

internal int Height_get() {
	return m_maxPoint.Y_get() - m_minPoint.Y_get() + 1;
}

internal PointInt3D MinPoint_get() {
return m_minPoint;
}

internal void MinPoint_set(PointInt3D value) {
	m_minPoint = value;
}

internal PointInt3D MaxPoint_get() {
return m_maxPoint;
}

internal void MaxPoint_set(PointInt3D value) {
	m_maxPoint = value;
}

}
}
