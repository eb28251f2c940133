/*
 * Hands out the N3D factory implementations behind their interfaces, one for each kind:
 * primitives, workspace, set-up, miscellaneous, selections and actions.
 */
using RallaLia.Extensibility.N3D;
using RallaLia.PKM.N3DServices.Factories;

namespace RallaLia.PKM.N3DServices
{
	/// <summary>
	/// Entry point to the N3D factories. Each factory is stateless, so one instance of each is
	/// shared by all callers.
	/// </summary>
	public static class N3DFactory
	{
		/// <summary>
		/// These static readonly fields are created once, in declaration order, when N3DFactory is
		/// first used. BaseVoxelObject.HighlightMaterial is built through the primitives factory
		/// this way. Each property returns the same instance on every read.
		/// </summary>
		private static readonly I3DPrimitivesFactory m_PrimitivesFactory = new N3DPrimitivesFactory();
		private static readonly I3DWorkspaceFactory m_WorkspaceFactory = new N3DWorkspaceFactory();
		private static readonly I3DSetupFactory m_SetupFactory = new N3DSetupFactory();
		private static readonly I3DMiscFactory m_MiscFactory = new N3DMiscFactory();
		private static readonly I3DSelectionsFactory m_SelectionsFactory = new N3DSelectionsFactory();
		private static readonly I3DActionsFactory m_ActionsFactory = new N3DActionsFactory();

		public static I3DPrimitivesFactory PrimitivesFactory
		{
			get { return m_PrimitivesFactory; }
		}

		public static I3DWorkspaceFactory WorkspaceFactory
		{
			get { return m_WorkspaceFactory; }
		}

		public static I3DSetupFactory SetupFactory
		{
			get { return m_SetupFactory; }
		}

		public static I3DMiscFactory MiscFactory
		{
			get { return m_MiscFactory; }
		}

		public static I3DSelectionsFactory SelectionsFactory
		{
			get { return m_SelectionsFactory; }
		}

		public static I3DActionsFactory ActionsFactory
		{
			get { return m_ActionsFactory; }
		}
	}
}
