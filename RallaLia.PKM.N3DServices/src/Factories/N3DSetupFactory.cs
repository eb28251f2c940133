/*
 * Builds setup objects from the Quaranor library and hands them out through the I3DSetupFactory
 * interfaces. Each method constructs a fresh Quaranor Client or DriverInfo and wraps it in the
 * matching proxy, so callers only ever see IClient or IDriverInfo.
 */
using RallaLia.Extensibility.N3D;
using RallaLia.PKM.N3DServices.N3DProxies;

namespace RallaLia.PKM.N3DServices.Factories
{
	/// <summary>
	/// This class produces N3DServices wrappers (proxies) for Quaranor.dll classes related with 3D setup
	/// </summary>
	class N3DSetupFactory : I3DSetupFactory
	{
		public IClient CreateClient()
		{
			return new ClientProxy(new Quaranor.Client());
		}

		public IDriverInfo CreateDriverInfo()
		{
			return new DriverInfoProxy(new Quaranor.DriverInfo());
		}

		/// <summary>
		/// Each DriverInfo overload passes its arguments straight to the Quaranor.DriverInfo
		/// constructor with the same parameter list. None of them checks the values itself.
		/// </summary>
		public IDriverInfo CreateDriverInfo(bool AlphaBlend_, bool AlphaMask_)
		{
			return new DriverInfoProxy(new Quaranor.DriverInfo(AlphaBlend_, AlphaMask_));
		}

		public IDriverInfo CreateDriverInfo(int MaxWidth_, int MaxHeight_)
		{
			return new DriverInfoProxy(new Quaranor.DriverInfo(MaxWidth_, MaxHeight_));
		}

		public IDriverInfo CreateDriverInfo(int MaxWidth_, int MaxHeight_, int BitDepth_)
		{
			return new DriverInfoProxy(new Quaranor.DriverInfo(MaxWidth_, MaxHeight_, BitDepth_));
		}

		public IDriverInfo CreateDriverInfo(int MaxWidth_, int MaxHeight_, bool AlphaBlend_, bool AlphaMask_)
		{
			return new DriverInfoProxy(new Quaranor.DriverInfo(MaxWidth_, MaxHeight_, AlphaBlend_, AlphaMask_));
		}

		public IDriverInfo CreateDriverInfo(int MaxWidth_, int MaxHeight_, bool AlphaBlend_, bool AlphaMask_, int BitDepth_)
		{
			return new DriverInfoProxy(new Quaranor.DriverInfo(MaxWidth_, MaxHeight_, AlphaBlend_, AlphaMask_, BitDepth_));
		}
	}
}
