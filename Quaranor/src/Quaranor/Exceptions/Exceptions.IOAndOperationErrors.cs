using System.Runtime.ExceptionServices;

namespace Quaranor.Exceptions
{
	/// <summary>
	/// Identifiers in this file go up by one in declaration order, from -2147220976 here to
	/// -2147220952 for CopyActionSourceAndDestVSpaceCannotBeSame, 25 values in all. A new error
	/// type needs a value not already taken, because two types sharing one would report the same
	/// identifier and could not be told apart by it.
	/// </summary>
	public class NotEnoughVideoMemory : DisplayError
	{
		// use default message

		#region Constructors
		public NotEnoughVideoMemory ()
		{
		}
		#endregion

		#region Methods public

		/// <summary>
		/// Returns error identifier.
		/// </summary>
		/// <returns></returns>
		public override int GetExceptionID ()
		{
			// The identifier is read from a public static field on each call, so any assignment to
			// that field changes what every instance of this type reports from then on.
			return NotEnoughVideoMemory.NotEnoughVideoMemoryExceptionId;
		} // end of GetExceptionID() ------------------------------

		#endregion

		#region Methods protected

		/// <summary>
		/// Finalizes unmanaged resources.
		/// </summary>
		/// <param name="bDisposing">
		/// Indicates, wheter it is deterministic unmanaged resources finalization.
		/// </param>
		[HandleProcessCorruptedStateExceptions]
		protected override void Dispose (bool bDisposing)
		{
			// True on a deterministic Dispose call. False on the finalizer path, where only the
			// base cleanup runs and this type's own _Dispose is skipped, since other managed
			// objects may already have been finalized by then.
			if (bDisposing)
			{
				// The finally makes base.Dispose still run when _Dispose throws, so the base is
				// disposed on this branch either way.
				try
				{
					// This type's own cleanup comes before the base's so it runs while base state
					// is still intact. Moving it after base.Dispose would reverse that order.
					_Dispose();
				}
				finally
				{
					// dispose base
					base.Dispose (bDisposing);
				}
			}
			else
			{
				// dispose base
				base.Dispose (bDisposing);
			}
		} // end of Dispose() ---------------------------

		#endregion

		#region Private methods
		/// <summary>
		/// Empty, because this type has no instance fields to release. Anything added here runs
		/// only when bDisposing is true.
		/// </summary>
		private void _Dispose ()
		{
		}
		#endregion

		#region Constants
		/// <summary>
		/// Global exception identifier.
		/// </summary>
		public static int			NotEnoughVideoMemoryExceptionId = -2147220976;
		#endregion
	}

	/// <summary>
	/// Like the other DisplayError types it takes no arguments and holds no instance state, so
	/// every instance reports the same identifier, -2147220975.
	/// </summary>
	public class UnsupportedBitsDepth : DisplayError
	{
		// use default message

		#region Constructors
		public UnsupportedBitsDepth ()
		{
		}
		#endregion

		#region Methods public

		/// <summary>
		/// Returns error identifier.
		/// </summary>
		/// <returns></returns>
		public override int GetExceptionID ()
		{
			return UnsupportedBitsDepth.UnsupportedBitsDepthExceptionId;
		} // end of GetExceptionID() ------------------------------

		#endregion

		#region Methods protected

		/// <summary>
		/// Finalizes unmanaged resources.
		/// </summary>
		/// <param name="bDisposing">
		/// Indicates, wheter it is deterministic unmanaged resources finalization.
		/// </param>
		[HandleProcessCorruptedStateExceptions]
		protected override void Dispose (bool bDisposing)
		{
			if (bDisposing)
			{
				try
				{
					_Dispose();
				}
				finally
				{
					// dispose base
					base.Dispose (bDisposing);
				}
			}
			else
			{
				// dispose base
				base.Dispose (bDisposing);
			}
		} // end of Dispose() ---------------------------

		#endregion

		#region Private methods
		private void _Dispose ()
		{
		}
		#endregion

		#region Constants
		/// <summary>
		/// Global exception identifier.
		/// </summary>
		public static int			UnsupportedBitsDepthExceptionId = -2147220975;
		#endregion
	}

	/// <summary>
	/// Identifier -2147220974, held in BitDepthAndAlphaBlendingExceptionId. That field name is
	/// shorter than the class name, so a search on the full class name followed by ExceptionId will
	/// not find it.
	/// </summary>
	public class BitDepthAndAlphaBlendingAreIncompatible : DisplayError
	{
		// use default message

		#region Constructors
		public BitDepthAndAlphaBlendingAreIncompatible ()
		{
		}
		#endregion

		#region Methods public

		/// <summary>
		/// Returns error identifier.
		/// </summary>
		/// <returns></returns>
		public override int GetExceptionID ()
		{
			return BitDepthAndAlphaBlendingAreIncompatible.BitDepthAndAlphaBlendingExceptionId;
		} // end of GetExceptionID() ------------------------------

