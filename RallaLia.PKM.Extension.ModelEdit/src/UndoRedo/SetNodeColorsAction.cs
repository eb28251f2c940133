/*
 * An undoable action that recolors hierarchy part nodes. Commit records each node's current paint
 * color, then applies the requested colors through the active configuration's hierarchy data
 * manager. Rollback reapplies that record. In both maps a null color means the node is reset
 * instead of painted. Both operations end by raising AnimationSelected with a null value. Commit
 * must come first; after that the two calls must alternate, as the committed flag enforces.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Hierarchy;
using RallaLia.Extensibility.Producer.UndoActions;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Events;
using RallaLia.PKM.Framework.ObjectManagement.AnimationManagement.Engine;
using RallaLia.PKM.Framework.ObjectManagement.AnimationManagement.Events;
using RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement;

namespace RallaLia.PKM.Extension.ModelEdit.UndoRedo
{
    class SetNodeColorsAction : IAtomicAction
    {
        /// <summary>
        /// The map is kept by reference, so if the caller changes it before Commit, Commit applies
        /// the changed entries.
        /// </summary>
        public SetNodeColorsAction(Dictionary<IHierarchyPartNode, System.Drawing.Color?> newColors, IKnowledgeObjectContext context)
        {
            m_NodeNewColors = newColors;
            m_Context = context;

        }

        #region IAtomicAction Members

        /// <summary>
        /// Commits this instance.
        /// </summary>
        public void Commit()
        {
            if (!CanCommit)
            {
                throw new ApplicationException("Cannot commit the action. It is already committed.");
            }
            
            // The snapshot is taken before SetColors so that it holds the colors from before the
            // change. It is retaken on each Commit, so a Commit after a Rollback records whatever
            // the nodes hold at that moment.
            SetOldColors(m_NodeNewColors.Keys);
            SetColors(m_NodeNewColors);
            // Raised after the colors are applied, with a null value passed in the event
            // arguments.
            ResetAnimation();
            m_Comitted = true;
        }

        /// <summary>
        /// Rollbacks this instance.
        /// </summary>
        public void Rollback()
        {
            // Rollback needs a prior Commit, because m_NodeOldColors is only filled inside Commit.
            if (!CanRollback)
            {
                throw new ApplicationException("Cannot commit the action. It is already committed.");
            }

            // Nodes that were unpainted at commit time were recorded as null, so here they go
            // through ResetColors instead of getting a color.
            SetColors(m_NodeOldColors);
            ResetAnimation();
            m_Comitted = false;
        }

        /// <summary>
        /// Gets a value indicating whether this instance can rollback.
        /// </summary>
        /// <value><c>true</c> if this instance can rollback; otherwise, <c>false</c>.</value>
        public bool CanRollback
        {
            get
            {
                return m_NodeOldColors != null && m_Comitted;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance can commit.
        /// </summary>
        /// <value><c>true</c> if this instance can commit; otherwise, <c>false</c>.</value>
        public bool CanCommit
        {
            get
            {
                return !m_Comitted;
            }
        }

        /// <summary>
        /// Gets the description.
        /// </summary>
        /// <value>The description.</value>
        public string Description
        {
            get
            {
                return ActionDescription;
            }
        }

        #endregion

        /// <summary>
        /// Sets the colors.
        /// </summary>
        /// <param name="colorsToSet">The colors to set.</param>
        private void SetColors( Dictionary<IHierarchyPartNode, System.Drawing.Color?> colorsToSet)
        {
            // Splits the map into colors to paint and nodes to reset. For example, {A: red, B:
            // null} becomes SetColors({A: red}) and ResetColors([B]).
            var colors = new Dictionary<IHierarchyPartNode, System.Drawing.Color>();
            var nodesToNormalize = new List<IHierarchyPartNode>();
            foreach (IHierarchyPartNode node in colorsToSet.Keys)
            {
                System.Drawing.Color? color = colorsToSet[node];
                if (color != null)
                {
                    colors.Add(node, colorsToSet[node].Value);
                }
                else
                {
                    nodesToNormalize.Add(node);
                }
            }

            // Both calls are made every time, even when one of the two collections is empty.
            m_Context.ActiveConfiguration.HierarchyDataManager.SetColors(colors);
            m_Context.ActiveConfiguration.HierarchyDataManager.ResetColors(nodesToNormalize);
        }


        /// <summary>
        /// Sets the old colors.
        /// </summary>
        /// <param name="nodes">The nodes.</param>
        private void SetOldColors(ICollection<IHierarchyPartNode> nodes)
        {
            m_NodeOldColors = new Dictionary<IHierarchyPartNode, System.Drawing.Color?>();

            foreach ( IHierarchyPartNode partNode in nodes )
            {
                // An unpainted part is recorded as null, so Rollback resets it instead of painting
                // it.
                if (partNode.Part.Painted)
                {
                    var color = partNode.Part.PaintColor;
                    // The color is rebuilt from its red, green and blue channels only, and
                    // FromArgb with three arguments sets alpha to 255.
                    m_NodeOldColors.Add(partNode, System.Drawing.Color.FromArgb(color.Red, color.Green, color.Blue));
                }
                else
                {
                    m_NodeOldColors.Add(partNode, null);
                }
            }
        }

        /// <summary>
        /// Resets the animation.
        /// </summary>
        private void ResetAnimation()
        {
            EventHub hub = EventHubController.Instance[m_Context.EventHubKey];
            Invariant.ObjectNotNull(hub, "event hub");
            hub.Events[typeof(AnimationSelected)].Invoke(
                this,
                new AnimationSelected.Arguments(
                    new AnimationSelected.Arguments.Values(null)));
        }

        private static readonly string ActionDescription = "Change Part Color";

        /// <summary>
        /// Starts false, so the first call must be Commit. Commit sets it and Rollback clears it.
        /// </summary>
        private bool m_Comitted;
        private Dictionary<IHierarchyPartNode, System.Drawing.Color?> m_NodeNewColors;
        /// <summary>
        /// Stays null until the first Commit; CanRollback checks it.
        /// </summary>
        private Dictionary<IHierarchyPartNode, System.Drawing.Color?> m_NodeOldColors;
        private IKnowledgeObjectContext m_Context;
    }
}
