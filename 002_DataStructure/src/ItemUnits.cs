/*
 * Attaches a display name to a Units value; the constructor is the only place either is set.
 */
namespace DataStructure
{
   public class ItemUnits
   {
      private string Name = null;
      private Units Value;
      public ItemUnits(string name, Units value)
      {
          Name = name;
          Value = value;
      }
      public override string ToString()
      {
          return Name;
      }

      public Units GetValue()
      {
          return Value;
      }
   }
}
