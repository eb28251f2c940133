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
public class ActionRequiresIntensityAttribute:Base
{///ID class
/// <summary>
/// Error code returned by GetExceptionID for a missing intensity attribute; keep it distinct from
/// the neighbouring codes.
/// </summary>
public static Int32 IntensityExceptionCode = -2147220947;

 /// <summary lang="cs" group="Exceptions.Env">
    /// Конструктор.
    /// </summary>
    /// <returns>
    /// none
    /// </returns>
    public ActionRequiresIntensityAttribute() : base () {}
    	private void ReleaseManagedResources() {}

    /// <summary lang="cs" group="Exceptions.Env">
    /// Получить идентификатор класса.
    /// </summary>
    /// <returns>
    /// Идентификатор класса
    /// </returns>
    public override Int32 GetExceptionID() {
    	return IntensityExceptionCode;
    }


    ///
    /// Общая функция очистки.
    ///
    [HandleProcessCorruptedStateExceptions]
    protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool release) {
    	if (release) {
    		try {
    			// Local release comes first and the base cleanup follows in finally, whatever
    			// happens.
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
