/*
 * Couples a SprinklerStandard value with the name used as its text form; both are set once, in the
 * constructor.
 */
namespace DataStructure
{
   public class ItemSprinklerStandard
   {
      private string Name = null;
      private SprinklerStandard Value;
      public ItemSprinklerStandard(string name, SprinklerStandard value)
      {
          Name = name;
          Value = value;
      }

      public override string ToString()
        {
            return Name;
        }

        public SprinklerStandard GetValue()
        {
            return Value;
        }
   }
}
