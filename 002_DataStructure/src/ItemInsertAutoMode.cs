/*
 * Holds one InsertAutoMode value under a display name, so text conversion shows the name while
 * GetValue returns the value.
 */
namespace DataStructure
{
   public class ItemInsertAutoMode
   {
      private string Name = null;
      private InsertAutoMode Value;
      public ItemInsertAutoMode(string name, InsertAutoMode value)
      {
          Name = name;
          Value = value;
      }

      public override string ToString()
        {
            return Name;
        }

        public InsertAutoMode GetValue()
        {
            return Value;
        }
   }
}
