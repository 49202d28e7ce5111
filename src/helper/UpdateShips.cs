/*
 * Declares an empty class whose only member is a parameterless constructor.
 */
namespace Just_a_Tool.helper
{
   class UpdateShips
   {
      public UpdateShips() { }
   }
}
