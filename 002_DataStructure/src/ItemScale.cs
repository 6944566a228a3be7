/*
 * Wraps a DWGScale value with a label, and the label is what string formatting shows.
 */
namespace DataStructure
{
   public class ItemScale
   {
      private string Name = null;
      private DWGScale Value;
      public ItemScale(string name, DWGScale value)
      {
          Name = name;
          Value = value;
      }

        public override string ToString()
        {
            return Name;
        }

        /// <summary>
        /// Returns the value given at construction.
        /// </summary>
        public DWGScale GetValue()
        {
            return Value;
        }
   }
}
