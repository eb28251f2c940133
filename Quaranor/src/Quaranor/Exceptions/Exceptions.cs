/*
 * Defines the program's exception types and the settings used when an assertion fails. Config
 * holds static captions and messages, set once by its static constructor, plus a reporter slot
 * whose Report method receives an expression, a core-fault flag, a file and a line. Every
 * exception derives from Base, which joins Exception with IDisposable and exposes a source file
 * and line read from native 8-bit strings. Each concrete type returns its own numeric id and
 * repeats one dispose pattern that releases its own level before passing control up to its parent.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace Quaranor.Exceptions
{
	/// <summary>
	/// Static settings shared by the whole process; the type initializer runs Initialize before any
	/// of these fields is first read or written, so a value assigned by other code afterwards is
	/// not overwritten.
	/// </summary>
	public class Config
	{
		public static string Caption;
		public static string AssertionFailedMessage;
		public static string ExpressionMessage;
		/// <summary>
		/// Initialize gives Reporter no value, so it stays null until other code assigns an
		/// implementation of AssertionFailureReporter.
		/// </summary>
		public static Config.AssertionFailureReporter Reporter;
		public static bool ShowFileLineInShortFormat;

		private static void Initialize()
		{
			Caption = "Internal error";
			AssertionFailedMessage = "The program's integrity has been violated. The safest action now is to abort. You can retry at your own risk and attempt to save your work. Please pass the following information to our tech support personnel:\n";
			ExpressionMessage = "";
			ShowFileLineInShortFormat = true;
		}

		static Config()
		{
			// Runs once, before the first use of any static member of Config.
			Config.Initialize();
		}
		/// <summary>
		/// The abstract reporter that is called when an assertion fails
		/// </summary>
		public abstract class AssertionFailureReporter
		{
			/// <summary>
			/// Both the return value and coreFault are marshalled as one-byte values, so when this
			/// call crosses into unmanaged code each bool is a single byte instead of the default
			/// four-byte Win32 BOOL.
			/// </summary>
			[return: MarshalAs(UnmanagedType.U1)]
			public abstract bool Report(string expression, [MarshalAs(UnmanagedType.U1)] bool coreFault, string file, string line);
		}
	}
	/// <summary>
	/// Holds the source file and line an exception was raised from
	/// </summary>
	public struct AuxiliaryInfo
	{
		/// <summary>
		/// Stores the two pointers as given without copying the bytes behind them, so that memory
		/// must stay valid and zero-terminated for as long as File or Line may be read.
		/// </summary>
		public unsafe AuxiliaryInfo(sbyte* f, sbyte* l)
		{
			this.file = f;
			this.line = l;
		}

		public unsafe sbyte* file;
		public unsafe sbyte* line;
	}
	/// <summary>
	/// Base class for the program's exceptions; each exception type has its own numeric identifier
	/// </summary>
	public abstract class Base : Exception, IDisposable
	{
		private AuxiliaryInfo m_auxiliaryInfo;

		/// <summary>
		/// Builds a new string on every read by copying bytes from the pointer up to the first zero
		/// byte; a null pointer, as in a default AuxiliaryInfo, yields an empty string.
		/// </summary>
		public unsafe string File
		{
			get
			{
				return new string(this.m_auxiliaryInfo.file);
			}
		}

		/// <summary>
		/// Same conversion as File applied to the line pointer, so the line comes back as text, not
		/// as an integer.
		/// </summary>
		public unsafe string Line
		{
			get
			{
				return new string(this.m_auxiliaryInfo.line);
			}
		}

		/// <summary>
		/// Each concrete subclass returns its own static id field; the field is read at call time,
		/// so reassigning that public field changes what later calls return.
		/// </summary>
		public abstract int GetExceptionID();

		/// <summary>
		/// Private, so it is not overridden: every subclass declares its own private Release, and
		/// each level's Dispose(bool) calls only the one in its own class.
		/// </summary>
		private void Release()
		{
		}

		#region IDisposable Members
		/// <summary>
		/// End of the dispose chain: subclasses reach it last with disposing true after their own
		/// Release; with false it does nothing.
		/// </summary>
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				this.Release();
			}
		}

		public void Dispose()
		{
			this.Dispose(true);
			// Tells the runtime not to run a finalizer for this object once Dispose has done the
			// cleanup.
			GC.SuppressFinalize(this);
		}
		#endregion IDisposable Members

		/// <summary>
		/// Public, static and not readonly, so any code can change it; it is positive, unlike every
		/// subclass id below.
		/// </summary>
		public static int BaseExceptionId = 90;
	}

	#region PRIMITIVE DOMAIN
	/// <summary>
	/// Base class for internal errors of the program.
	/// </summary>
	public class InternalError : Base
	{
		#region Structors
		/// <summary>
		/// Every type here has only a parameterless constructor, so Message is the default text
		/// Exception supplies and no inner exception is attached.
		/// </summary>
		public InternalError()
		{
		}
		#endregion Structors

		#region Accessors
		private void Release()
		{
		}
		#endregion Accessors

		#region Inherited
		public override int GetExceptionID()
		{
			return InternalError.InternalErrorId;
		}

		/// <summary>
		/// The attribute marks this method's exception handling as also covering
		/// corrupted-process-state exceptions, such as access violations, on .NET Framework.
		/// </summary>
		[HandleProcessCorruptedStateExceptions]
		protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			// Only a true disposing call runs this level's Release, and that call
			// always passes true up the chain.
			if (disposing)
			{
				// The finally makes sure the parent's Dispose runs even if this level's Release
				// throws, so cleanup always continues up to Base.
				try
				{
					this.Release();
				}
				finally
				{
					base.Dispose(true);
				}
				// Returning here keeps a disposing call out of the false branch below, so the
				// parent's Dispose is entered exactly once.
				return;
			}
			// With disposing false this level skips its own Release and only forwards the flag; in
			// Base that path does nothing.
			base.Dispose(false);
		}

		#endregion Inherited

		/// <summary>
		/// Ids run consecutively: InternalError has the lowest, and each type below in this file
		/// takes the next value up, ending 14 higher at BackbufferFormatAbsentId.
		/// </summary>
		public static int InternalErrorId = -2147220991;
	}
	/// <summary>
	/// An exception that has leaked from previous error catches. Execution cannot continue
	/// </summary>
	public class Unexpected : InternalError
	{
		#region Structors
		public Unexpected()
		{
		}
		#endregion Structors

		#region Accessors
		/// <summary>
		/// Private to this class; it does not replace InternalError's Release, which still runs
		/// when base.Dispose(true) is called below.
		/// </summary>
		private void Release()
		{
		}
		#endregion Accessors

		#region Inherited
		public override int GetExceptionID()
		{
			return Unexpected.UnexpectedId;
		}

		[HandleProcessCorruptedStateExceptions]
		protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				try
				{
					this.Release();
				}
				finally
				{
					// Trace for Dispose() on Unexpected: Unexpected.Release, then
					// InternalError.Dispose(true) runs InternalError's Release, then
					// Base.Dispose(true) runs Base's Release, from most derived to least.
					base.Dispose(true);
				}
				return;
			}
			base.Dispose(false);
		}
		#endregion Inherited

		public static int UnexpectedId = -2147220990;
	}
	/// <summary>
	/// The control flow has been led through a not-implemented feature
	/// </summary>
	public class NotImplemented : InternalError
	{
		#region Structors
		public NotImplemented()
		{
		}
		#endregion Structors

		#region Accessors
		private void Release()
		{
		}
		#endregion Accessors

		#region Inherited
		/// <summary>
		/// A handler catching InternalError also catches Unexpected, NotImplemented and
		/// AssertionFailed; each still returns its own id here, so such a handler can tell them
		/// apart.
		/// </summary>
		public override int GetExceptionID()
		{
			return NotImplemented.NotImplementedId;
		}

		[HandleProcessCorruptedStateExceptions]
		protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				try
				{
					this.Release();
				}
				finally
				{
					base.Dispose(true);
				}
				return;
			}
			base.Dispose(false);
		}

		#endregion Inherited

		public static int NotImplementedId = -2147220989;
	}
	/// <summary>
	/// The application has hit an assertion.
	/// </summary>
	public class AssertionFailed : InternalError
	{
		#region Structors
		public AssertionFailed()
		{
		}
		#endregion Structors

		#region Accessors
		private void Release()
		{
		}
		#endregion Accessors

		#region Inherited
		public override int GetExceptionID()
		{
			// Returns the next id after NotImplementedId.
			return AssertionFailed.AssertionFailedId;
		}

		[HandleProcessCorruptedStateExceptions]
		protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				try
				{
					this.Release();
				}
				finally
				{
					base.Dispose(true);
				}
				return;
			}
			base.Dispose(false);
		}
		#endregion Inherited

		public static int AssertionFailedId = -2147220988;
	}
	/// <summary>
	/// The user's workbench is no longer in a renderable state
	/// </summary>
	public class RenderFail : Base
	{
		#region Structors
		public RenderFail()
		{
		}
		#endregion Structors

		#region Accessors
		private void Release()
		{
		}
		#endregion Accessors

		#region Inherited
		public override int GetExceptionID()
		{
			return RenderFail.RenderFailId;
		}

		[HandleProcessCorruptedStateExceptions]
		protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				try
				{
					this.Release();
				}
				finally
				{
					base.Dispose(true);
				}
				return;
			}
			base.Dispose(false);
		}
		#endregion Inherited

		public static int RenderFailId = -2147220987;
	}
	/// <summary>
	/// Base class for errors of the display device
	/// </summary>
	public class DisplayError : Base
	{
		#region Structors
		/// <summary>
		/// Parent of the nine display types that follow; catching DisplayError catches each of
		/// them.
		/// </summary>
		public DisplayError()
		{
		}
		#endregion Structors
		#region Accessors
		private void Release()
		{
		}
		#endregion Accessors
		#region Inherited
		public override int GetExceptionID()
		{
			return DisplayError.DisplayErrorId;
		}

		[HandleProcessCorruptedStateExceptions]
		protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				try
				{
					this.Release();
				}
				finally
				{
					base.Dispose(true);
				}
				return;
			}
			base.Dispose(false);
		}
		#endregion Inherited
		/// <summary>
		/// One above RenderFailId and one below the first display-specific id.
		/// </summary>
		public static int DisplayErrorId = -2147220986;
	}
	/// <summary>
	/// No appropriate display driver could be found
	/// </summary>
	public class CannotFindAppropriateDriver : DisplayError
	{
		#region Structors
		public CannotFindAppropriateDriver()
		{
		}
		#endregion Structors

		#region Accessors
		private void Release()
		{
		}
		#endregion Accessors

		#region Inherited
		public override int GetExceptionID()
		{
			// The id field's name differs from the class name; this method reads it explicitly.
			return CannotFindAppropriateDriver.CannotFindDriverId;
		}
		[HandleProcessCorruptedStateExceptions]
		protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				try
				{
					this.Release();
				}
				finally
				{
					base.Dispose(true);
				}
				return;
			}
			base.Dispose(false);
		}
		#endregion Inherited
		public static int CannotFindDriverId = -2147220985;
	}
	/// <summary>
	/// Like the other display types, disposal runs its own Release, then DisplayError's, then
	/// Base's.
	/// </summary>
	public class CannotRetrieveDeviceInfo : DisplayError
	{
		#region Structors
		public CannotRetrieveDeviceInfo()
		{
		}
		#endregion Structors
		#region Accessors
		private void Release()
		{
		}
		#endregion Accessors
		#region Inherited
		public override int GetExceptionID()
		{
			return CannotRetrieveDeviceInfo.CannotRetrieveDeviceInfoId;
		}

		[HandleProcessCorruptedStateExceptions]
		protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				try
				{
					this.Release();
				}
				finally
				{
					base.Dispose(true);
				}
				return;
			}
			base.Dispose(false);
		}
		#endregion Inherited
		public static int CannotRetrieveDeviceInfoId = -2147220984;
	}
	public class CannotCreateDirect3D8 : DisplayError
	{
		#region Structors
		public CannotCreateDirect3D8()
		{
		}
		#endregion Structors
		#region Accessors
		private void Release()
		{
		}
		#endregion Accessors
		#region Inherited
		public override int GetExceptionID()
		{
			return CannotCreateDirect3D8.CannotCreateDirect3D8Id;
		}

		[HandleProcessCorruptedStateExceptions]
		protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				try
				{
					this.Release();
				}
				finally
				{
					// For this type the chain with disposing true is its own Release, then
					// DisplayError's, then Base's.
					base.Dispose(true);
				}
				return;
			}
			base.Dispose(false);
		}
		#endregion Inherited
		public static int CannotCreateDirect3D8Id = -2147220983;
	}
	public class CannotCreateDevice : DisplayError
	{
		#region Structors
		public CannotCreateDevice()
		{
		}
		#endregion Structors
		#region Accessors
		private void Release()
		{
		}
		#endregion Accessors
		#region Inherited
		public override int GetExceptionID()
		{
			return CannotCreateDevice.CannotCreateDeviceId;
		}
		[HandleProcessCorruptedStateExceptions]
		protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				try
				{
					this.Release();
				}
				finally
				{
					base.Dispose(true);
				}
				return;
			}
			base.Dispose(false);
		}
		#endregion Inherited
		public static int CannotCreateDeviceId = -2147220982;
	}
	/// <summary>
	/// Same dispose pattern and id scheme as its siblings; only the id value differs.
	/// </summary>
	public class CannotRestoreDevice : DisplayError
	{
		#region Structors
		public CannotRestoreDevice()
		{
		}
		#endregion Structors
		#region Accessors
		private void Release()
		{
		}
		#endregion Accessors
		#region Inherited
		public override int GetExceptionID()
		{
			return CannotRestoreDevice.CannotRestoreDeviceId;
		}

		[HandleProcessCorruptedStateExceptions]
		protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				try
				{
					this.Release();
				}
				finally
				{
					base.Dispose(true);
				}
				return;
			}
			base.Dispose(false);
		}
		#endregion Inherited
		public static int CannotRestoreDeviceId = -2147220981;
	}
	public class CannotCreateBackBuffer : DisplayError
	{
		#region Structors
		public CannotCreateBackBuffer()
		{
		}
		#endregion Structors
		#region Accessors
		private void Release()
		{
		}
		#endregion Accessors
		#region Inherited
		public override int GetExceptionID()
		{
			return CannotCreateBackBuffer.CannotCreateBackBufferId;
		}

		[HandleProcessCorruptedStateExceptions]
		protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				try
				{
					this.Release();
				}
				finally
				{
					base.Dispose(true);
				}
				return;
			}
			base.Dispose(false);
		}
		#endregion Inherited
		public static int CannotCreateBackBufferId = -2147220980;
	}
	/// <summary>
	/// Derives from DisplayError, so a handler for that parent type catches it.
	/// </summary>
	public class CannotCreateStencilBuffer : DisplayError
	{
		#region Structors
		public CannotCreateStencilBuffer()
		{
		}
		#endregion Structors
		#region Accessors
		private void Release()
		{
		}
		#endregion Accessors
		#region Inherited
		public override int GetExceptionID()
		{
			return CannotCreateStencilBuffer.CannotCreateStencilBufferId;
		}

		[HandleProcessCorruptedStateExceptions]
		protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				try
				{
					this.Release();
				}
				finally
				{
					base.Dispose(true);
				}
				return;
			}
			base.Dispose(false);
		}
		#endregion Inherited
		public static int CannotCreateStencilBufferId = -2147220979;
	}
	public class CannotCreateRenderableBuffer : DisplayError
	{
		#region Structors
		public CannotCreateRenderableBuffer()
		{
		}
		#endregion Structors
		#region Accessors
		private void Release()
		{
		}
		#endregion Accessors
		#region Inherited
		public override int GetExceptionID()
		{
			return CannotCreateRenderableBuffer.CannotCreateRenderableBufferId;
		}

		[HandleProcessCorruptedStateExceptions]
		protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				try
				{
					this.Release();
				}
				finally
				{
					base.Dispose(true);
				}
				return;
			}
			base.Dispose(false);
		}
		#endregion Inherited
		public static int CannotCreateRenderableBufferId = -2147220978;
	}
	/// <summary>
	/// Last type in the sequence; its id is the highest of the negative ids here.
	/// </summary>
	public class BackbufferFormatForTheDisplayModeAbsents : DisplayError
	{
		#region Structors
		public BackbufferFormatForTheDisplayModeAbsents()
		{
		}
		#endregion Structors
		#region Accessors
		private void Release()
		{
		}
		#endregion Accessors
		#region Inherited
		public override int GetExceptionID()
		{
			return BackbufferFormatForTheDisplayModeAbsents.BackbufferFormatAbsentId;
		}

		[HandleProcessCorruptedStateExceptions]
		protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				try
				{
					this.Release();
				}
				finally
				{
					base.Dispose(true);
				}
				return;
			}
			base.Dispose(false);
		}
		#endregion Inherited
		/// <summary>
		/// Equals InternalErrorId plus 14.
		/// </summary>
		public static int BackbufferFormatAbsentId = -2147220977;
	}
	#endregion PRIMITIVE DOMAIN
}
