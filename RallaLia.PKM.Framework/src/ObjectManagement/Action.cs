using System;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Hierarchy;
using RallaLia.PKM.Events;

namespace RallaLia.PKM.Framework.ObjectManagement
{
  /// <summary>
  /// I.e., what operation to perform on the object.
  /// </summary>
  public enum Action
  {
    /// <summary>
    /// No action.
    /// </summary>
    actionNone,
    /// <summary>
    /// Translation mode.
    /// </summary>
    actionManipulate,
    /// <summary>
    /// Rotation mode.
    /// </summary>
    actionRotate,
    /// <summary>
    /// Scaling mode.
    /// </summary>
    actionScale,
    /// <summary>
    /// Action to show parts.
    /// </summary>
    actionShowPart,
    /// <summary>
    /// Action to hide parts.
    /// </summary>
    actionStopShowPart,
    /// <summary>
    /// Action to Lock.
    /// </summary>
    actionLockPart,
    /// <summary>
    /// Action to unlock.
    /// </summary>
    actionUnLockPart,
    /// <summary>
    /// Action to restore the part(s) to its initial placement.
    /// </summary>
    actionRestore,
    /// <summary>
    /// Equivalent to clipping on the screen, in 3D modes.
    /// </summary>
    actionCrossSection,
    /// <summary>
    /// Action to annotate.
    /// </summary>
    actionDraw,
    /// <summary>
    /// Action to show.
    /// </summary>
    actionMakeVisible,
    /// <summary>
    /// Action to hide.
    /// </summary>
    actionMakeInvisible,
    /// <summary>
    /// Not currently used (E.g., attach a part to another).
    /// </summary>
    actionAttach,
    /// <summary>
    /// Deletes the part/group from the model.
    /// </summary>
    actionDeletePart,
    /// <summary>
    /// Action to show/hide callouts.
    /// </summary>
    actionShowHidePartCallouts
  }
}