		#endregion

		#region Methods protected

		/// <summary>
		/// Finalizes unmanaged resources.
		/// </summary>
		/// <param name="bDisposing">
		/// Indicates, wheter it is deterministic unmanaged resources finalization.
		/// </param>
		[HandleProcessCorruptedStateExceptions]
		protected override void Dispose (bool bDisposing)
		{
			if (bDisposing)
			{
				try
				{
					_Dispose();
				}
				finally
				{
					// dispose base
					base.Dispose (bDisposing);
				}
			}
			else
			{
				// dispose base
				base.Dispose (bDisposing);
			}
		} // end of Dispose() ---------------------------

		#endregion

		#region Private methods
		private void _Dispose ()
		{
		}
		#endregion

		#region Constants
		/// <summary>
		/// Global exception identifier.
		/// </summary>
		public static int			BitDepthAndAlphaBlendingExceptionId = -2147220974;
		#endregion
	}

	/// <summary>
	/// Identifier -2147220973, held in BitDepthDisplayModeExceptionId. This is the last of the four
	/// DisplayError types, whose values run from -2147220976 to -2147220973.
	/// </summary>
	public class BitDepthIsNotSupportedForTheDisplayMode : DisplayError
	{
		// use default message

		#region Constructors
		public BitDepthIsNotSupportedForTheDisplayMode ()
		{
		}
		#endregion

		#region Methods public

		/// <summary>
		/// Returns error identifier.
		/// </summary>
		/// <returns></returns>
		public override int GetExceptionID ()
		{
			return BitDepthIsNotSupportedForTheDisplayMode.BitDepthDisplayModeExceptionId;
		} // end of GetExceptionID() ------------------------------

		#endregion

		#region Methods protected

		/// <summary>
		/// Finalizes unmanaged resources.
		/// </summary>
		/// <param name="bDisposing">
		/// Indicates, wheter it is deterministic unmanaged resources finalization.
		/// </param>
		[HandleProcessCorruptedStateExceptions]
		protected override void Dispose (bool bDisposing)
		{
			if (bDisposing)
			{
				try
				{
					_Dispose();
				}
				finally
				{
					// dispose base
					base.Dispose (bDisposing);
				}
			}
			else
			{
				// dispose base
				base.Dispose (bDisposing);
			}
		} // end of Dispose() ---------------------------

		#endregion

		#region Private methods
		private void _Dispose ()
		{
		}
		#endregion

		#region Constants
		/// <summary>
		/// Global exception identifier.
		/// </summary>
		public static int			BitDepthDisplayModeExceptionId = -2147220973;
		#endregion
	}

	/// <summary>
	/// IOError is the parent of BadPath through FileLoadFail. Each of those overrides
	/// GetExceptionID, so an instance caught as IOError reports its own subclass identifier, not
	/// -2147220972. To handle the whole group, test the type rather than compare against
	/// IOErrorExceptionId.
	/// </summary>
	public class IOError : Base
	{
		// use default message

		#region Constructors
		public IOError ()
		{
		}
		#endregion

		#region Methods public

		/// <summary>
		/// Returns error identifier.
		/// </summary>
		/// <returns></returns>
		public override int GetExceptionID ()
		{
			// Only an instance whose exact type is IOError returns this value; every subclass in
			// this file returns its own.
			return IOError.IOErrorExceptionId;
		} // end of GetExceptionID() ------------------------------

		#endregion

		#region Methods protected

		/// <summary>
		/// Finalizes unmanaged resources.
		/// </summary>
		/// <param name="bDisposing">
		/// Indicates, wheter it is deterministic unmanaged resources finalization.
		/// </param>
		[HandleProcessCorruptedStateExceptions]
		protected override void Dispose (bool bDisposing)
		{
			// On the finalizer path this type skips its own cleanup and runs only the base's.
			if (bDisposing)
			{
				// The finally keeps base.Dispose running when _Dispose throws. Subclasses reach
				// this method through their own base.Dispose call.
				try
				{
					_Dispose();
				}
				finally
				{
					// dispose base
					base.Dispose (bDisposing);
				}
			}
			else
			{
				// dispose base
				base.Dispose (bDisposing);
			}
		} // end of Dispose() ---------------------------

		#endregion

		#region Private methods
		private void _Dispose ()
		{
		}
		#endregion

		#region Constants
		/// <summary>
		/// Global exception identifier.
		/// </summary>
		public static int			IOErrorExceptionId = -2147220972;
		#endregion
	}

	/// <summary>
	/// Derives from IOError, so catch blocks for IOError also receive it. Its own identifier is
	/// -2147220971.
	/// </summary>
	public class BadPath : IOError
	{
		// use default message

		#region Constructors
		public BadPath ()
		{
		}
		#endregion

		#region Methods public

