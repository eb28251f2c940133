/*
 * GridPoint holds the raw integer coordinates. ScreenPoint wraps a single GridPoint and reads and
 * writes it through properties and the internal X_get/Y_get and X_set/Y_set pairs, which Rect2D
 * uses. PointBounds measures the inclusive extent between two GridPoints. ScreenPoint's Negate,
 * Add and Subtract change the value they are called on and then return a copy of it.
 */
namespace Quaranor {
using System;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential)]
internal partial struct GridPoint {
	public Int32 X;
	public Int32 Y;



	// Встроенный конструктор.
	public GridPoint (Int32 x, Int32 y) {
		#region cs source
		X = x;
		Y = y;


		#endregion
	}
	

	// Установить значения координат.
	public void Set (Int32 x, Int32 y) {
		#region cs source

		#region Set setter arm
		X = x;

		Y = y;
		#endregion


		#endregion		
	}


	// Соответствуют ли две точки?
	[return: MarshalAs(UnmanagedType.U1)]
	public bool Equals ( ref GridPoint rhs ) {
		#region cs source
		// Equal only when both coordinates match exactly.
		if ((X == rhs.X) &&
			(Y == rhs.Y)) return true;
		return false;

		#endregion
	}
}

// Ограничивающая область, заданная минимальной и максимальной точками.
internal struct PointBounds {
	public GridPoint MinPoint;
	public GridPoint MaxPoint;

	public Int32 get_Width () {
		// Both ends count, so MinPoint.X 2 and MaxPoint.X 5 give width 4, and equal points give 1.
		return MaxPoint.X - MinPoint.X + 1;
	}

	public Int32 get_Height () {
		return MaxPoint.Y - MinPoint.Y + 1;
	}
}

///<summary lang="cs" group="WCoords">
///Стуктура ScreenPoint. Точка пространства с целочисленными координатами X и Y 
///относительно оконных координат экрана.
///</summary>
public struct ScreenPoint {
	private GridPoint m_Point;

	public ScreenPoint (Int32 x, Int32 y) {
		m_Point.X = x;
		m_Point.Y = y;
	}

	public void Set (Int32 x, Int32 y) {
		m_Point.X = x;
		m_Point.Y = y;
	}

	public Int32 X {
		get {
			return m_Point.X;
		}
		set {
			m_Point.X = value;
		}
	}

	public Int32 Y {
		get {
			return m_Point.Y;
		}
		set {
			m_Point.Y = value;
		}
	}

	/// <summary>
	/// Because this changes the value in place, calling it on a temporary copy such as a property
	/// result leaves the source unchanged. Only the returned copy carries the change.
	/// </summary>
	public ScreenPoint Negate () {
		m_Point.Negate ();
		return this;
	}

	public ScreenPoint Add (ScreenPoint other) {
		m_Point.op_AdditionAssignment (ref other.m_Point);
		return this;
	}

	public ScreenPoint Subtract (ScreenPoint other) {
		m_Point.op_SubtractionAssignment (ref other.m_Point);
		return this;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	public bool Equals ( ref ScreenPoint other ) {
		// Two ScreenPoints compare equal exactly when their wrapped GridPoints do.
		return m_Point.Equals (ref other.m_Point);
	}

	internal void X_set (Int32 value) {
		m_Point.X = value;
	}

	internal Int32 X_get () {
		return m_Point.X;
	}

	internal void Y_set (Int32 value) {
		m_Point.Y = value;
	}

	internal Int32 Y_get () {
		return m_Point.Y;
	}
}
}
