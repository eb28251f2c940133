namespace Quaranor {
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
/// <summary>
/// Read-only extent; the fields are never set in the shown code, so a default value is 0 by 0 by 0.
/// </summary>
public partial struct Dimensions3D 
{
	private Int32 m_width;
	private Int32 m_height;
	private Int32 m_depth;

	/// <summary lang="cs" group="private">
	/// deprecated
	/// </summary>
	public Int32 Width { 
		get { 
			return m_width; 
		}
	}
	public Int32 Width_get() { 
			return m_width; 
	}


	/// <summary lang="cs" group="private">
	/// deprecated
	/// </summary>
	public Int32 Height { 
		get { 
			return m_height; 
		}
	}	
	public Int32 Height_get() { 
			return m_height; 
	}


	/// <summary lang="cs" group="private">
	/// deprecated
	/// </summary>
	public Int32 Depth { 
		get { 
			return m_depth; 
		}
	}	
	public Int32 Depth_get() { 
			return m_depth; 
	}


/// <summary lang="cs" group="Operators.Env">
	///Дополнительный оператор. Оператор сравнения.
	///</summary>
	///<param name="lhs">левый оператор</param>
	///<param name="rhs">правый оператор</param>
	///<returns>
	///TRUE - операторы равны, FALSE - неравны
	///</returns>
	///<remarks>none</remarks>
		[return: MarshalAs(UnmanagedType.U1)]
		[SpecialName]
        public static bool op_Equality ( ref Dimensions3D lhs, ref Dimensions3D rhs ) {
			// Equal only when all three extents match exactly, field by field.
			if ((lhs.m_width == rhs.m_width) && 
				(lhs.m_height == rhs.m_height) && 
				(lhs.m_depth == rhs.m_depth)) return true;

			return false;
		}

		/// <summary lang="cs" group="Operators.Env">
		///Дополнительный оператор. Оператор сравнения.
		///</summary>
		///<param name="lhs">левый оператор</param>
		///<param name="rhs">правый оператор</param>
		///<returns>
		///TRUE - операторы не равны, FALSE - равны
		///</returns>
		///<remarks>none</remarks>
		[return: MarshalAs(UnmanagedType.U1)]
		[SpecialName]
        public static bool op_Inequality ( ref Dimensions3D lhs, ref Dimensions3D rhs ) {
			// Defined as the exact negation of op_Equality, so the two can never disagree.
			return !(op_Equality (ref lhs, ref rhs));
		}
}
}