		/// <summary>
		/// Returns error identifier.
		/// </summary>
		/// <returns></returns>
		public override int GetExceptionID ()
		{
			// Overrides the IOError value, so code comparing against IOErrorExceptionId will not
			// match a BadPath.
			return BadPath.BadPathExceptionId;
		} // end of GetExceptionID() ------------------------------

		#endregion

		#region Methods protected

		/// <summary>
		/// Finalizes unmanaged resources.
		/// </summary>
		/// <param name="bDisposing">
		/// Indicates, wheter it is deterministic unmanaged resources finalization.
		/// </param>
		[HandleProcessCorruptedStateExceptions]
		protected override void Dispose (bool bDisposing)
		{
			if (bDisposing)
			{
				try
				{
					_Dispose();
				}
				finally
				{
					// dispose base
					base.Dispose (bDisposing);
				}
			}
			else
			{
				// dispose base
				base.Dispose (bDisposing);
			}
		} // end of Dispose() ---------------------------

		#endregion

		#region Private methods
		private void _Dispose ()
		{
		}
		#endregion

		#region Constants
		/// <summary>
		/// Global exception identifier.
		/// </summary>
		public static int			BadPathExceptionId = -2147220971;
		#endregion
	}

	/// <summary>
	/// IOError subclass with identifier -2147220970.
	/// </summary>
	public class CannotWriteFile : IOError
	{
		// use default message

		#region Constructors
		public CannotWriteFile ()
		{
		}
		#endregion

		#region Methods public

		/// <summary>
		/// Returns error identifier.
		/// </summary>
		/// <returns></returns>
		public override int GetExceptionID ()
		{
			return CannotWriteFile.CannotWriteFileExceptionId;
		} // end of GetExceptionID() ------------------------------

		#endregion

		#region Methods protected

		/// <summary>
		/// Finalizes unmanaged resources.
		/// </summary>
		/// <param name="bDisposing">
		/// Indicates, wheter it is deterministic unmanaged resources finalization.
		/// </param>
		[HandleProcessCorruptedStateExceptions]
		protected override void Dispose (bool bDisposing)
		{
			if (bDisposing)
			{
				try
				{
					_Dispose();
				}
				finally
				{
					// dispose base
					base.Dispose (bDisposing);
				}
			}
			else
			{
				// dispose base
				base.Dispose (bDisposing);
			}
		} // end of Dispose() ---------------------------

		#endregion

		#region Private methods
		private void _Dispose ()
		{
		}
		#endregion

		#region Constants
		/// <summary>
		/// Global exception identifier.
		/// </summary>
		public static int			CannotWriteFileExceptionId = -2147220970;
		#endregion
	}

	/// <summary>
	/// IOError subclass with identifier -2147220969.
	/// </summary>
	public class CannotReadFile : IOError
	{
		// use default message

		#region Constructors
		public CannotReadFile ()
		{
		}
		#endregion

		#region Methods public

		/// <summary>
		/// Returns error identifier.
		/// </summary>
		/// <returns></returns>
		public override int GetExceptionID ()
		{
			return CannotReadFile.CannotReadFileExceptionId;
		} // end of GetExceptionID() ------------------------------

		#endregion

		#region Methods protected

		/// <summary>
		/// Finalizes unmanaged resources.
		/// </summary>
		/// <param name="bDisposing">
		/// Indicates, wheter it is deterministic unmanaged resources finalization.
		/// </param>
		[HandleProcessCorruptedStateExceptions]
		protected override void Dispose (bool bDisposing)
		{
			if (bDisposing)
			{
				try
				{
					_Dispose();
				}
				finally
				{
					// dispose base
					base.Dispose (bDisposing);
				}
			}
			else
			{
				// dispose base
				base.Dispose (bDisposing);
			}
		} // end of Dispose() ---------------------------

		#endregion

		#region Private methods
		private void _Dispose ()
		{
		}
		#endregion

		#region Constants
		/// <summary>
		/// Global exception identifier.
		/// </summary>
		public static int			CannotReadFileExceptionId = -2147220969;
		#endregion
	}

	/// <summary>
	/// IOError subclass with identifier -2147220968.
	/// </summary>
	public class CannotCreateFile : IOError
	{
		// use default message

		#region Constructors
		public CannotCreateFile ()
		{
		}
		#endregion

		#region Methods public

		/// <summary>
		/// Returns error identifier.
		/// </summary>
		/// <returns></returns>
		public override int GetExceptionID ()
		{
			return CannotCreateFile.CannotCreateFileExceptionId;
		} // end of GetExceptionID() ------------------------------

		#endregion

		#region Methods protected

		/// <summary>
		/// Finalizes unmanaged resources.
		/// </summary>
		/// <param name="bDisposing">
		/// Indicates, wheter it is deterministic unmanaged resources finalization.
		/// </param>
		[HandleProcessCorruptedStateExceptions]
		protected override void Dispose (bool bDisposing)
		{
			if (bDisposing)
			{
				try
				{
					_Dispose();
				}
				finally
				{
					// dispose base
					base.Dispose (bDisposing);
				}
			}
			else
			{
				// dispose base
				base.Dispose (bDisposing);
			}
		} // end of Dispose() ---------------------------

