namespace Quaranor {
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using Quaranor.Exceptions;

///<summary lang="cs" group="WCoords">
///Структура Rect2D. Описывает прямоугольную область в оконном пространстве экрана, соответствующую 
///видимому в данный момент графическому отображению видовой области.
///</summary>
[StructLayout(LayoutKind.Sequential)]

public partial struct Rect2D 
{	
	private ScreenPoint m_location;
	private ScreenPoint m_size;

	/// <summary lang="cs" group="Setters.Env">
	///Устанавливает координаты области, в которой ведётся вывод.
	///</summary>
	///<param name="leftTop">Точка, координаты которой определяют левый верхний угол области</param>
	///<param name="rightBottom">Точка, координаты которой определяют правый нижний угол области</param>
	///<returns>none</returns>
	///<remarks>none</remarks>
	public void Set(ScreenPoint leftTop, ScreenPoint rightBottom) {
		// The rectangle is stored as a corner and a size; corners in the wrong order give an empty
		// rectangle at 0,0 instead of a negative size.
		if (rightBottom.X_get () >= leftTop.X_get () && rightBottom.Y_get () >= leftTop.Y_get ()) {
			m_location = leftTop;
			// The size is inclusive: corners 10,10 and 19,14 give a size of 10 by 5.
			ScreenPoint other = new ScreenPoint (rightBottom.X_get () - leftTop.X_get () + 1, rightBottom.Y_get () - leftTop.Y_get () + 1);
			m_size = other;
		}
		else {
			// A zero size makes IsValid false, which Union uses to skip this rectangle.
			m_size.Set (0, 0);
			m_location.Set (0, 0);
		}
	}	

	public Int32 Left {
		get {
			return m_location.X_get();
		}
	}

	public Int32 Top {
		get {
			return m_location.Y_get();
		}
	}

	public Int32 Right {
		get {
			return Right_get();
		}
	}

	public Int32 Bottom {
		get {
			return Bottom_get();
		}
	}

	public ScreenPoint LeftTop {
		get {
			return m_location;
		}
		set {
			#region Set setter arm
			ScreenPoint new_value_for_mLeftTop = value;
			m_location = new_value_for_mLeftTop;

			#endregion
		}
	}

	public ScreenPoint RightBottom {
		get {
			return RightBottom_get();
		}
		set {
			#region Set setter arm
			ScreenPoint new_value_for_mRightBottom = value;
			// The size is recomputed from the current LeftTop, so set LeftTop before RightBottom.
			// Corners in the wrong order here are not checked and may give a size of zero or less.
			m_size = new ScreenPoint (new_value_for_mRightBottom.X_get () - m_location.X_get () + 1, new_value_for_mRightBottom.Y_get () - m_location.Y_get () + 1);

			#endregion
		}
	}

	public Int32 Width {
		get {
			return m_size.X_get();
		}
	}

	public Int32 Height {
		get {
			return m_size.Y_get();
		}
	}

	/// <summary lang="cs" group="Reconfigurers.Env">
	///Смещает область на заданный вектор.
	///</summary>
	///<param name="offset">Вектор смещения</param>
	///<returns>Смещённая область</returns>
	///<remarks>none</remarks>
	public Rect2D Translate(ScreenPoint offset) {
		// Only the corner moves, so the size is kept; the rectangle changes in place and a copy is
		// returned.
		m_location.Add (offset);
		return this;
	}

	/// <summary lang="cs" group="Reconfigurers.Env">
	///Вычисляет пересечение текущей и заданной областей.
	///</summary>
	///<param name="other">область пересечения</param>
	///<returns>Результирующая область</returns>
	///<remarks>none</remarks>
	public Rect2D Intersection(Rect2D other) {
		// Non-overlapping inputs give max left > min right, so Set stores an empty rectangle and
		// IsValid is false.
		Rect2D result = new Rect2D (
			new ScreenPoint (Math.Max (other.m_location.X_get(), m_location.X_get()), 
			Math.Max (other.m_location.Y_get (), m_location.Y_get ())), 
			new ScreenPoint (Math.Min (other.Right_get(), Right_get()), 
			Math.Min (other.Bottom_get(), Bottom_get())));
		return result;
	}

