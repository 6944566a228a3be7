/*
 * Keeps a TypeOfInstallation value together with its display name, returning the value through
 * GetValue and the name through ToString.
 */
namespace DataStructure
{
   public class ItemTypeOfInstallation
   {
      private string Name = null;
      private TypeOfInstallation Value;
      public ItemTypeOfInstallation(string name, TypeOfInstallation value)
      {
          Name = name;
          Value = value;
      }
      public TypeOfInstallation GetValue()
      {
          return Value;
      }

      public override string ToString()
      {
          return Name;
      }
   }
}