		#endregion

		#region Private methods
		private void _Dispose ()
		{
		}
		#endregion

		#region Constants
		/// <summary>
		/// Global exception identifier.
		/// </summary>
		public static int			CannotCreateFileExceptionId = -2147220968;
		#endregion
	}

	/// <summary>
	/// IOError subclass with identifier -2147220967.
	/// </summary>
	public class CannotDeleteFile : IOError
	{
		// use default message

		#region Constructors
		public CannotDeleteFile ()
		{
		}
		#endregion

		#region Methods public

		/// <summary>
		/// Returns error identifier.
		/// </summary>
		/// <returns></returns>
		public override int GetExceptionID ()
		{
			return CannotDeleteFile.CannotDeleteFileExceptionId;
		} // end of GetExceptionID() ------------------------------

		#endregion

		#region Methods protected

		/// <summary>
		/// Finalizes unmanaged resources.
		/// </summary>
		/// <param name="bDisposing">
		/// Indicates, wheter it is deterministic unmanaged resources finalization.
		/// </param>
		[HandleProcessCorruptedStateExceptions]
		protected override void Dispose (bool bDisposing)
		{
			if (bDisposing)
			{
				try
				{
					_Dispose();
				}
				finally
				{
					// dispose base
					base.Dispose (bDisposing);
				}
			}
			else
			{
				// dispose base
				base.Dispose (bDisposing);
			}
		} // end of Dispose() ---------------------------

		#endregion

		#region Private methods
		private void _Dispose ()
		{
		}
		#endregion

		#region Constants
		/// <summary>
		/// Global exception identifier.
		/// </summary>
		public static int			CannotDeleteFileExceptionId = -2147220967;
		#endregion
	}

	/// <summary>
	/// IOError subclass with identifier -2147220966.
	/// </summary>
	public class CannotCreateDirectory : IOError
	{
		// use default message

		#region Constructors
		public CannotCreateDirectory ()
		{
		}
		#endregion

		#region Methods public

		/// <summary>
		/// Returns error identifier.
		/// </summary>
		/// <returns></returns>
		public override int GetExceptionID ()
		{
			return CannotCreateDirectory.CannotCreateDirectoryExceptionId;
		} // end of GetExceptionID() ------------------------------

		#endregion

		#region Methods protected

		/// <summary>
		/// Finalizes unmanaged resources.
		/// </summary>
		/// <param name="bDisposing">
		/// Indicates, wheter it is deterministic unmanaged resources finalization.
		/// </param>
		[HandleProcessCorruptedStateExceptions]
		protected override void Dispose (bool bDisposing)
		{
			if (bDisposing)
			{
				try
				{
					_Dispose();
				}
				finally
				{
					// dispose base
					base.Dispose (bDisposing);
				}
			}
			else
			{
				// dispose base
				base.Dispose (bDisposing);
			}
		} // end of Dispose() ---------------------------

		#endregion

		#region Private methods
		private void _Dispose ()
		{
		}
		#endregion

		#region Constants
		/// <summary>
		/// Global exception identifier.
		/// </summary>
		public static int			CannotCreateDirectoryExceptionId = -2147220966;
		#endregion
	}

	/// <summary>
	/// IOError subclass with identifier -2147220965.
	/// </summary>
	public class CannotDeleteDirectory : IOError
	{
		// use default message

		#region Constructors
		public CannotDeleteDirectory ()
		{
		}
		#endregion

		#region Methods public

		/// <summary>
		/// Returns error identifier.
		/// </summary>
		/// <returns></returns>
		public override int GetExceptionID ()
		{
			return CannotDeleteDirectory.CannotDeleteDirectoryExceptionId;
		} // end of GetExceptionID() ------------------------------

		#endregion

		#region Methods protected

		/// <summary>
		/// Finalizes unmanaged resources.
		/// </summary>
		/// <param name="bDisposing">
		/// Indicates, wheter it is deterministic unmanaged resources finalization.
		/// </param>
		[HandleProcessCorruptedStateExceptions]
		protected override void Dispose (bool bDisposing)
		{
			if (bDisposing)
			{
				try
				{
					_Dispose();
				}
				finally
				{
					// dispose base
					base.Dispose (bDisposing);
				}
			}
			else
			{
				// dispose base
				base.Dispose (bDisposing);
			}
		} // end of Dispose() ---------------------------

		#endregion

		#region Private methods
		private void _Dispose ()
		{
		}
		#endregion

		#region Constants
		/// <summary>
		/// Global exception identifier.
		/// </summary>
		public static int			CannotDeleteDirectoryExceptionId = -2147220965;
		#endregion
	}

