/*
 * Carries an animation rename notice from a sender to every registered listener. AddListener
 * combines AnimationRenamed.Delegate instances into one multicast delegate, and Invoke casts the
 * general event argument to Arguments and calls each listener with the old name, new name and ID
 * held in Values.
 */
using System;

using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Events;

namespace RallaLia.PKM.Framework.ObjectManagement.AnimationManagement.Events
{
  /// <summary>
  /// Fires when the animation has been renamed.
  /// </summary>
  public class AnimationRenamed : IEvent
  {
    #region Private Classes

    #region Arguments class definition


    public class Arguments : IEventArgument
    {

      public Arguments(Values values)
      {
        m_Values = values;
      }

      #region Private Classes

      #region Values class definition

      public class Values
      {
        #region Properties

        public string NewAnimationName
        {
          get { return m_NewAnimationName; }
        }

        public string OldAnimationName
        {
          get { return m_OldAnimationName; }
        }

        public string ID
        {
          get { return m_ID; }
        }

        #endregion

        string m_NewAnimationName = string.Empty;
        string m_OldAnimationName = string.Empty;
        string m_ID = string.Empty;

        /// <summary>
        /// The empty-string defaults are replaced by whatever is passed here, null included.
        /// </summary>
        public Values( string oldAnimationName, string newAnimationName, string id )
        {
          m_OldAnimationName = oldAnimationName;
          m_NewAnimationName = newAnimationName;
          m_ID = id;
        }
      }

      #endregion

      #endregion

      #region IEvent Arguments implementation

      object IEventArgument.ValueObject
      {
        get { return ValueObject; }
      }

      public Values ValueObject
      {
        get { return m_Values; }
      }

      #endregion

      Values m_Values;
    }

    /// <summary>
    /// AddListener accepts only delegates of this exact type.
    /// </summary>
    public delegate void Delegate( object sender, AnimationRenamed.Arguments arguments );

    #endregion

    #endregion

    /// <summary>
    /// Raises this instance.
    /// </summary>
    public void Invoke( object sender, IEventArgument arguments )
    {
      try
      {
        // With no listeners registered, raising the event does nothing.
        if (m_MethodPointers != null)
        {
          // If arguments is not an AnimationRenamed.Arguments, the cast throws
          // InvalidCastException to the caller before any listener runs.
          m_MethodPointers( sender, (AnimationRenamed.Arguments)arguments );
        }
      }
      catch (InvalidCastException)
      {
        throw;
      }
    }

    public void AddListener( System.Delegate delegateObject )
    {
      try
      {
        // Listeners run in the order they were added, and adding the same delegate twice makes it
        // run twice per Invoke.
        m_MethodPointers += (AnimationRenamed.Delegate)delegateObject;
      }
      catch (InvalidCastException)
      {
        throw;
      }
    }

    public void RemoveListener( System.Delegate delegateObject )
    {
      try
      {
        if (m_MethodPointers != null)
        {
          // Only one matching registration is removed per call, and removing a delegate that was
          // never added leaves the listeners unchanged.
          m_MethodPointers -= (AnimationRenamed.Delegate)delegateObject;
        }
      }
      catch (InvalidCastException)
      {
        throw;
      }
    }


    AnimationRenamed.Delegate m_MethodPointers;


  }

}
