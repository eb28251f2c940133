namespace Quaranor.Exceptions {
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
/// <summary lang="cs" group="Exceptions.Env">
/// класс исключения.
/// Область значимости этого исключения ограничена локальной неисполняемой областью кода.
/// </summary>
/// <returns>
///none
/// </returns>
public class DrawActionSourceAndDestVSpaceCannotBeSame:Base
{///ID class
/// <summary>
/// Error code returned by GetExceptionID; the five action exceptions use consecutive codes, so each
/// value must stay distinct.
/// </summary>
public static Int32 DrawExceptionCode = -2147220950;

 /// <summary lang="cs" group="Exceptions.Env">
    /// Конструктор.
    /// </summary>
    /// <returns>
    /// none
    /// </returns>
    public DrawActionSourceAndDestVSpaceCannotBeSame() : base () {}
    	private void ReleaseManagedResources() {}

    /// <summary lang="cs" group="Exceptions.Env">
    /// Получить идентификатор класса.
    /// </summary>
    /// <returns>
    /// Идентификатор класса
    /// </returns>
    public override Int32 GetExceptionID() {
    	return DrawExceptionCode;
    }


    ///
    /// Общая функция очистки.
    ///
    [HandleProcessCorruptedStateExceptions]
    protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool release) {
    	// The base cleanup runs in finally, so a throw from local release cannot skip it.
    	if (release) {
    		try {
    			ReleaseManagedResources();
    		} finally {
    			base.Dispose(true);
    		}
    		return;
    	}
    	base.Dispose(false);
    }
}
}