	/// <summary>
	/// Placed under IOError, so IOError handlers receive it too. Identifier -2147220964.
	/// </summary>
	public class InvalidXmlFile : IOError
	{
		// use default message

		#region Constructors
		public InvalidXmlFile ()
		{
		}
		#endregion

		#region Methods public

		/// <summary>
		/// Returns error identifier.
		/// </summary>
		/// <returns></returns>
		public override int GetExceptionID ()
		{
			return InvalidXmlFile.InvalidXmlFileExceptionId;
		} // end of GetExceptionID() ------------------------------

		#endregion

		#region Methods protected

		/// <summary>
		/// Finalizes unmanaged resources.
		/// </summary>
		/// <param name="bDisposing">
		/// Indicates, wheter it is deterministic unmanaged resources finalization.
		/// </param>
		[HandleProcessCorruptedStateExceptions]
		protected override void Dispose (bool bDisposing)
		{
			if (bDisposing)
			{
				try
				{
					_Dispose();
				}
				finally
				{
					// dispose base
					base.Dispose (bDisposing);
				}
			}
			else
			{
				// dispose base
				base.Dispose (bDisposing);
			}
		} // end of Dispose() ---------------------------

		#endregion

		#region Private methods
		private void _Dispose ()
		{
		}
		#endregion

		#region Constants
		/// <summary>
		/// Global exception identifier.
		/// </summary>
		public static int			InvalidXmlFileExceptionId = -2147220964;
		#endregion
	}

	/// <summary>
	/// Unrelated by type to SavingCanceled, which derives from Base. An IOError handler therefore
	/// catches a failed save but not a cancelled one. Identifier -2147220963.
	/// </summary>
	public class FileSaveFail : IOError
	{
		// use default message

		#region Constructors
		public FileSaveFail ()
		{
		}
		#endregion

		#region Methods public

		/// <summary>
		/// Returns error identifier.
		/// </summary>
		/// <returns></returns>
		public override int GetExceptionID ()
		{
			return FileSaveFail.FileSaveFailExceptionId;
		} // end of GetExceptionID() ------------------------------

		#endregion

		#region Methods protected

		/// <summary>
		/// Finalizes unmanaged resources.
		/// </summary>
		/// <param name="bDisposing">
		/// Indicates, wheter it is deterministic unmanaged resources finalization.
		/// </param>
		[HandleProcessCorruptedStateExceptions]
		protected override void Dispose (bool bDisposing)
		{
			if (bDisposing)
			{
				try
				{
					_Dispose();
				}
				finally
				{
					// dispose base
					base.Dispose (bDisposing);
				}
			}
			else
			{
				// dispose base
				base.Dispose (bDisposing);
			}
		} // end of Dispose() ---------------------------

		#endregion

		#region Private methods
		private void _Dispose ()
		{
		}
		#endregion

		#region Constants
		/// <summary>
		/// Global exception identifier.
		/// </summary>
		public static int			FileSaveFailExceptionId = -2147220963;
		#endregion
	}

	/// <summary>
	/// Its name ends in Exception, unlike its siblings, but it derives from IOError like them.
	/// Identifier -2147220962, held in FileAccessExceptionId.
	/// </summary>
	public class FileAccessException : IOError
	{
		// use default message

		#region Constructors
		public FileAccessException ()
		{
		}
		#endregion

		#region Methods public

		/// <summary>
		/// Returns error identifier.
		/// </summary>
		/// <returns></returns>
		public override int GetExceptionID ()
		{
			return FileAccessException.FileAccessExceptionId;
		} // end of GetExceptionID() ------------------------------

		#endregion

		#region Methods protected

		/// <summary>
		/// Finalizes unmanaged resources.
		/// </summary>
		/// <param name="bDisposing">
		/// Indicates, wheter it is deterministic unmanaged resources finalization.
		/// </param>
		[HandleProcessCorruptedStateExceptions]
		protected override void Dispose (bool bDisposing)
		{
			if (bDisposing)
			{
				try
				{
					_Dispose();
				}
				finally
				{
					// dispose base
					base.Dispose (bDisposing);
				}
			}
			else
			{
				// dispose base
				base.Dispose (bDisposing);
			}
		} // end of Dispose() ---------------------------

		#endregion

		#region Private methods
		private void _Dispose ()
		{
		}
		#endregion

		#region Constants
		/// <summary>
		/// Global exception identifier.
		/// </summary>
		public static int			FileAccessExceptionId = -2147220962;
		#endregion
	}

	/// <summary>
	/// Last IOError subclass, identifier -2147220961. LoadingCanceled, declared next, derives from
	/// Base, so a cancelled load does not reach an IOError handler.
	/// </summary>
	public class FileLoadFail : IOError
	{
		// use default message

		#region Constructors
		public FileLoadFail ()
		{
		}
		#endregion

		#region Methods public

