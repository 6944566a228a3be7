/*
 * Pairs a display name with a BuildingType value; only the constructor assigns either one.
 */
namespace DataStructure
{
   public class ItemBuildingType
   {
      private string Name = null;
      private BuildingType Value;
      public ItemBuildingType(string name, BuildingType value)
      {
          Name = name;
          Value = value;
      }

      /// <summary>
      /// A null name makes this return null.
      /// </summary>
      public override string ToString()
        {
            return Name;
        }

        public BuildingType GetValue()
        {
            return Value;
        }
   }
}
