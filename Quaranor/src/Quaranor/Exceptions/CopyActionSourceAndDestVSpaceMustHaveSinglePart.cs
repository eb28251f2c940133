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
public class CopyActionSourceAndDestVSpaceMustHaveSinglePart:Base
{///ID class
/// <summary>
/// Error code this exception reports through GetExceptionID; it sits one below the code of
/// DrawActionSourceAndDestVSpaceCannotBeSame.
/// </summary>
public static Int32 CopyExceptionCode = -2147220951;

 /// <summary lang="cs" group="Exceptions.Env">
    /// Конструктор.
    /// </summary>
    /// <returns>
    /// none
    /// </returns>
    public CopyActionSourceAndDestVSpaceMustHaveSinglePart() : base () {}
    	private void ReleaseManagedResources() {}

    /// <summary lang="cs" group="Exceptions.Env">
    /// Получить идентификатор класса.
    /// </summary>
    /// <returns>
    /// Идентификатор класса
    /// </returns>
    public override Int32 GetExceptionID() {
    	return CopyExceptionCode;
    }


    ///
    /// Общая функция очистки.
    ///
    [HandleProcessCorruptedStateExceptions]
    protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool release) {
    	// When releasing, base.Dispose(true) runs in a finally block, so the base class is still
    	// cleaned up even if local release throws.
    	if (release) {
    		try {
    			ReleaseManagedResources();
    		} finally {
    			base.Dispose(true);
    		}
    		return;
    	}
    	// Without release, only the base class is asked to clean up; no local resources are
    	// touched.
    	base.Dispose(false);
    }
}
}
