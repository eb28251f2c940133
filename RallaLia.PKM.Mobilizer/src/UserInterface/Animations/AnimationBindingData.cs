using System;

using RallaLia.PKM.Diagnostics;

namespace RallaLia.PKM.Mobilizer.UserInterface.Animations {
    /// <summary>
    /// This class represents the binding data for an animation that can be associated with an object.
    /// </summary>
    internal class AnimationBindingData : IComparable {

        /// <summary>
        /// Gets or sets the animation ID.
        /// </summary>
        /// <value>
        /// The animation ID.
        /// </value>
        public string AnimationId {
            // Setters skip the constructor's null and empty checks, so either property can hold
            // null or empty after construction.
            get { return m_AnimationId; }
            set { m_AnimationId = value; }
        }

        /// <summary>
        /// Gets or sets the animation name.
        /// </summary>
        /// <value>
        /// The animation name.
        /// </value>
        public string AnimationName {
            get { return m_AnimationName; }
            set { m_AnimationName = value; }
        }

        /// <summary>
        /// Prevents a default instance of the <see cref="AnimationBindingData"/> class from being created.
        /// </summary>
        private AnimationBindingData() {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AnimationBindingData"/> class.
        /// </summary>
        /// <param name="animationID">The ID of the animation.</param>
        /// <param name="animationName">The name of the animation.</param>
        /// <param name="order">The overloaded order.</param>
        public AnimationBindingData(string animationID, string animationName, int order ) {
            // Null is tested before emptiness for each argument, so each failure names its actual
            // cause.
            Precondition.ArgumentNotNull(animationID, "animation ID in binding data");
            Precondition.ArgumentNotEmpty(animationID, "animation ID in binding data");
            Precondition.ArgumentNotNull(animationName, "animation name in binding data");
            Precondition.ArgumentNotEmpty(animationName, "animation name in binding data");

            m_AnimationId = animationID;
            m_AnimationName = animationName;
            // The order is not exposed by a property. It is read only by CompareTo.
            m_Order = order;
        }

        #region CompareTo

        /// <summary>
        /// Compares the current instance with anotherobject in Overloading sequence.
        /// </summary>
        /// <param name="otherObject">The other object.</param>
        /// <returns>The result of comparing the orders of both animations.</returns>
        public int CompareTo(object otherObject) {
            // Null and objects of other types fail this check. The cast below therefore never
            // yields null.
            Precondition.Check(otherObject is AnimationBindingData, "The other object is not an AnimationBindingData object.");
            var otherAnimation = otherObject as AnimationBindingData;
            // Sorting is by order alone, e.g. orders 2 and 5 give a negative result. Equal orders
            // give 0, and List.Sort is not stable, so tied animations may come out in any
            // sequence.
            return m_Order.CompareTo(otherAnimation.m_Order);
        }
        #endregion

        /// <summary>
        /// Returns a <see cref="System.String"/> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String"/> that represents this instance.
        /// </returns>
        public override string ToString(){
            // Controls that display items through ToString show the animation name, not the ID.
            return m_AnimationName;
        }

        /// <summary>
        /// The ID of the animation.
        /// </summary>
        private string m_AnimationId;

        /// <summary>
        /// The name of the animation.
        /// </summary>
        private string m_AnimationName;

        /// <summary>
        /// To Overloading the sequence of the animation.
        /// </summary>
        private int m_Order;
    }
}
