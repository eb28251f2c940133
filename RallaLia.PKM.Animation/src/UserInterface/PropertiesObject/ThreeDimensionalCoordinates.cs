using RallaLia.PKM.UserInterface.PropertyGrid;
using RallaLia.PKM.UserInterface.PropertyGrid.TypeConverters;
using System.ComponentModel;

namespace RallaLia.PKM.Animation.UserInterface.PropertiesObject
{
   /// <summary>
   /// An esay way to present three dimensional coordinates.
   /// </summary>
   [TypeConverter(typeof(ObjectConverter))]
   public class ThreeDimensionalCoordinates : GlobalizedPropertyObject
   {
      /// <summary>
      /// Initializes a new instance of the <see cref="ThreeDimensionalCoordinates"/> class.
      /// </summary>
      public ThreeDimensionalCoordinates()
      {
      }

      /// <summary>
      /// Initializes a new instance of the <see cref="ThreeDimensionalCoordinates"/> class.
      /// </summary>
      /// <param name="x">The X coordinate.</param>
      /// <param name="y">The Y coordinate.</param>
      /// <param name="z">The Z coordinate.</param>
      public ThreeDimensionalCoordinates(int x, int y, int z)
      {
         m_X = x;
         m_Y = y;
         m_Z = z;
      }

      /// <summary>
      /// Returns an empty string so no text is display on the property grid.
      /// </summary>
      /// <returns>Empty string.</returns>
      public override string ToString()
      {
         // Returning text here would show up as the parent row's value in the grid.
         return string.Empty;
      }

      /// <summary>
      /// Gets or sets the X coordinate.
      /// </summary>
      /// <value>The X coordinate.</value>
      [GlobalizedDisplayNameKey("X")]
      [GlobalizedDescriptionKey("XCoordinate")]
      [Order(1)]
      public int X
      {
         get
         {
            return m_X;
         }
         set
         {
            m_X = value;
         }
      }

      /// <summary>
      /// Gets or sets the Y coordinate.
      /// </summary>
      /// <value>The Y coordinate.</value>
      [GlobalizedDisplayNameKey("Y")]
      [GlobalizedDescriptionKey("YCoordinate")]
      [Order(1)]
      public int Y
      {
         get
         {
            return m_Y;
         }
         set
         {
            m_Y = value;
         }
      }

      /// <summary>
      /// Gets or sets the Z coordinate.
      /// </summary>
      /// <value>The Z coordinate.</value>
      [GlobalizedDisplayNameKey("Z")]
      [GlobalizedDescriptionKey("ZCoordinate")]
      [Order(1)]
      public int Z
      {
         get
         {
            return m_Z;
         }
         set
         {
            m_Z = value;
         }
      }

      /// <summary>
      /// These defaults are never read. Fields start at 0 because int fields default to 0.
      /// </summary>
      private const int DEFAULT_X = 0;
      private const int DEFAULT_Y = 0;
      private const int DEFAULT_Z = 0;
      private int m_X;
      private int m_Y;
      private int m_Z;
   }
}
