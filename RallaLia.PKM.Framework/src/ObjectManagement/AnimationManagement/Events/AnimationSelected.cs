/*
 * Announces to registered listeners that an animation was selected, passing the chosen
 * KeyFrameDictionary inside Values. Listeners join one multicast AnimationSelected.Delegate
 * through AddListener, and Invoke casts the incoming argument to Arguments before calling them in
 * the order they were added.
 */
using System;

using RallaLia.PKM.Framework.ObjectManagement.AnimationManagement.Engine;

using RallaLia.Extensibility.KnowledgeObject.Animations;

using RallaLia.PKM.Events;
using RallaLia.PKM.Diagnostics;

namespace RallaLia.PKM.Framework.ObjectManagement.AnimationManagement.Events
{
  /// <summary>
  /// Fires when an animation has been selected.
  /// </summary>
  public class AnimationSelected : IEvent
  {
    #region Private Classes

    #region Arguments class definition


    /// <summary>
    /// Arguments exposes its Values both as a typed property and, through the event interface, as a
    /// plain object.
    /// </summary>
    public class Arguments : IEventArgument
    {

      public Arguments( Values values )
      {
        m_Values = values;
      }

      #region Private Classes

      #region Values class definition
      public class Values
      {
        #region Properties

        public KeyFrameDictionary SelectedKeyFrameDictionary
        {
          get { return m_SelectedKeyFrameDictionary; }
        }

        #endregion

        KeyFrameDictionary m_SelectedKeyFrameDictionary;

        /// <summary>
        /// The dictionary reference is kept as given, so listeners see later changes made to the
        /// same dictionary.
        /// </summary>
        public Values( KeyFrameDictionary selectedKeyFrameDictionary )
        {
          m_SelectedKeyFrameDictionary = selectedKeyFrameDictionary;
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

    public delegate void Delegate( object sender, AnimationSelected.Arguments arguments );

    #endregion


    #endregion

    /// <summary>
    /// Raises this instance.
    /// </summary>
    public void Invoke( object sender, IEventArgument arguments )
    {
      try
      {
        if (m_MethodPointers != null)
        {
          // Each listener receives the same Arguments instance, and an argument of the wrong type
          // throws InvalidCastException before any call is made.
          m_MethodPointers( sender, (AnimationSelected.Arguments)arguments );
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
        // A delegate of any other signature fails the cast and is not registered.
        m_MethodPointers += (AnimationSelected.Delegate)delegateObject;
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
          // Subtracting removes one registration of the delegate, and a delegate that is not
          // registered leaves the list as it was.
          m_MethodPointers -= (AnimationSelected.Delegate)delegateObject;
        }
      }
      catch (InvalidCastException)
      {
        throw;
      }
    }

    AnimationSelected.Delegate m_MethodPointers;
  }
}