	/// <summary lang="cs" group="Reconfigurers.Env">
	///Вычисляет объединение текущей и заданной областей.
	///</summary>
	///<param name="other">область объединения</param>
	///<returns>Результирующая область</returns>
	///<remarks>none</remarks>
	public Rect2D Union(Rect2D other) {
		// Empty operands are skipped, so uniting with an empty rectangle returns the other one
		// unchanged.
		if (!IsValid_get()) return other;
		if (!other.IsValid_get()) return this;
		// The result is the bounding box, which may cover points that lie in neither input.
		Rect2D result = new Rect2D (
			new ScreenPoint (Math.Min (other.m_location.X_get(), m_location.X_get()), 
			Math.Min (other.m_location.Y_get (), m_location.Y_get ())), 
			new ScreenPoint (Math.Max (other.Right_get(), Right_get()), 
			Math.Max (other.Bottom_get(), Bottom_get())));
		return result;
	}

	/// <summary lang="cs" group="Reconfigurers.Env">
	///Проверяет, содержится ли точка в текущей области.
	///</summary>
	///<param name="point">проверяемая точка</param>
	///<returns>
	///TRUE - содержится, FALSE - нет
	///</returns>
	///<remarks>none</remarks>
	[return: MarshalAs(UnmanagedType.U1)]
	public bool Contains(ScreenPoint point) {
		// Edges are inclusive: with left 0 and width 10, X from 0 to 9 is contained.
		if (point.X_get()<=Right_get() &&
			point.X_get()>=m_location.X_get() &&
			point.Y_get()<=Bottom_get() &&
			point.Y_get()>=m_location.Y_get()) return true;

		return false;		
	}

	public bool IsValid 
	{
		[return: MarshalAs(UnmanagedType.U1)]
		get {
			return IsValid_get();
		}
	}

	/// <summary lang="cs" group="Reconfigurers.Env">
	///Проверяет, соответствует ли текущая область заданной.
	///</summary>
	///<param name="other">область для сравнения</param>
	///<returns>
	///TRUE - соответствует, FALSE - нет
	///</returns>
	///<remarks>none</remarks>
	[return: MarshalAs(UnmanagedType.U1)]
	public bool Equals ( ref Rect2D other ) {
			// Compared by corners, so rectangles with the same corner and size are equal.
			ScreenPoint otherRightBottom = other.RightBottom_get();
			if (m_location.Equals(ref other.m_location) &&
				RightBottom_get().Equals(ref otherRightBottom)) return true;

			return false;
	}
	internal Int32 Left_get () {
		return m_location.X_get();
	}

	internal Int32 Top_get () {
		return m_location.Y_get();
	}

	internal Int32 Right_get () { 
		// Inclusive right edge: left 10 and width 10 give 19; an empty rectangle gives left - 1.
		return m_location.X_get() + m_size.X_get() - 1;
	}

	internal Int32 Bottom_get () { 
		return m_location.Y_get() + m_size.Y_get() - 1;
	}

	internal ScreenPoint LeftTop_get () {
		return m_location;
	}

	internal void LeftTop_set ( ScreenPoint value ) {
		#region Set setter arm
		ScreenPoint new_value_for_mLeftTop = value;
		m_location = new_value_for_mLeftTop;

		#endregion
	}

	internal ScreenPoint RightBottom_get () {
		return new ScreenPoint (Right_get(), Bottom_get());
	}

	internal void RightBottom_set ( ScreenPoint value ) {
		#region Set setter arm
		ScreenPoint new_value_for_mRightBottom = value;
		m_size = new ScreenPoint (new_value_for_mRightBottom.X_get () - m_location.X_get () + 1, new_value_for_mRightBottom.Y_get () - m_location.Y_get () + 1);

		#endregion
	}

	internal Int32 Width_get () {
		return m_size.X_get();
	}

	internal Int32 Height_get () {
		return m_size.Y_get();
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal bool IsValid_get () {
		// A rectangle with a zero or negative width or height counts as empty.
		if (m_size.X_get() <= 0 || m_size.Y_get() <= 0) return false;
		return true;
	}
}
}