		/// <summary>
		/// Returns error identifier.
		/// </summary>
		/// <returns></returns>
		public override int GetExceptionID ()
		{
			return FileLoadFail.FileLoadFailExceptionId;
		} // end of GetExceptionID() ------------------------------

		#endregion

		#region Methods protected

		/// <summary>
		/// Finalizes unmanaged resources.
		/// </summary>
		/// <param name="bDisposing">
		/// Indicates, wheter it is deterministic unmanaged resources finalization.
		/// </param>
		[HandleProcessCorruptedStateExceptions]
		protected override void Dispose (bool bDisposing)
		{
			if (bDisposing)
			{
				try
				{
					_Dispose();
				}
				finally
				{
					// dispose base
					base.Dispose (bDisposing);
				}
			}
			else
			{
				// dispose base
				base.Dispose (bDisposing);
			}
		} // end of Dispose() ---------------------------

		#endregion

		#region Private methods
		private void _Dispose ()
		{
		}
		#endregion

		#region Constants
		/// <summary>
		/// Global exception identifier.
		/// </summary>
		public static int			FileLoadFailExceptionId = -2147220961;
		#endregion
	}

	/// <summary>
	/// Derives from Base, not IOError, so handlers for IOError never see it. Identifier
	/// -2147220960, the first value after the IOError group.
	/// </summary>
	public class LoadingCanceled : Base
	{
		// use default message

		#region Constructors
		public LoadingCanceled ()
		{
		}
		#endregion

		#region Methods public

		/// <summary>
		/// Returns error identifier.
		/// </summary>
		/// <returns></returns>
		public override int GetExceptionID ()
		{
			return LoadingCanceled.LoadingCanceledExceptionId;
		} // end of GetExceptionID() ------------------------------

		#endregion

		#region Methods protected

		/// <summary>
		/// Finalizes unmanaged resources.
		/// </summary>
		/// <param name="bDisposing">
		/// Indicates, wheter it is deterministic unmanaged resources finalization.
		/// </param>
		[HandleProcessCorruptedStateExceptions]
		protected override void Dispose (bool bDisposing)
		{
			if (bDisposing)
			{
				try
				{
					_Dispose();
				}
				finally
				{
					// dispose base
					base.Dispose (bDisposing);
				}
			}
			else
			{
				// dispose base
				base.Dispose (bDisposing);
			}
		} // end of Dispose() ---------------------------

		#endregion

		#region Private methods
		private void _Dispose ()
		{
		}
		#endregion

		#region Constants
		/// <summary>
		/// Global exception identifier.
		/// </summary>
		public static int			LoadingCanceledExceptionId = -2147220960;
		#endregion
	}

	/// <summary>
	/// Derives from Base, not IOError. Identifier -2147220959.
	/// </summary>
	public class SavingCanceled : Base
	{
		// use default message

		#region Constructors
		public SavingCanceled ()
		{
		}
		#endregion

		#region Methods public

		/// <summary>
		/// Returns error identifier.
		/// </summary>
		/// <returns></returns>
		public override int GetExceptionID ()
		{
			return SavingCanceled.SavingCanceledExceptionId;
		} // end of GetExceptionID() ------------------------------

		#endregion

		#region Methods protected

		/// <summary>
		/// Finalizes unmanaged resources.
		/// </summary>
		/// <param name="bDisposing">
		/// Indicates, wheter it is deterministic unmanaged resources finalization.
		/// </param>
		[HandleProcessCorruptedStateExceptions]
		protected override void Dispose (bool bDisposing)
		{
			if (bDisposing)
			{
				try
				{
					_Dispose();
				}
				finally
				{
					// dispose base
					base.Dispose (bDisposing);
				}
			}
			else
			{
				// dispose base
				base.Dispose (bDisposing);
			}
		} // end of Dispose() ---------------------------

		#endregion

		#region Private methods
		private void _Dispose ()
		{
		}
		#endregion

		#region Constants
		/// <summary>
		/// Global exception identifier.
		/// </summary>
		public static int			SavingCanceledExceptionId = -2147220959;
		#endregion
	}

	/// <summary>
	/// Derives from Base. Identifier -2147220958.
	/// </summary>
	public class ObjectOverscaled : Base
	{
		// use default message

		#region Constructors
		public ObjectOverscaled ()
		{
		}
		#endregion

		#region Methods public

		/// <summary>
		/// Returns error identifier.
		/// </summary>
		/// <returns></returns>
		public override int GetExceptionID ()
		{
			return ObjectOverscaled.ObjectOverscaledExceptionId;
		} // end of GetExceptionID() ------------------------------

		#endregion

		#region Methods protected

