using RallaLia.PKM.UserInterface.PropertyGrid;

namespace RallaLia.Tests.Controls
{
    // A property object in the shape of the program's (KeyFrame, TaskStep): text
    // attributes, key attributes and Order; its key table is GlobalizedSample.resx beside it.
    public class GlobalizedSample : GlobalizedPropertyObject
    {
        [Order(3), GlobalizedDisplayName("Step type"), GlobalizedCategory("Task step"), GlobalizedDescription("The type.")]
        public string Kind { get; set; }

        [Order(1), GlobalizedDisplayNameKey("TimeName"), GlobalizedCategoryKey("General"), GlobalizedDescriptionKey("NoSuchKey")]
        public int Time { get; set; }

        public bool Unordered { get; set; }

        [Order(2), GlobalizedDisplayName("Name")]
        public string Label { get; set; }
    }
}
