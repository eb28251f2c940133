/*
 * Checks that TypeDescriptor, given a GlobalizedSample, lists its properties by their Order
 * attribute with unordered ones last, shows literal or table-looked-up display names, categories
 * and descriptions, keeps that order after a display-name sort, and writes values back to the
 * object.
 */
using System.ComponentModel;
using System.Linq;
using RallaLia.PKM.UserInterface.PropertyGrid;
using Xunit;

namespace RallaLia.Tests.Controls
{
    public class PropertyGridTests
    {
        [Fact]
        public void PropertiesShowGlobalizedTextInOrderAndWriteThrough()
        {
            var sample = new GlobalizedSample();
            PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(sample);

            // Order values 1, 2 and 3 put Time, Label and Kind first, and Unordered has no Order
            // attribute, so it comes last.
            Assert.Equal(new[] { "Time", "Label", "Kind", "Unordered" }, properties.Cast<PropertyDescriptor>().Select(p => p.Name));
            PropertyDescriptor time = properties["Time"];
            // Keys are read from the declaring class's table; a key with no entry shows as itself.
            Assert.Equal("Time (s)", time.DisplayName);
            Assert.Equal("General settings", time.Category);
            Assert.Equal("NoSuchKey", time.Description);
            Assert.Equal("Step type", properties["Kind"].DisplayName);
            Assert.Equal("Task step", properties["Kind"].Category);
            Assert.Equal("The type.", properties["Kind"].Description);
            Assert.Equal("Unordered", properties["Unordered"].DisplayName);

            // The grid sorts by display name again; Order still wins.
            PropertyDescriptorCollection resorted = properties.Sort(new DisplayNameComparer());
            // By display name alone the order would be Name, Step type, Time (s), Unordered, so
            // finding Time at index 0 shows the sort follows Order.
            Assert.Equal("Time", resorted[0].Name);
            Assert.Equal("Unordered", resorted[3].Name);

            time.SetValue(sample, 42);
            Assert.Equal(42, sample.Time);
        }

        /// <summary>
        /// Orders descriptors by DisplayName with an ordinal, case-sensitive comparison, as the
        /// IComparer that PropertyDescriptorCollection.Sort takes.
        /// </summary>
        private class DisplayNameComparer : System.Collections.IComparer
        {
            public int Compare(object a, object b)
            {
                return string.CompareOrdinal(((PropertyDescriptor)a).DisplayName, ((PropertyDescriptor)b).DisplayName);
            }
        }
    }
}