		/// <summary>
		/// Finalizes unmanaged resources.
		/// </summary>
		/// <param name="bDisposing">
		/// Indicates, wheter it is deterministic unmanaged resources finalization.
		/// </param>
		[HandleProcessCorruptedStateExceptions]
		protected override void Dispose (bool bDisposing)
		{
			if (bDisposing)
			{
				try
				{
					_Dispose();
				}
				finally
				{
					// dispose base
					base.Dispose (bDisposing);
				}
			}
			else
			{
				// dispose base
				base.Dispose (bDisposing);
			}
		} // end of Dispose() ---------------------------

		#endregion

		#region Private methods
		private void _Dispose ()
		{
		}
		#endregion

		#region Constants
		/// <summary>
		/// Global exception identifier.
		/// </summary>
		public static int			ObjectOverscaledExceptionId = -2147220958;
		#endregion
	}

	/// <summary>
	/// Derives from Base, like the other two cancellation types, so none of the three reaches an
	/// IOError handler. Identifier -2147220957.
	/// </summary>
	public class ConversionCanceled : Base
	{
		// use default message

		#region Constructors
		public ConversionCanceled ()
		{
		}
		#endregion

		#region Methods public

		/// <summary>
		/// Returns error identifier.
		/// </summary>
		/// <returns></returns>
		public override int GetExceptionID ()
		{
			return ConversionCanceled.ConversionCanceledExceptionId;
		} // end of GetExceptionID() ------------------------------

		#endregion

		#region Methods protected

		/// <summary>
		/// Finalizes unmanaged resources.
		/// </summary>
		/// <param name="bDisposing">
		/// Indicates, wheter it is deterministic unmanaged resources finalization.
		/// </param>
		[HandleProcessCorruptedStateExceptions]
		protected override void Dispose (bool bDisposing)
		{
			if (bDisposing)
			{
				try
				{
					_Dispose();
				}
				finally
				{
					// dispose base
					base.Dispose (bDisposing);
				}
			}
			else
			{
				// dispose base
				base.Dispose (bDisposing);
			}
		} // end of Dispose() ---------------------------

		#endregion

		#region Private methods
		private void _Dispose ()
		{
		}
		#endregion

		#region Constants
		/// <summary>
		/// Global exception identifier.
		/// </summary>
		public static int			ConversionCanceledExceptionId = -2147220957;
		#endregion
	}

	/// <summary>
	/// Derives from Base. Identifier -2147220956.
	/// </summary>
	public class CycleDetected : Base
	{
		// use default message

		#region Constructors
		public CycleDetected ()
		{
		}
		#endregion

		#region Methods public

		/// <summary>
		/// Returns error identifier.
		/// </summary>
		/// <returns></returns>
		public override int GetExceptionID ()
		{
			return CycleDetected.CycleDetectedExceptionId;
		} // end of GetExceptionID() ------------------------------

		#endregion

		#region Methods protected

		/// <summary>
		/// Finalizes unmanaged resources.
		/// </summary>
		/// <param name="bDisposing">
		/// Indicates, wheter it is deterministic unmanaged resources finalization.
		/// </param>
		[HandleProcessCorruptedStateExceptions]
		protected override void Dispose (bool bDisposing)
		{
			if (bDisposing)
			{
				try
				{
					_Dispose();
				}
				finally
				{
					// dispose base
					base.Dispose (bDisposing);
				}
			}
			else
			{
				// dispose base
				base.Dispose (bDisposing);
			}
		} // end of Dispose() ---------------------------

		#endregion

		#region Private methods
		private void _Dispose ()
		{
		}
		#endregion

		#region Constants
		/// <summary>
		/// Global exception identifier.
		/// </summary>
		public static int			CycleDetectedExceptionId = -2147220956;
		#endregion
	}

	/// <summary>
	/// The only type in this file deriving from InternalError, so it is the only one an
	/// InternalError handler receives. Identifier -2147220955.
	/// </summary>
	public class CannotCreateUniqueId : InternalError
	{
		// use default message

		#region Constructors
		public CannotCreateUniqueId ()
		{
		}
		#endregion

		#region Methods public

		/// <summary>
		/// Returns error identifier.
		/// </summary>
		/// <returns></returns>
		public override int GetExceptionID ()
		{
			return CannotCreateUniqueId.CannotCreateUniqueIdExceptionId;
		} // end of GetExceptionID() ------------------------------

		#endregion

		#region Methods protected

		/// <summary>
		/// Finalizes unmanaged resources.
		/// </summary>
		/// <param name="bDisposing">
		/// Indicates, wheter it is deterministic unmanaged resources finalization.
		/// </param>
		[HandleProcessCorruptedStateExceptions]
		protected override void Dispose (bool bDisposing)
		{
			// Same order as the other types: own cleanup first, then base, with the base call
			// guarded by finally.
			if (bDisposing)
			{
				try
				{
					_Dispose();
				}
				finally
				{
					// dispose base
					base.Dispose (bDisposing);
				}
			}
			else
			{
				// dispose base
				base.Dispose (bDisposing);
			}
		} // end of Dispose() ---------------------------

		#endregion

