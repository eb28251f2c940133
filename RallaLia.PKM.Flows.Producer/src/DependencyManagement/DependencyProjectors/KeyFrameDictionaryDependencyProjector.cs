/*
 * Projects a key frame dictionary into one NamedDependency per time key, so each key frame is
 * labelled by its time offset rather than by a name of its own; GetName returns the dictionary's
 * Name.
 */
using System;
using System.Collections.Generic;
using RallaLia.Extensibility.KnowledgeObject.Animations;

namespace RallaLia.PKM.Flows.Producer.DependencyManagement.DependencyProjectors
{
    public sealed class KeyFrameDictionaryDependencyProjector : IDependencyProjector
    {
        /// <summary>
        /// Minutes and seconds are padded to two digits, then one digit of tenths of a second
        /// follows.
        /// </summary>
        private static readonly string TimeFormat = "{0,2:00}:{1,2:00}.{2,1:0}";

        #region IDependencyProjector Members

        public Type AcceptedType
        {
            get { return typeof (IKeyFrameDictionary); }
        }

        public string GetName(object value)
        {
            var keyFrameDictionary = (IKeyFrameDictionary) value;
            return keyFrameDictionary.Name;
        }

        public IEnumerable<object> GetDirectDependencies(object value)
        {
            var keyFrameDictionary = (IKeyFrameDictionary) value;
            foreach (TimeSpan time in keyFrameDictionary.Keys)
            {
                // The indexer is read once per key while Keys is enumerated, pairing each time
                // label with the key frame stored under it.
                yield return new NamedDependency(TimespanToString(time), keyFrameDictionary[time]);
            }
        }

        #endregion


        private string TimespanToString(TimeSpan time)
        {
            // Only the Minutes, Seconds and Milliseconds components are used, so hours and days do
            // not appear, and integer division truncates; for example, 1 min 5.37 s gives
            // Milliseconds 370, then 370/100 = 3, giving "01:05.3".
            return string.Format(TimeFormat, time.Minutes, time.Seconds, time.Milliseconds/100);
        }
    }
}