		#region Private methods
		private void _Dispose ()
		{
		}
		#endregion

		#region Constants
		/// <summary>
		/// Global exception identifier.
		/// </summary>
		public static int			CannotCreateUniqueIdExceptionId = -2147220955;
		#endregion
	}

	/// <summary>
	/// Derives from Base. Identifier -2147220954. SelectionFail and
	/// CopyActionSourceAndDestVSpaceCannotBeSame are not subclasses of it.
	/// </summary>
	public class ActionFail : Base
	{
		// use default message

		#region Constructors
		public ActionFail ()
		{
		}
		#endregion

		#region Methods public

		/// <summary>
		/// Returns error identifier.
		/// </summary>
		/// <returns></returns>
		public override int GetExceptionID ()
		{
			return ActionFail.ActionFailExceptionId;
		} // end of GetExceptionID() ------------------------------

		#endregion

		#region Methods protected

		/// <summary>
		/// Finalizes unmanaged resources.
		/// </summary>
		/// <param name="bDisposing">
		/// Indicates, wheter it is deterministic unmanaged resources finalization.
		/// </param>
		[HandleProcessCorruptedStateExceptions]
		protected override void Dispose (bool bDisposing)
		{
			if (bDisposing)
			{
				try
				{
					_Dispose();
				}
				finally
				{
					// dispose base
					base.Dispose (bDisposing);
				}
			}
			else
			{
				// dispose base
				base.Dispose (bDisposing);
			}
		} // end of Dispose() ---------------------------

		#endregion

		#region Private methods
		private void _Dispose ()
		{
		}
		#endregion

		#region Constants
		/// <summary>
		/// Global exception identifier.
		/// </summary>
		public static int			ActionFailExceptionId = -2147220954;
		#endregion
	}

	/// <summary>
	/// Derives from Base directly, not from ActionFail, so a handler for ActionFail does not
	/// receive it. Its identifier is -2147220953.
	/// </summary>
	public class SelectionFail : Base
	{
		// use default message

		#region Constructors
		public SelectionFail ()
		{
		}
		#endregion

		#region Methods public

		/// <summary>
		/// Returns error identifier.
		/// </summary>
		/// <returns></returns>
		public override int GetExceptionID ()
		{
			return SelectionFail.SelectionFailExceptionId;
		} // end of GetExceptionID() ------------------------------

		#endregion

		#region Methods protected

		/// <summary>
		/// Finalizes unmanaged resources.
		/// </summary>
		/// <param name="bDisposing">
		/// Indicates, wheter it is deterministic unmanaged resources finalization.
		/// </param>
		[HandleProcessCorruptedStateExceptions]
		protected override void Dispose (bool bDisposing)
		{
			if (bDisposing)
			{
				try
				{
					_Dispose();
				}
				finally
				{
					// dispose base
					base.Dispose (bDisposing);
				}
			}
			else
			{
				// dispose base
				base.Dispose (bDisposing);
			}
		} // end of Dispose() ---------------------------

		#endregion

		#region Private methods
		private void _Dispose ()
		{
		}
		#endregion

		#region Constants
		/// <summary>
		/// Global exception identifier.
		/// </summary>
		public static int			SelectionFailExceptionId = -2147220953;
		#endregion
	}

	/// <summary>
	/// Highest identifier in this file, -2147220952, held in the shorter-named field
	/// CopyActionExceptionId. Like SelectionFail, it derives from Base, not from ActionFail.
	/// </summary>
	public class CopyActionSourceAndDestVSpaceCannotBeSame : Base
	{
		// use default message

		#region Constructors
		public CopyActionSourceAndDestVSpaceCannotBeSame ()
		{
		}
		#endregion

		#region Methods public

		/// <summary>
		/// Returns error identifier.
		/// </summary>
		/// <returns></returns>
		public override int GetExceptionID ()
		{
			return CopyActionSourceAndDestVSpaceCannotBeSame.CopyActionExceptionId;
		} // end of GetExceptionID() ------------------------------

		#endregion

		#region Methods protected

		/// <summary>
		/// Finalizes unmanaged resources.
		/// </summary>
		/// <param name="bDisposing">
		/// Indicates, wheter it is deterministic unmanaged resources finalization.
		/// </param>
		[HandleProcessCorruptedStateExceptions]
		protected override void Dispose (bool bDisposing)
		{
			if (bDisposing)
			{
				try
				{
					_Dispose();
				}
				finally
				{
					// dispose base
					base.Dispose (bDisposing);
				}
			}
			else
			{
				// dispose base
				base.Dispose (bDisposing);
			}
		} // end of Dispose() ---------------------------

		#endregion

		#region Private methods
		private void _Dispose ()
		{
		}
		#endregion

		#region Constants
		/// <summary>
		/// Global exception identifier.
		/// </summary>
		public static int			CopyActionExceptionId = -2147220952;
		#endregion
	}
}
